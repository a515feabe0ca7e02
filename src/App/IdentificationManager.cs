/*
 * Issues IDs counting up from 1, restarting whenever the game controller's status stream reports
 * Init.
 */
using UniRx;
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App
{
    public class IdentificationManager : MonoBehaviour, IID
    {
        int Id;

        void Start()
        {
            Singleton<GameController>.Instance.StreamStatus
                .Where(s => s == GameStatus.Init)
                .Subscribe(_ => Id = 0);
        }

        public int GetID()
        {
            return ++Id;
        }
    }
}
