/*
 * Exposes an inspector-assigned Font through the read-only Data property.
 */
using UnityEngine;

namespace UnityGame.App
{
    public class FontAsset : MonoBehaviour
    {
        [SerializeField] Font _Font;
        public Font Data => this._Font;
    }
}
