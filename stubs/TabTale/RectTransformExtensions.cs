// Stand-in for the maker's RectTransform helpers (TabTale.RectTransformExtensions): size read and written through sizeDelta.
using UnityEngine;

namespace TabTale
{
    public static class RectTransformExtensions
    {
        public static Vector2 GetSize(this RectTransform trans) { return trans.sizeDelta; }
        public static float GetWidth(this RectTransform trans) { return trans.sizeDelta.x; }
        public static float GetHeight(this RectTransform trans) { return trans.sizeDelta.y; }
        public static void SetSize(this RectTransform trans, Vector2 newSize) { trans.sizeDelta = newSize; }
        public static void SetWidth(this RectTransform trans, float newSize) { trans.sizeDelta = new Vector2(newSize, trans.sizeDelta.y); }
        public static void SetHeight(this RectTransform trans, float newSize) { trans.sizeDelta = new Vector2(trans.sizeDelta.x, newSize); }
    }
}
