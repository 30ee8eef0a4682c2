/*
 * One glyph of a bitmap font, parsed from a "char" line of key=value tokens (id, x, y, width,
 * height, xoffset, yoffset, xadvance; other keys are ignored). x and y are pixels from the top left
 * of the font sheet; the uvs have v up, so BottomUV is the glyph's upper edge on the sheet and TopUV
 * its lower edge (Prop_InterfaceText puts BottomUV on the top vertices). Offset.y points down.
 */
using System;
using UnityEngine;

public class Prop_AtlasCharacter
{
    public int id;
    public float Width;
    public float Height;
    public float Advance;
    public Vector2 Offset;
    public float LeftUV;
    public float RightUV;
    public float TopUV;
    public float BottomUV;

    public Prop_AtlasCharacter(string data, float textureWidth, float textureHeight)
    {
        float x = 0f;
        float y = 0f;
        foreach (string s in data.Split(' '))
        {
            string[] pair = s.Split('=');
            switch (pair[0])
            {
                case "id": id = Convert.ToInt32(pair[1]); break;
                case "x": x = Convert.ToInt32(pair[1]); break;
                case "y": y = Convert.ToInt32(pair[1]); break;
                case "width": Width = Convert.ToInt32(pair[1]); break;
                case "height": Height = Convert.ToInt32(pair[1]); break;
                case "xoffset": Offset.x = Convert.ToInt32(pair[1]); break;
                case "yoffset": Offset.y = Convert.ToInt32(pair[1]); break;
                case "xadvance": Advance = Convert.ToInt32(pair[1]); break;
            }
        }
        LeftUV = x / textureWidth;
        RightUV = (x + Width) / textureWidth;
        BottomUV = 1f - y / textureHeight;
        TopUV = 1f - (y + Height) / textureHeight;
    }
}
