/*
 * Parses bitmap fonts and caches the result per font asset, so texts that share a font share its
 * data. A null asset gives null.
 */
using System.Collections.Generic;
using UnityEngine;

public class Prop_FontManager
{
    private static Prop_FontManager _instance;
    public static Prop_FontManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Prop_FontManager();
            }
            return _instance;
        }
    }

    private Dictionary<string, Prop_FontData> _fonts = new Dictionary<string, Prop_FontData>();

    public Prop_FontData DataForFont(TextAsset font)
    {
        if (font == null)
        {
            return null;
        }
        if (!_fonts.ContainsKey(font.name))
        {
            _fonts.Add(font.name, new Prop_FontData(font.text));
        }
        return _fonts[font.name];
    }
}
