/*
 * Generic popup that shows a message with either a single Close button or a Decide/Cancel pair. It
 * is configured through a PopupParam passed in as the popup's argument object. OnOpen hides every
 * button first and then enables the ones the type needs. For the two-button type, the button
 * labels are filled from TextData one frame later.
 */
namespace UnityGame.App.View
{
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityGame.Core.Sound;
    using UnityGame.Core.UI;

    public class CommonPopup : UIBase
    {
        [SerializeField]
        private Text _Text;

        /// <summary>
        /// Indexed by BtnType, so the order of entries in the inspector must be Decide, Cancel,
        /// Close.
        /// </summary>
        [SerializeField]
        private List<GameObject> _Btn;

        private enum BtnType
        {
            Decide = 0,
            Cancel = 1,
            Close = 2,
        }

        public enum PopupType
        {
            Single = 0,
            Double,
        }

        /// <summary>
        /// Caller-supplied settings. The two button label ids default to the common yes/no text, so
        /// only TextId or Text usually needs setting.
        /// </summary>
        public class PopupParam
        {
            public PopupType Type { get; set; }
            public string TextId { get; set; }
            public string Text { get; set; }
            public string DecideId { get; set; } = "Text_Common_Yes";
            public string CancelId { get; set; } = "Text_Common_No";
        }

        public override bool IsEnableBg
        {
            get
            {
                return true;
            }
        }

        protected override string HeaderTextId
        {
            get
            {
                return null;
            }
        }

        public override void OnOpen()
        {
            base.OnOpen();
            // The argument must be a PopupParam. The as-cast yields null for any other type, and
            // the next access then throws.
            var param = this._PopupParam.ArgmentObject as PopupParam;

            // Hiding every button first clears whatever the previous use of this popup left
            // enabled.
            _Btn.ForEach(btn => {
                btn.SetActive(false);
            });

            switch (param.Type)
            {
                case PopupType.Single:
                    _Btn[(int)BtnType.Close].SetActive(true);
                    break;

                case PopupType.Double:
                    {
                        _Btn[(int)BtnType.Decide].SetActive(true);
                        _Btn[(int)BtnType.Cancel].SetActive(true);

                        // Labels are written once, one frame after opening. Take(1) limits this to
                        // a single write even though the source emits only once.
                        UniRx.Observable.ReturnUnit().DelayFrame(1).Take(1).Subscribe(_ =>
                        {
                            _Btn[(int)BtnType.Decide].GetComponentInChildren<Text>(true).text = TextData.Get(param.DecideId);
                            _Btn[(int)BtnType.Cancel].GetComponentInChildren<Text>(true).text = TextData.Get(param.CancelId);
                        });
                    }
                    break;
            }

            // TextId takes precedence over literal Text. If both are empty, _Text keeps whatever
            // it showed last time.
            if (string.IsNullOrEmpty(param.TextId) == false)
            {
                _Text.text = TextData.Get(param.TextId);
            }
            else if (string.IsNullOrEmpty(param.Text) == false)
            {
                _Text.text = param.Text;
            }
        }

        public override void OnClose()
        {
            base.OnClose();
        }
    }
}
