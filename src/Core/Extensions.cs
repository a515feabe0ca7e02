/*
 * Extension helpers for GameObject and UI code. They cover component getters, a recursive search
 * by name, setters that change one axis of a position, anchored position or scale, and a setter
 * that changes only a Graphic's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.Core
{
    /// <summary>
    /// Short-hands for components, descendants, positions and alpha.
    /// </summary>
    public static class Extensions
    {
        #region GameObject
        public static Text GetText(this GameObject go) { return go.GetComponent<Text>(); }
        public static Image GetImage(this GameObject go) { return go.GetComponent<Image>(); }
        public static Button GetButton(this GameObject go) { return go.GetComponent<Button>(); }
        public static RectTransform GetRectTransform(this GameObject go) { return go.transform as RectTransform; }

        /// <summary>
        /// The first descendant with that name, inactive ones included; null when none.
        /// </summary>
        public static GameObject FindEx(this GameObject go, string name)
        {
            // Depth-first search: each child's whole subtree is searched before the next sibling,
            // so the first match in that order wins. The object itself is never compared.
            var t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i).gameObject;
                var found = child.name == name ? child : child.FindEx(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
        #endregion

        #region Transform
        /// <summary>
        /// Transform.position is a struct value, so each setter edits the copy and assigns it back;
        /// changing p.x alone would not move the object.
        /// </summary>
        public static void SetPositionX(this Transform t, float x) { var p = t.position; p.x = x; t.position = p; }
        public static void SetPositionY(this Transform t, float y) { var p = t.position; p.y = y; t.position = p; }
        public static void SetScale(this Transform t, float x, float y, float z) { t.localScale = new Vector3(x, y, z); }
        public static void SetAnchoredPositionX(this RectTransform t, float x) { var p = t.anchoredPosition; p.x = x; t.anchoredPosition = p; }
        public static void SetAnchoredPositionY(this RectTransform t, float y) { var p = t.anchoredPosition; p.y = y; t.anchoredPosition = p; }
        public static void AddAnchoredPositionY(this RectTransform t, float y) { var p = t.anchoredPosition; p.y += y; t.anchoredPosition = p; }
        #endregion

        #region Graphic
        /// <summary>
        /// Keeps the rgb values; FadeManager's tween sets only the overlay's alpha through this.
        /// </summary>
        public static void SetColorA(this Graphic g, float a) { var c = g.color; c.a = a; g.color = c; }
        #endregion
    }
}
