using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGame.Core.Sound;

namespace UnityGame.Core.UI
{
    /// <summary>
    /// A screen or pop-up that UIManager.Show opens. The object stays active and shows or hides
    /// its child _UI; child buttons named ButtonDecide, ButtonCancel and ButtonClose call
    /// OnDecide, OnCancel and OnClose. The callbacks set by SetDecide/SetCancel run before the
    /// close, the one set by SetClose after it.
    /// </summary>
    public class UIBase : MonoBehaviour
    {
        /// <summary>Every UIBase alive, for UIManager.Show (inactive objects are not found).</summary>
        internal static readonly List<UIBase> All = new List<UIBase>();
        private static int _OpenCount;

        [SerializeField]
        protected GameObject _UI;

        protected PopupParam _PopupParam;

        private UnityAction _Decide, _Cancel, _Close;
        private string _HeaderOverride;

        /// <summary>Larger for the UI opened later.</summary>
        internal int OpenOrder { get; private set; }
        internal string HeaderId => _HeaderOverride ?? HeaderTextId;

        public virtual bool IsEnableBg => true;
        protected virtual string HeaderTextId => null;
        public bool IsShow => _UI.activeSelf;

        protected virtual void Awake()
        {
            All.Add(this);
            if (_UI) _UI.SetActive(false);
            foreach (var button in GetComponentsInChildren<Button>(true))
            {
                // Buttons of a UIBase nested inside belong to that one.
                var owner = button.transform;
                while (!owner.GetComponent<UIBase>()) owner = owner.parent;
                if (owner != transform) continue;
                switch (button.name)
                {
                    case "ButtonDecide": button.onClick.AddListener(OnDecide); break;
                    case "ButtonCancel": button.onClick.AddListener(OnCancel); break;
                    case "ButtonClose": button.onClick.AddListener(OnClose); break;
                }
            }
        }

        protected virtual void OnDestroy() { All.Remove(this); }

        /// <summary>Clears the callbacks, takes the parameter and opens.</summary>
        internal UIBase Open(PopupParam param)
        {
            _Decide = _Cancel = _Close = null;
            _PopupParam = param;
            OnOpen();
            return this;
        }

        public UIBase SetDecide(UnityAction action) { _Decide = action; return this; }
        public UIBase SetCancel(UnityAction action) { _Cancel = action; return this; }
        public UIBase SetClose(UnityAction action) { _Close = action; return this; }

        public virtual void OnOpen()
        {
            OpenOrder = ++_OpenCount;
            _UI.SetActive(true);
            RefreshManager();
        }

        public virtual void OnClose()
        {
            _UI.SetActive(false);
            RefreshManager();
            var close = _Close;
            _Close = null;
            close?.Invoke();
        }

        public virtual void OnDecide() { CloseWith(_Decide); }
        public virtual void OnCancel() { CloseWith(_Cancel); }

        private void CloseWith(UnityAction action)
        {
            _Decide = _Cancel = null;
            action?.Invoke();
            OnClose();
        }

        /// <summary>Shows this id in the shared header instead of HeaderTextId; null restores it.</summary>
        protected void SetHeaderText(string id)
        {
            _HeaderOverride = id;
            RefreshManager();
        }

        protected virtual void PlaySeDecide()
        {
            var sound = SoundManager.Instance;
            if (sound) sound.PlaySeDecide();
        }

        private void RefreshManager()
        {
            var manager = UIManager.Instance;
            if (manager) manager.Refresh();
        }
    }

    /// <summary>
    /// A UI that tells when it is opened (true) and closed (false).
    /// </summary>
    public interface IPreview
    {
        UniRx.IObservable<bool> OnActivated();
    }
}
