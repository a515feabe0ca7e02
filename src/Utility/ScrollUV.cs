/*
 * Scrolls the main texture of this object's material every frame at _Speed UV units per second on
 * each axis.
 */
namespace UnityGame.Utility
{
    using UnityEngine;

    public class ScrollUV : MonoBehaviour
    {
        private const string MaterialName = "_MainTex";

        [SerializeField]
        private Vector2 _Speed = Vector2.zero;

        private Material _Mat;
        private bool _IsActive = true;

        void Awake()
        {
            // Reading .material gives this renderer its own material instance, so the scroll does
            // not affect other objects sharing the material.
            _Mat = this.GetComponent<MeshRenderer>().material;
        }

        void Start()
        {
        }

        void Update()
        {
            if (_IsActive)
            {
                Vector2 offset = _Mat.GetTextureOffset(MaterialName);
                // Repeat wraps the offset into the range 0 to 1, so 0.95 plus 0.1 becomes 0.05 and
                // the value never grows without bound.
                offset.x = Mathf.Repeat(offset.x + Time.deltaTime * _Speed.x, 1.0f);
                offset.y = Mathf.Repeat(offset.y + Time.deltaTime * _Speed.y, 1.0f);
                _Mat.SetTextureOffset(MaterialName, offset);
            }
        }
    }
}
