using UniRx;

namespace UnityGame.Core
{
    public enum GameStatus
    {
        Init,
        Play,
        GameOver,
        Retry,
    }

    public enum GameEvent
    {
        StageClear,
        StageClearEventFinished,
        StageBoss,
        Death,
        SpecialAttack,
        WaitTap,
        ScenarioFinished,
        TutorialFinished,
    }

    public enum UIEvent
    {
        Result,
        ResultEventEnd,
        Present,
        ReturnResult,
        ShowGacha,
        HideGacha,
    }

    /// <summary>
    /// The argument handed to a UI when UIManager.Show opens it.
    /// </summary>
    public class PopupParam
    {
        public object ArgmentObject { get; set; }
    }

    /// <summary>
    /// A component that streams a float property (e.g. a countdown or a camera size).
    /// </summary>
    public interface IObservablePropFloat
    {
        IObservable<float> OnStreamPropFloat();
    }

    /// <summary>
    /// A component that reacts to an event sent to it.
    /// </summary>
    public interface IReceiveEvent
    {
        void OnReceive();
    }
}
