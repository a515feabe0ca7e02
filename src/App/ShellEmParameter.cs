/*
 * Settings for an enemy shell: damage, score, direction, speed, lifetime, and optional slowdown
 * toward a minimum speed.
 */
using UnityEngine;

namespace UnityGame.App
{
    public class ShellEmParameter
    {
        #region Property

        public CustomInteger Damage { set; get; }
        public CustomInteger Score { set; get; }
        public Vector3 Direction { set; get; }
        public float Speed { set; get; }
        /// <summary>
        /// Life is 10 unless the creator sets it.
        /// </summary>
        public float Life { set; get; } = 10f;
        public bool IsDeceleration { set; get; }
        public float MinimumSpeed { set; get; }
        public float DecelerationSpeedSec { set; get; }

        #endregion
    }
}
