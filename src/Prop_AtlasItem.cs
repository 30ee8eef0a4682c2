/*
 * One frame of a texture atlas: its size in layout units (the 1536-wide screen) and its rectangle
 * on the sheet in uv coordinates (0 to 1, v up). The atlas data gives the rectangle in pixels from
 * the sheet's top left corner.
 */
using UnityEngine;

public class Prop_AtlasItem
{
    public float Width;
    public float Height;
    public Rect UVRect;

    public Prop_AtlasItem(float x, float y, float width, float height, float sheetWidth, float sheetHeight)
    {
        Width = width;
        Height = height;
        UVRect = new Rect(x / sheetWidth, 1f - (y + height) / sheetHeight, width / sheetWidth, height / sheetHeight);
    }
}
