/*
 * UI screen without a background that publishes true when opened and false when closed. Other code
 * can react to its visibility through OnActivated.
 */
namespace UnityGame.App.View
{
    using UnityGame.Core.UI;

    public class Custom : UIBase, IPreview
    {
        /// <summary>
        /// A plain Subject does not replay, so subscribers see only open and close transitions that
        /// happen after they subscribe.
        /// </summary>
        private UniRx.Subject<bool> _StreamActivated = new UniRx.Subject<bool>();

        public override bool IsEnableBg
        {
            get
            {
                return false;
            }
        }

        protected override string HeaderTextId
        {
            get
            {
                return "Text_Custom";
            }
        }

        void Start()
        {
        }

        public override void OnOpen()
        {
            base.OnOpen();
            // Published after base.OnOpen, so listeners run once the base opening work is done.
            _StreamActivated.OnNext(true);
        }

        public override void OnClose()
        {
            base.OnClose();
            _StreamActivated.OnNext(false);
        }

        public UniRx.IObservable<bool> OnActivated()
        {
            return _StreamActivated;
        }
    }
}
