/*
 * Shows the current score in this object's Text, rewriting it with the ToUnit-formatted value each
 * time the game controller's score stream emits a non-null score.
 */
using Parameter;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App.View
{
    public class Score : MonoBehaviour
    {
        private void Awake()
        {
            var text = gameObject.GetText();

            Singleton<GameController>
                .Instance
                .StreamScore
                .Where(score => score != null)
                .Subscribe(
                    score => text.text = $"{score.ToUnit()}"
                );
        }
    }
}
