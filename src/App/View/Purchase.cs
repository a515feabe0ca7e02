/*
 * Purchase screen panel whose two info buttons each open a MessagePopup with a title and comment
 * from text data and play the decide sound. Opening the panel raises the event system's drag
 * threshold, and closing it sets the threshold back.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UniRx;
using UnityGame.App;
using UnityGame.Core;
using UnityGame.Core.UI;
using UnityGame.Core.UI.Components;
using UnityGame.Utility;

namespace UnityGame.App.View {
public class Purchase : UIBase
{
	[SerializeField]
	private Button _ButtonIntroduction = null;

	[SerializeField]
	private Button _ButtonNboSCTL = null;

	protected override string HeaderTextId {
		get { return "Text_Purchase"; }
	}

	void Start() {
		// ThrottleFirst drops further clicks for 0.1 seconds after one is handled, so a quick
		// double tap opens a single popup.
		_ButtonIntroduction.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.1f)).Subscribe(_ => 
		{
			UIManager.Instance.Show("MessagePopup", new PopupParam(){ArgmentObject = new MessagePopup.PopupParam(){
				Title = TextData.Get("Text_Gacha_Introduction_Title"),
				Comment = TextData.Get("Text_Gacha_Introduction_Comment")
				}});
			PlaySeDecide();
		});

		_ButtonNboSCTL.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.1f)).Subscribe(_ => 
		{
			UIManager.Instance.Show("MessagePopup", new PopupParam(){ArgmentObject = new MessagePopup.PopupParam(){
				Title = TextData.Get("Text_Gacha_NboSCTL_Title"),
				Comment = TextData.Get("Text_Gacha_NboSCTL_Comment")
				}});
			PlaySeDecide();
		});
	}

	public override void OnOpen() {
		base.OnOpen();
		PlaySeDecide();
		
		// The threshold stays at 50 while this panel is open, and OnClose passes -1 when it
		// closes.
		EventSystemController.SetDragThreshold(50);
	}

	public override void OnClose() {
		base.OnClose();
		EventSystemController.SetDragThreshold(-1);
	}
}
}
