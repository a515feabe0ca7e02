/*
 * Fires the animator's "IsPlay" trigger each time GameController emits a Death event.
 */
namespace UnityGame.App.View
{
    using UniRx;
    using UnityEngine;
    using UnityGame.Core;

    public class DamageScreen : MonoBehaviour
    {
        void Start()
        {
            var anim = this.GetComponent<Animator>();
            var controller = GameController.Instance;
            controller.StreamEvent.Where(s => s == GameEvent.Death).Subscribe(_ =>
            {
                anim.SetTrigger("IsPlay");
            });
        }
    }
}
