using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App;
using UnityGame.App.Tutorial;
using UnityGame.Core.UI;

namespace UnityGame.Core
{
    /// <summary>
    /// Opens the UIs by name, keeps the shared header and background in step with the open ones,
    /// streams the UI events and opens "Result" when a play ends.
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        private Subject<UIEvent> _StreamEvent = new Subject<UIEvent>();
        public IObservable<UIEvent> StreamEvent => _StreamEvent;

        [SerializeField]
        private Text _HeaderText = null;

        [SerializeField]
        private GameObject _Bg = null;

        [SerializeField]
        private Sprite[] _RaritySprite = null, _SpecialSprite = null, _ShellSprite = null, _ShellSpriteDetail = null;

        private bool _IsStageClear;

        void Start()
        {
            var game = GameController.Instance;
            game.StreamStatus.Where(s => s == GameStatus.Init).Subscribe(_ => _IsStageClear = false);
            game.StreamEvent.Where(e => e == GameEvent.StageClear).Subscribe(_ => _IsStageClear = true);

            // A stage clear opens Result only after the clear event texts. Both open it a frame
            // late: Review reads the counted play a frame after GameOver (before ResultEventEnd),
            // and the Eventer advances the flags just after StageClearEventFinished.
            game.StreamStatus
                .Where(s => s == GameStatus.GameOver)
                .Where(_ => !_IsStageClear && !TutorialManager.IsTutorial)
                .DelayFrame(1)
                .Subscribe(_ => Show("Result", new PopupParam()));
            game.StreamEvent
                .Where(e => e == GameEvent.StageClearEventFinished)
                .Where(_ => _IsStageClear)
                .DelayFrame(1)
                .Subscribe(_ =>
                {
                    _IsStageClear = false;
                    Show("Result", new PopupParam());
                });
            Refresh();
        }

        public void SendEvent(UIEvent e) { _StreamEvent.OnNext(e); }

        /// <summary>
        /// Opens the UI whose object has this name, with fresh callbacks; null when there is none.
        /// </summary>
        public UIBase Show(string name, PopupParam param)
        {
            var ui = UIBase.All.FirstOrDefault(x => x && x.gameObject.name == name);
            if (!ui)
            {
                Debug.LogWarning("UI not found: " + name);
                return null;
            }
            return ui.Open(param);
        }

        /// <summary>
        /// The header shows the text of the last opened UI (hidden when it has none); the
        /// background is on while an open UI wants it.
        /// </summary>
        internal void Refresh()
        {
            var open = UIBase.All.Where(x => x && x.IsShow).OrderBy(x => x.OpenOrder).ToList();
            var id = open.Count > 0 ? open[open.Count - 1].HeaderId : null;
            if (_HeaderText)
            {
                _HeaderText.gameObject.SetActive(id != null);
                if (id != null)
                {
                    _HeaderText.text = TextData.Get(id);
                }
            }
            if (_Bg)
            {
                _Bg.SetActive(open.Any(x => x.IsEnableBg));
            }
        }

        public void AddGachaTicket(int num) { SaveManager.Instance.Game.GachaTicket += num; }

        #region Sprite
        public Sprite GetRaritySprite(int rarity) { return Pick(_RaritySprite, rarity); }
        public Sprite GetSpecialSprite(int special) { return Pick(_SpecialSprite, special); }
        public Sprite GetShellType(int type, bool isDetail) { return Pick(isDetail ? _ShellSpriteDetail : _ShellSprite, type); }

        private static Sprite Pick(Sprite[] sprites, int index)
        {
            return sprites != null && index >= 0 && index < sprites.Length ? sprites[index] : null;
        }
        #endregion
    }
}
