/*
 * Splash overlay that survives scene loads and watches the active scene's build index every frame.
 * On the first change it fades the splash graphic to transparent over _FadeSec and then destroys
 * itself.
 */
namespace UnityGame.Utility
{
    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// スプラッシュ.
    /// </summary>
    public class Splash : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _Splash;

        [SerializeField]
        private float _FadeSec = 0.5f;

        /// <summary>
        /// Holds the scene index seen at Awake. Comparing against it in Update detects the first
        /// scene switch.
        /// </summary>
        private int _BuildIndex;

        private void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            _BuildIndex = SceneManager.GetActiveScene().buildIndex;
        }

        private void Start()
        {
        }

        private void Update()
        {
            if (_BuildIndex != SceneManager.GetActiveScene().buildIndex)
            {
                // Updated at once, so the fade is started a single time rather than on every frame
                // until the destroy.
                _BuildIndex = SceneManager.GetActiveScene().buildIndex;
                LeanTween.alpha(_Splash, 0.0f, _FadeSec)
                    .setOnComplete(() =>
                    {
                        Destroy(this.gameObject);
                    });
            }
        }
    }
}
