/*
 * Inputs for a shell: damage, direction, parent Transform and its ShellData.
 */
using UnityEngine;

namespace UnityGame.App
{
    public class ShellParameter
    {
        #region Property

        public CustomInteger Damage { set; get; }
        public Vector3 Direction { set; get; }
        public Transform Parent { set; get; }
        public ShellData Data { set; get; }

        #endregion
    }
}
