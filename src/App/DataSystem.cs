using System.Collections.Generic;
using UnityEngine;

namespace UnityGame.App
{
    /// <summary>
    /// When to ask for a store review: after clearing these stages, at these play counts, or
    /// after passing the middle boss of these stages (all in the first round).
    /// </summary>
    public class DataSystem : ScriptableObject
    {
        public List<int> ReviewStageNo = new List<int>();
        public List<int> ReviewPlayCount = new List<int>();
        public List<int> ReviewMiddleBoss = new List<int>();
    }
}
