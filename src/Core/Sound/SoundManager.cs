using UnityEngine;

namespace UnityGame.Core.Sound
{
    /// <summary>
    /// Plays the UI sound effects through one AudioSource.
    /// </summary>
    public class SoundManager : Singleton<SoundManager>
    {
        [SerializeField]
        private AudioSource _Source = null;

        [SerializeField]
        private AudioClip _SeDecide = null;

        public void PlaySeDecide()
        {
            _Source.clip = _SeDecide;
            _Source.Play();
        }
    }
}
