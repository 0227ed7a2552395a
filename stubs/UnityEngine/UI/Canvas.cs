// Stand-in for UnityEngine.Canvas, CanvasGroup and UnityEngine.UI.CanvasScaler, Mask, LayoutGroup, GridLayoutGroup (engine UI): settings only, no layout or drawing.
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
    }
}
