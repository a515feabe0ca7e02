/*
 * Holds an enemy's vitality and score, both as CustomInteger values.
 */
using UnityEngine;

namespace UnityGame.App
{
    public class EnemyParameter
    {
        #region Property

        public CustomInteger Vitality { set; get; }
        public CustomInteger Score { set; get; }

        #endregion
    }
}
