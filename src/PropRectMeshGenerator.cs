/*
 * The default sprite mesh: one quad of the given size showing the whole atlas frame.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Rect Mesh Generator")]
public class PropRectMeshGenerator : PropMeshGenerator
{
    protected override void Grid(out float[] xs, out float[] ys, out float[] us, out float[] vs)
    {
        Rect r = _item.UVRect;
        xs = new float[] { XMin, XMin + _size.x };
        ys = new float[] { YMin, YMin + _size.y };
        us = new float[] { r.xMin, r.xMax };
        vs = new float[] { r.yMin, r.yMax };
    }
}
