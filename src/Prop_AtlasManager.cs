/*
 * Scene singleton that answers atlas frames by key. The atlas data is a text asset, read on the
 * first request: a line "size W H" gives the sheet size in pixels, and every other line
 * "Atlas/Frame x y w h" gives a frame's rectangle (x and y from the sheet's top left corner).
 * An empty or unknown key gives null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Atlas Manager")]
public class Prop_AtlasManager : MonoBehaviour
{
    public TextAsset atlasData;

    protected Dictionary<string, Prop_AtlasItem> _items;

    protected static Prop_AtlasManager _instance = null;
    public static Prop_AtlasManager Instance
    {
        get
        {
            // Awake sets the instance; before that the first manager in the scene is used, or null.
            if (_instance != null) return _instance;
            _instance = (Prop_AtlasManager) FindObjectOfType(typeof(Prop_AtlasManager));
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        _instance = this;
    }

    public Prop_AtlasItem GetAtlasItem(string key)
    {
        if (_items == null)
        {
            LoadAtlas();
        }
        Prop_AtlasItem item;
        _items.TryGetValue(key, out item);
        return item;
    }

    protected void LoadAtlas()
    {
        _items = new Dictionary<string, Prop_AtlasItem>();
        float sheetWidth = 1f;
        float sheetHeight = 1f;
        foreach (string line in atlasData.text.Split('\n'))
        {
            string[] s = line.Trim().Split(' ');
            if (s.Length == 3 && s[0] == "size")
            {
                sheetWidth = Convert.ToInt32(s[1]);
                sheetHeight = Convert.ToInt32(s[2]);
            }
            else if (s.Length == 5)
            {
                _items[s[0]] = new Prop_AtlasItem(Convert.ToInt32(s[1]), Convert.ToInt32(s[2]),
                    Convert.ToInt32(s[3]), Convert.ToInt32(s[4]), sheetWidth, sheetHeight);
            }
        }
    }
}
