using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityGame.Core;
using UnityGame.Core.UI;
using UnityGame.Utility;

namespace UnityGame.App.View
{
	public class Review : ActionBase
	{
		[SerializeField]
		private DataSystem _DataSystem = null;
		
		private void Start() {
			SaveManager.GameData save = SaveManager.Instance.Game;

			bool isReview = false;
			int round = 0;
			int stageNo = 0;
			int prevPhaseNo = 0;
			PhaseGauge.Data phase = null;
			UIManager ui = UIManager.Instance;

			GameController.Instance.StreamStatus.Where(x => x == GameStatus.Init).Subscribe(x =>
			{
				round = save.ProgressRound;
				stageNo = save.ProgressStageNo;
				prevPhaseNo = save.ProgressPhaseNo;
			});

			GameController.Instance.StreamPhaseGauge.Where(x => x.BossPhaseIndex.Count >= 2).Subscribe(x => phase = x);

			GameController.Instance.StreamEvent		.Where(x => x == GameEvent.StageClear)
													.Where(_ => round == 0)
													.Where(_ => _DataSystem.ReviewStageNo.Any(xx => xx == stageNo))
													.Subscribe(x => isReview = true);

			GameController.Instance.StreamStatus	.Where(x => x == GameStatus.GameOver)
													.DelayFrame(1)
													.Select(_ => save.PlayCount)
													.Where(x => _DataSystem.ReviewPlayCount.Any(xx => xx == x))
													.Subscribe(_ => isReview = true);

			GameController.Instance.StreamStatus	.Where(x => x == GameStatus.GameOver)
													.Where(_ => _DataSystem.ReviewMiddleBoss.Any(xx => xx == stageNo)) // 中ボス
													.Where(_ => round == 0)
													.Where(_ => phase.BossPhaseIndex.Count >= 1)	// 2体目の中ボス
													.Select(_ => phase.BossPhaseIndex[0] + 2)
													.Do(boss1next => Debug.Log(string.Format("{0}, {1}, {2}", boss1next, prevPhaseNo, save.ProgressPhaseNo)))
													.Where(boss1next => prevPhaseNo < boss1next && boss1next <= save.ProgressPhaseNo)
													.Subscribe(_ => isReview = true);

			ui.StreamEvent.Where(x => x == UIEvent.ResultEventEnd)
						  .Where(_ => isReview)
						  .Subscribe(_ => 
						  {
							isReview = false;
							ShowReview();
						  });
		}

		private void ShowReview() {
			#if UNITY_EDITOR || UNITY_IOS
				return;
			#endif
			
			if(SaveManager.Instance.Config.IsReview) { return; }

			Action act = Utility.Utility.Nothing;
			
			var param = new CommonPopup.PopupParam(){
				Type = CommonPopup.PopupType.Double,
				TextId = "Text_Review1",
				DecideId = "Text_Common_Yes2",
				CancelId = "Text_Common_No2"
				};
			
			UIManager.Instance.Show("CommonPopup", new PopupParam(){
				ArgmentObject = param
			}).SetDecide(() => 
			{
				act = () => 
				{
					NextFrameAction(() => 
					{
						param.Type = CommonPopup.PopupType.Double;
						param.TextId = "Text_Review2";
						param.DecideId = "Text_Common_Yes";
						param.CancelId = "Text_Common_No";
						var popup = UIManager.Instance.Show("CommonPopup", new PopupParam(){
							ArgmentObject = param
						});
						popup.SetDecide(() => 
						{
							Plugins.ShowReviewPage("0000000000");
							SaveManager.Instance.Config.IsReview = true;
						}).SetCancel(() => {});
					});
				};
			}).SetCancel(() => 
			{
				act = () => 
				{
					NextFrameAction(() => 
					{
							param.Type = CommonPopup.PopupType.Single;
							param.TextId = "Text_Review3";
							param.DecideId = "Text_Common_Yes";
							param.CancelId = "Text_Common_No";
							UIManager.Instance.Show("CommonPopup", new PopupParam(){
								ArgmentObject = param
							});
					});
				};
			}).SetClose(() => {act?.Invoke();});
		}
	}
}
