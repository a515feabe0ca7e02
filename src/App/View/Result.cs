/*
 * Result screen showing coins gained. The coin badge fades out while moving to a target, and then
 * the total counts up from total minus gain to the new total. Stage, coin and total values are
 * cached from GameController streams, and a Present UI event replays the animation with the
 * present coins. The first decide after opening cancels all tweens and sends Retry.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityGame.Core;
using UnityGame.Core.UI;

namespace UnityGame.App.View
{
	public class Result : UIBase
	{
		[SerializeField]
		private float _CoinMoveSec = 1f;

		[SerializeField]
		private float _CoinMoveDelay = 0.5f;

		[SerializeField]
		private CanvasGroup _CanvasGroupCoin = null;

		[SerializeField]
		private Transform _CoinMoveTarget = null;

		[SerializeField]
		private Text _TextAddCoin = null;

		[SerializeField]
		private Text _TextTotalCoin = null;

		[SerializeField]
		private float _TotalCoinCountupSec = 1f;

		private string _StageNameTextId;
		private bool _IsRetry;
		private CustomInteger _Coin;
		private CustomInteger _TotalCoin;
		private Vector2 _DefaultPosition;

		public override bool IsEnableBg {
			get { return false; }
		}

		protected override string HeaderTextId {
			get { return _StageNameTextId; }
		}

		void Start() {
			GameController game = GameController.Instance;
			UIManager ui = UIManager.Instance;

			// The stage index is zero based, so it is shifted by one to look up the stage name for
			// the header.
			game.StreamStageIndex.Subscribe(v => _StageNameTextId = StageName.GetId(v + 1));
			ui.StreamEvent.Where(x => x == UIEvent.Present).Subscribe(_ => AnimCoin(game.GetPresentCoin));
			game.StreamCoin.Subscribe(x => _Coin = x);
			game.StreamTotalCoin.Subscribe(x => _TotalCoin = x);

			// The badge position is recorded once so that every animation restarts from the same
			// spot.
			_DefaultPosition = _CanvasGroupCoin.transform.position;
		}

		public override void OnOpen() {
			base.OnOpen();
			_IsRetry = false;
			AnimCoin(_Coin);
			UIManager.Instance.SendEvent(UIEvent.Result);
			UIManager.Instance.SendEvent(UIEvent.HideGacha);
		}

		public override void OnDecide() {
			// Later decides are ignored until OnOpen clears the flag, so Retry is sent once per
			// opening.
			if(_IsRetry) { return; }
			_IsRetry = true;
			LeanTween.cancelAll(true);
			base.OnDecide();
			GameController.Instance.SendStatus(GameStatus.Retry);
		}

		private void AnimCoin(CustomInteger add) {
			_CanvasGroupCoin.alpha = 1f;
			_CanvasGroupCoin.transform.position = _DefaultPosition;
			LeanTween.alphaCanvas(_CanvasGroupCoin, 0f, _CoinMoveSec).setDelay(_CoinMoveDelay);
			LeanTween.move(_CanvasGroupCoin.gameObject, _CoinMoveTarget.position, _CoinMoveSec).setDelay(_CoinMoveDelay);

			// With a total of 500 and 120 added, the count starts at 380 and shows 440 at v = 0.5.
			// On completion the exact total is written.
			CustomInteger startCoin = _TotalCoin - add;
			_TextAddCoin.text = string.Format("{0}", add.ToUnit(false, false));
			_TextTotalCoin.text = string.Format("{0}", startCoin.ToUnit(false, false));
			// The count-up starts once the badge has finished moving.
			LeanTween.value(0.0f, 1.0f, _TotalCoinCountupSec).setDelay(_CoinMoveSec + _CoinMoveDelay)
				.setOnUpdate((float v) => _TextTotalCoin.text = string.Format("{0}", (startCoin + (add * v)).ToUnit(false, false)))
				.setOnComplete(() => _TextTotalCoin.text = string.Format("{0}", _TotalCoin.ToUnit(false, false)));
		}
	}
}
