/*
 * One purchasable entry, picked from _DataGacha.PurchaseList by _Index. A click locks the screen
 * and starts a HuaweiPay payment, and WaitPay then polls its listener every frame. On success the
 * item is granted (gacha tickets, or every weapon raised to the highest level), the game is saved,
 * the payment is reported, and a popup is shown. On failure an error popup is shown, and both
 * paths unlock the screen. The button stays disabled and half transparent until the amount text is
 * filled in, and that text is trimmed every time it changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityGame.Core;
using UnityGame.Utility;
using UnityEngine.Purchasing;

namespace UnityGame.App.View
{
	public class PurchaseItem : MonoBehaviour 
	{
		[SerializeField]
		private DataGacha _DataGacha = null;

		[SerializeField]
		private int _Index = 0;

		[SerializeField]
		private GameObject _Icon = null;

		[SerializeField]
		private Text _TextAmount = null;

		private PayApiListenerCallBack PayListenerCB;
		private Button _Button = null;

		private void Start() {
			_Button = gameObject.GetButton();
			// Listeners run in the order they were added, so Pay starts before the lock. Only
			// CompletePurchase or FailedPurchase releases the lock again.
			_Button.onClick.AddListener(Pay);
			_Button.onClick.AddListener(() => ScreenLock(true));

			var info = _DataGacha.PurchaseList[_Index];

			switch(info.Type)
			{
				case PurchaseItemType.GachaTicket:
					break;
				case PurchaseItemType.EnhancementAll:
					// This entry has no icon, so the amount text is widened by 100 units to fill
					// the freed space.
					_Icon.SetActive(false);
					Vector2 sizeDelta = _TextAmount.gameObject.GetRectTransform().sizeDelta;
					sizeDelta.x += 100;
					_TextAmount.gameObject.GetRectTransform().sizeDelta = sizeDelta;
					break;
			}

			StartCoroutine(WaitInitialize());

			_TextAmount
				.ObserveEveryValueChanged(a => a.text)
				.Subscribe(_ => 
				{
					// Everything from the last "(" onward is cut, so "120 (x)" becomes "120 ".
					// Ticket amounts also lose all their spaces, giving "120". Running this again
					// on the result changes nothing, so the trimming settles after one pass.
					var index = _TextAmount.text.LastIndexOf("(");
					if(index >= 0){
						_TextAmount.text = _TextAmount.text.Remove(index);
					}
					if(info.Type == PurchaseItemType.GachaTicket){
						_TextAmount.text = _TextAmount.text.Replace(" ",string.Empty);
					}
				});
		}

		IEnumerator WaitPay(){

			// Waits one frame at a time until the listener set by Pay reports isFinish.
			while(PayListenerCB.isFinish == false){
				yield return null;
			}
			if(PayListenerCB.isError == false){

				CompletePurchase ( null );
				// The request is marked finished with the checker only after the item has been
				// granted and saved.
				HuaweiPayChecker.m_instance.AddFinReqID(PayListenerCB.reqID , _Index , true);
			}
			else{
				FailedPurchase ( null , PurchaseFailureReason.Unknown);
			}
		}

		private void Pay(){
			Debug.Log ("Pay");
			string reqId = HuaweiPay.GetReqId ();
			// Each payment gets a fresh listener, and WaitPay reads whichever one this field
			// holds.
			PayListenerCB = new PayApiListenerCallBack ();
			HuaweiPay.Pay (_DataGacha.PurchaseList[_Index].Price , _DataGacha.PurchaseList[_Index].Name , _DataGacha.PurchaseList[_Index].Desc , reqId ,PayListenerCB);
			// The request id is registered with the checker under this entry's index before the
			// wait begins.
			HuaweiPayChecker.m_instance.AddReqID(reqId , _Index);
			StartCoroutine(WaitPay());
		}

		private IEnumerator WaitInitialize(){
			
			var btn = gameObject.GetButton();
			var canvas = GetComponent<CanvasGroup>();
			btn.interactable = false;
			canvas.alpha = 0.5f;
			// An empty amount text means the price has not arrived yet, so the button stays locked
			// until it does.
			while(string.IsNullOrEmpty(_TextAmount.text)){
				yield return null;
			}
			btn.interactable = true;
			canvas.alpha = 1f;
		}
		

		private void CompletePurchase (Product product){
			var info = _DataGacha.PurchaseList[_Index];

			string comment = string.Empty;

			switch(info.Type) {
				case PurchaseItemType.GachaTicket:
					UIManager.Instance.AddGachaTicket(info.Num);
					UIManager.Instance.SendEvent(UIEvent.ShowGacha);
					comment = TextData.Get("Text_Purchase_Popup_GachaTicket");
					comment = comment.Replace("{ticketname}" , TextData.Get("Text_Gacha_Ticket"));
					comment = comment.Replace("{num}" , info.Num.ToString());
					comment = comment.Replace("{unit}" , TextData.Get("Text_Gacha_Ticket_Unit"));
					break;
				case PurchaseItemType.EnhancementAll:
					comment = TextData.Get("Text_Purchase_Popup_EnhancementAll");
					SetWeaponLvMax();
					break;
			}
			SaveManager.Instance.Save();
			ScreenLock(false);
			// The price is passed as both the amount and the per-item value, with a count of 1 and
			// the popup text as the item description.
			Umeng.GA.Pay(_DataGacha.PurchaseList[_Index].Price , Umeng.GA.PaySource.HW , comment , 1 , _DataGacha.PurchaseList[_Index].Price );
			UIManager.Instance.Show("CommonPopup", new PopupParam()
			{
				ArgmentObject = new CommonPopup.PopupParam()
				{
					Type = CommonPopup.PopupType.Single,
					Text = comment
				}
			});
		}		
 
		public void FailedPurchase (Product product, PurchaseFailureReason reason) {
			
			var comment = TextData.Get("Text_Purchase_Popup_Failed");
			// When the listener reports isRetry, the "FailedCheck" text is shown instead of the
			// plain failure text.
			if(PayListenerCB.isRetry){
				Debug.Log ("Add reqID");
				comment = TextData.Get("Text_Purchase_Popup_FailedCheck");
			}
			UIManager.Instance.Show("CommonPopup", new PopupParam()
			{
				ArgmentObject = new CommonPopup.PopupParam()
				{
					Type = CommonPopup.PopupType.Single,
					Text = comment
				}
			});
			ScreenLock(false);
		}

		private void SetWeaponLvMax() {

			var save = SaveManager.Instance;
			var game = Singleton<GameController>.Instance;
			var list = save.Game.WeaponList;
			// Every weapon takes the highest level in the list, so levels 3, 7 and 5 all become 7.
			var max = list.Max(x => x.Lv);
			list.ForEach(x => x.Lv = max);
			game.ApplyWeaponList();

			// Each equipped weapon number is applied again to the slot that IndexOf finds for it,
			// so equipment reflects the new levels.
			save.Game.EquipWeaponNo.ForEach(x => game.ApplyEquip(save.Game.EquipWeaponNo.IndexOf(x), x));
		}

		private void ScreenLock(bool isLock){
			// UI input is turned off while locked, and the large platform activity indicator is
			// shown until the lock is released.
			EventSystemController.IsEnable = !isLock;
			if(isLock)
			{
				Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
				Handheld.StartActivityIndicator ();
			}
			else
			{
				Handheld.StopActivityIndicator ();
			}
		}
	}
}
