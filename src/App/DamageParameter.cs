/*
 * Carries one hit's damage amount, hit ID and 2D hit position.
 */
using UnityEngine;

namespace UnityGame.App
{
    public class DamageParameter
    {
        #region Property

        public CustomInteger Damage { set; get; }
        public int HitID { set; get; }
        public Vector2 HitPos { set; get; }

        #endregion
    }
}
