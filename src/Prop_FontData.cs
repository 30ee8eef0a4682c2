/*
 * A bitmap font parsed from its text data: the "common" line gives lineHeight and the sheet size
 * (scaleW, scaleH), each "char" line a glyph and each "kerning" line a kerning pair. Glyphs are
 * keyed by their character as a one-character string. Space, hyphen and ellipsis widths come from
 * the advances of ' ', '-' and three '.'.
 */
using System;
using System.Collections.Generic;

public class Prop_FontData
{
    public float LineHeight;
    public float SpaceWidth;
    public float HyphenWidth;
    public float ElipsesWidth;
    public List<Prop_Kerning> Kernings = new List<Prop_Kerning>();
    public Dictionary<string, Prop_AtlasCharacter> Characters = new Dictionary<string, Prop_AtlasCharacter>();

    public Prop_FontData(string data)
    {
        float textureWidth = 1f;
        float textureHeight = 1f;
        foreach (string line in data.Split('\n'))
        {
            string trimmed = line.Trim();
            string tag = trimmed.Split(' ')[0];
            if (tag == "common")
            {
                foreach (string s in trimmed.Split(' '))
                {
                    string[] pair = s.Split('=');
                    switch (pair[0])
                    {
                        case "lineHeight": LineHeight = Convert.ToInt32(pair[1]); break;
                        case "scaleW": textureWidth = Convert.ToInt32(pair[1]); break;
                        case "scaleH": textureHeight = Convert.ToInt32(pair[1]); break;
                    }
                }
            }
            else if (tag == "char")
            {
                Prop_AtlasCharacter ch = new Prop_AtlasCharacter(trimmed, textureWidth, textureHeight);
                Characters[((char)ch.id).ToString()] = ch;
            }
            else if (tag == "kerning")
            {
                Kernings.Add(new Prop_Kerning(trimmed));
            }
        }
        SpaceWidth = Advance(" ");
        HyphenWidth = Advance("-");
        ElipsesWidth = Advance(".") * 3f;
    }

    private float Advance(string character)
    {
        return Characters.ContainsKey(character) ? Characters[character].Advance : 0f;
    }
}
