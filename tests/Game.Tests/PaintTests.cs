using UnityEngine;
using Xunit;

/// <summary>The make-up paint kit: strokes stay inside the canvas mask and the erase clears them.</summary>
public class PaintTests
{
    static Texture2D Solid(int size, System.Func<int, bool> opaqueColumn)
    {
        var tex = new Texture2D(size, size);
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
                tex.SetPixel(x, y, opaqueColumn(x) ? Color.white : Color.clear);
        tex.Apply();
        return tex;
    }

    [Fact]
    public void AStrokePaintsOnlyInsideTheMaskAndTheEraseClearsIt()
    {
        EngineLoop.Reset();
        var kit = new TallenorMakeupPaintKit(null, null);
        kit.CurrentBrush = new TallenorMakeupBrush(Solid(8, x => true)) { Size = 64 };
        kit.CurrentPaintMask = new TallenorMakeupMask(Solid(16, x => x < 8)); // left half of the face
        kit.SetCurrentCanvasLayer(1);

        kit.Paint(new Vector2(0.2f, 0.5f));
        kit.Paint(new Vector2(0.8f, 0.5f));
        kit.PaintEnd();
        Assert.True(kit.HavePaint);
        Assert.True(kit.Canvas.GetPixel(64, 128).a > 0.9f);
        Assert.True(kit.Canvas.GetPixel(120, 128).a > 0.9f);
        Assert.Equal(0f, kit.Canvas.GetPixel(140, 128).a);
        Assert.Equal(0f, kit.Canvas.GetPixel(200, 128).a);
        Assert.Equal(0f, kit.Canvas.GetPixel(64, 200).a);

        kit.IsEraseMode = true;
        kit.CurrentPaintMask = null;
        kit.Paint(new Vector2(0f, 0.5f));
        kit.Paint(new Vector2(1f, 0.5f));
        kit.PaintEnd();
        Assert.False(kit.HavePaint);
        Assert.Equal(0f, kit.Canvas.GetPixel(64, 128).a);
    }
}
