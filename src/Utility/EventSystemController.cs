/*
 * Static helpers that look up the scene's EventSystem on every call, to switch it on or off and to
 * change or restore its drag threshold.
 */
namespace UnityGame.Utility
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class EventSystemController
    {
        public static bool IsEnable
        {
            set
            {
                var eventsystem = Object.FindObjectOfType<EventSystem>();
                eventsystem.enabled = value;
            }
        }


        /// <summary>
        /// Filled lazily on the first SetDragThreshold call and never overwritten, so it keeps the
        /// threshold found before any change.
        /// </summary>
        private static int? _DefaultDragThreshold;
        public static void SetDragThreshold(int val = -1)
        {
            var eventsystem = Object.FindObjectOfType<EventSystem>();
            if (!_DefaultDragThreshold.HasValue)
            {
                _DefaultDragThreshold = eventsystem.pixelDragThreshold;
            }
            
            // Any value of 0 or less restores the default. For example, SetDragThreshold(30) over
            // a default of 10 sets 30, and SetDragThreshold() then brings it back to 10.
            if (val > 0)
            {
                eventsystem.pixelDragThreshold = val;
            }
            else
            {
                eventsystem.pixelDragThreshold = _DefaultDragThreshold.Value;
            }
        }
    }
}
