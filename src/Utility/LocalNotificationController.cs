/*
 * Schedules a local notification with a text-data message when the app is paused, and cancels it
 * when the app resumes or starts. The component persists across scene loads.
 */
namespace UnityGame.Utility
{
    using UnityEngine;
    using UnityGame.App;

    public class LocalNotificationController : MonoBehaviour
    {
        /// <summary>
        /// The same id is used for sending and cancelling, so each call replaces or removes the one
        /// notification this component manages.
        /// </summary>
        private const int LocalNotificationNo = 1;
        [SerializeField]
        private string _MessageId = string.Empty;

        private void Awake()
        {
            DontDestroyOnLoad(this);
        }

        private void Start()
        {
            // Clears any notification still pending from when the app was last paused.
            Plugins.CancelLocalNotification(LocalNotificationNo);
        }

        public void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // The message is looked up at pause time, so it uses whatever text data is loaded
                // at that moment.
                var message = TextData.Get(_MessageId);
                Plugins.SendLocalNotification(0, LocalNotificationNo, Application.productName, message, 1);
            }
            else
            {
                Plugins.CancelLocalNotification(LocalNotificationNo);
            }
        }
    }
}
