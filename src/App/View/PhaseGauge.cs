using System.Collections.Generic;
using UnityEngine;

namespace UnityGame.App.View
{
    /// <summary>
    /// The stage's phase gauge; Data is what GameController.StreamPhaseGauge sends.
    /// </summary>
    public class PhaseGauge : MonoBehaviour
    {
        public class Data
        {
            /// <summary>Zero-based indices of the boss phases.</summary>
            public List<int> BossPhaseIndex = new List<int>();
            public int CurrentPhaseIndex;
        }
    }
}
