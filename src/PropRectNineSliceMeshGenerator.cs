/*
 * Nine-slice sprite mesh: a 4x4 vertex grid. The caps Top, Bottom, Left and Right are given in
 * pixels of the source frame, whose size is BaseSize; the corners keep their size, the edges stretch
 * along one axis and the centre along both, so that the whole reaches the given size.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Nine Slice Mesh Generator")]
public class PropRectNineSliceMeshGenerator : PropMeshGenerator
{
    public Vector2 BaseSize;
    public float Top;
    public float Bottom;
    public float Left;
    public float Right;

    protected override void Grid(out float[] xs, out float[] ys, out float[] us, out float[] vs)
    {
        Rect r = _item.UVRect;
        float x = XMin;
        float y = YMin;
        xs = new float[] { x, x + Left, x + _size.x - Right, x + _size.x };
        ys = new float[] { y, y + Bottom, y + _size.y - Top, y + _size.y };
        us = new float[] { r.xMin, r.xMin + r.width * Left / BaseSize.x, r.xMax - r.width * Right / BaseSize.x, r.xMax };
        vs = new float[] { r.yMin, r.yMin + r.height * Bottom / BaseSize.y, r.yMax - r.height * Top / BaseSize.y, r.yMax };
    }
}
