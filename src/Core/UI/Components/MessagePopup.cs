using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.Core.UI.Components
{
    /// <summary>
    /// A pop-up showing a title and a comment, closed by its ButtonClose.
    /// </summary>
    public class MessagePopup : UIBase
    {
        public class PopupParam
        {
            public string Title { get; set; }
            public string Comment { get; set; }
        }

        [SerializeField]
        private Text _Title = null;

        [SerializeField]
        private Text _Comment = null;

        public override void OnOpen()
        {
            base.OnOpen();
            var param = _PopupParam.ArgmentObject as PopupParam;
            _Title.text = param.Title;
            _Comment.text = param.Comment;
        }
    }
}
