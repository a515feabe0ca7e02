// Stand-in for the Huawei billing SDK (HuaweiPay and its listener callbacks): no store here, so
// every payment and every payment check answers "finished with an error" (unpaid), a frame
// later, as the store's answer comes after the request.
using System;
using UniRx;

/// <summary>What a payment request answered; the game polls isFinish.</summary>
public class PayApiListenerCallBack
{
    public bool isFinish;
    public bool isError;
    public bool isRetry;
    public string reqID;
}

/// <summary>What a payment check answered; the game polls isFinish.</summary>
public class PayCheckListenerCallBack
{
    public bool isFinish;
    public bool isError;
}

/// <summary>Payments and payment checks.</summary>
public static class HuaweiPay
{
    /// <summary>Only a test sets it: payments and checks then answer paid.</summary>
    public static bool AnswerPaid { get; set; }

    /// <summary>A new request id, unique also across runs (ids are kept in the save).</summary>
    public static string GetReqId() { return Guid.NewGuid().ToString("N"); }

    public static void Pay(double price, string productName, string productDesc, string reqId, PayApiListenerCallBack callBack)
    {
        callBack.reqID = reqId;
        callBack.isRetry = false;
        var paid = AnswerPaid;
        Observable.ReturnUnit().DelayFrame(1).Subscribe(_ => { callBack.isError = !paid; callBack.isFinish = true; });
    }

    public static void PayDetail(string reqId, PayCheckListenerCallBack callBack)
    {
        var paid = AnswerPaid;
        Observable.ReturnUnit().DelayFrame(1).Subscribe(_ => { callBack.isError = !paid; callBack.isFinish = true; });
    }
}
