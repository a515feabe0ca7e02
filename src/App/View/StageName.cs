/*
 * Shows the localized stage name in this object's Text, looking up a new key each time the
 * controller's stage index changes.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;
using UnityGame.Utility;

namespace UnityGame.App.View
{
    public class StageName : MonoBehaviour
    {
        private void Start()
        {
            var text = gameObject.GetText();

            Singleton<GameController>.Instance.StreamStageIndex.Subscribe(
                v =>
                {
                    text.text = TextData.Get(GetId(v + 1));
                }
            );
        }

        /// <summary>
        /// The caller passes the index plus one. Values are clamped to 1..7, so 9 gives
        /// Text_StageName7 and 0 or less gives Text_StageName1.
        /// </summary>
        public static string GetId(int v)
        {
            var clamp = Mathf.Clamp(v, 1, 7);
            return $"Text_StageName{clamp}";
        }
    }
}
