// Stand-in for UnityEngine.Canvas, CanvasGroup and UnityEngine.UI.CanvasScaler, Mask, LayoutGroup, GridLayoutGroup (engine UI): settings, the grid's cell layout (flexible column count, from the upper left); no drawing.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
    }

    // blocksRaycasts == false makes EventSystem.Send ignore raycast events (down, click, enter, scroll) on its objects.
    public sealed class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour { }

    public class Mask : UIBehaviour { }

    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; } = Vector2.zero;
        public int constraintCount { get; set; } = 2;

        // The layout rebuild before drawing: active children in sibling order fill as many columns as
        // the grid's width holds, row by row from the upper left in the grid's plane, each (UI) child sized to a cell.
        void LateUpdate()
        {
            var rect = transform as RectTransform;
            if (rect == null) return;
            Vector2 size = rect.sizeDelta, cell = cellSize, gap = spacing;
            int columns = Mathf.Max(1, Mathf.FloorToInt((size.x + gap.x + 0.001f) / (cell.x + gap.x)));
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                int col = i % columns, row = i / columns;
                if (child is RectTransform r) r.sizeDelta = cell;
                child.localPosition = new Vector3(-size.x / 2f + col * (cell.x + gap.x) + cell.x / 2f,
                    size.y / 2f - row * (cell.y + gap.y) - cell.y / 2f, 0f);
                i++;
            }
        }
    }
}
