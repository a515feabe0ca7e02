/*
 * Ranking screen. After a non-tutorial game over it posts the player's score and then fetches
 * their rank, shows that rank, and turns on an animation if the rank is better than the one saved
 * when the screen last opened. Opening the screen fetches the full list and rebuilds one row per
 * entry, coloring the player's own rows like their rank text. Closing it sends ReturnResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityGame.Core;
using UnityGame.Core.UI;
using UnityGame.Utility;

namespace UnityGame.App.View
{
	public class Ranking : UIBase
	{
		[SerializeField]
		private Text _TextMyRank = null;
		
		[SerializeField]
		private Text _TextMyScore = null;
		
		[SerializeField]
		private RectTransform _Content = null;
		
		[SerializeField]
		private GameObject _PrefabItem = null;

		[SerializeField]
		private GameObject _BtnAnim = null;

		[SerializeField]
		private Button _buttonRankTip = null;

		private App.Ranking _Ranking = new App.Ranking();
		private List<GameObject> _Items = new List<GameObject>();

		protected override string HeaderTextId {
			get { return "Text_Ranking"; }
		}

		void Start() {
			_TextMyRank.text = TextData.Get("Text_Ranking_Unit").Replace("{n}", "--");
			_TextMyScore.text = "----";

			// count starts at 0, so the first game over passes and sets count to 5. Later game
			// overs only decrement it, so the 1st, 6th, 11th and so on get through.
			int count = 0;
			// リザルト表示時に処理する。Retryが挟まるとリザルトは表示されないが処理だけされる。２回目のリザルト処理時にスキップして表示する
			GameController.Instance.StreamStatus
				.Where(_ => !Tutorial.TutorialManager.IsTutorial)
				.Where(s => s == GameStatus.GameOver)
				.Do(_ => count--)
				.Where(_ => count <= 0)
				.Do(_ => count = 5)
				.DelayFrame(1)
				.Subscribe(_ => {
					// The saved score is converted with ToRank before posting. CreateList turns
					// entry scores back with CustomInteger.FromRank.
					int score = SaveManager.Instance.Game.Score.ToRank();
					// リザルト表示時に処理する。Retryが挟まるとリザルトは表示されないが処理だけされる。２回目のリザルト処理時にスキップして表示する
					_Ranking.PostRanking(score, () => {	// フェッチ開始したい訳ではないがリトライを考慮して最新データをポストしてからフェッチ取得
						// The rank is fetched only after the post completes, so the reply already
						// includes the newest score.
						_Ranking.FetchRank(score, rank =>
						{
							_TextMyRank.text = TextData.Get("Text_Ranking_Unit").Replace("{n}", string.Format("{0}", rank));
							// A smaller number is a better place. The baseline is the Rank stored
							// by OnOpen.
							if(rank < SaveManager.Instance.Game.Rank)
							{
								_BtnAnim.SetActive(true);
							}
						});
					}, Utility.Utility.Nothing);
				});

			_BtnAnim.SetActive(false);
		}

		public override void OnOpen() {
			base.OnOpen();
			var game = SaveManager.Instance.Game;
			_TextMyScore.text = string.Format("{0}", game.Score.ToUnit(false, false));
			_Ranking.FetchRanking(CreateList);
			// Saves the ranking's current rank so that the next post-game fetch has a baseline to
			// compare against.
			game.Rank = _Ranking.Rank;
			_BtnAnim.SetActive(false);
			PlaySeDecide();

			_buttonRankTip.gameObject.SetActive(true);
		}

		public override void OnClose() {
			base.OnClose();
			UIManager.Instance.SendEvent(UIEvent.ReturnResult);

			_buttonRankTip.gameObject.SetActive(false);
		}

		private void CreateList() {
			// Old rows are destroyed immediately before the list is rebuilt from RankingList.
			_Items.ForEach(x => UnityEngine.Object.DestroyImmediate(x));
			_Items.Clear();

			string guid = SaveManager.Instance.Game.Guid;
			string unit = TextData.Get("Text_Ranking_Unit");
			_Ranking.RankingList.ForEach(x =>
			{
				GameObject item = UnityEngine.Object.Instantiate<GameObject>(_PrefabItem);
				_Items.Add(item);
				item.transform.SetParent(_Content, false);

				Text text = item.FindEx("TextRank").GetText();
				// The shown rank is the entry's position plus one, so the first entry shows rank
				// 1.
				text.text = unit.Replace("{n}", string.Format("{0}", _Ranking.RankingList.IndexOf(x) + 1));
				if(guid.Equals(x.Guid))
				{
					text.color = _TextMyRank.color;
				}

				text = item.FindEx("TextScore").GetText();
				text.text = string.Format("{0}", CustomInteger.FromRank(x.Score).ToUnit(true, false));
				if(guid.Equals(x.Guid))
				{
					text.color = _TextMyRank.color;
				}
			});

			// コンテンツ サイズ更新
			int count = _Ranking.RankingList.Count;
			float height = _PrefabItem.GetRectTransform().sizeDelta.y;
			VerticalLayoutGroup group = _Content.GetComponent<VerticalLayoutGroup>();
			Vector2 size = _Content.sizeDelta;
			// The content is sized to fit the rows. For example, 10 rows of height 100 with
			// spacing 5 and padding 10 at top and bottom give 1000 + 45 + 20 = 1065.
			size.y = height * count + group.spacing * (count - 1) + group.padding.top + group.padding.bottom;
			_Content.sizeDelta = size;
		}
	}
}
