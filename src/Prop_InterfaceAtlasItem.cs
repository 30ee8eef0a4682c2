/*
 * Interface item that draws frames of a texture atlas. It keeps a list of frame keys of the form
 * "Atlas/Frame", indexed by frame number (for a control, by its state). Setting a slot past the end
 * grows the list with empty slots, and an empty key blanks a slot. Subclasses build their meshes
 * from these keys; setting a key does not rebuild anything by itself.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Atlas Item")]
public class Prop_InterfaceAtlasItem : Prop_InterfaceItem
{
    public List<string> atlasNames = new List<string>();

    public List<string> AtlasNames
    {
        get { return atlasNames; }
        set { atlasNames = value; }
    }

    public void SetAtlasNameAtIndex(string atlasName, int index)
    {
        while (atlasNames.Count <= index)
        {
            atlasNames.Add(string.Empty);
        }
        atlasNames[index] = atlasName;
    }

    /// <summary>
    /// Returns the key in the slot, or an empty string for a slot that was never set.
    /// </summary>
    public string GetAtlasNameAtIndex(int index)
    {
        if (index < 0 || index >= atlasNames.Count)
        {
            return string.Empty;
        }
        return atlasNames[index];
    }

    /// <summary>
    /// Makes the list at least count long; new slots repeat the first frame.
    /// </summary>
    public void PadAtlasNames(int count)
    {
        string pad = atlasNames.Count > 0 ? atlasNames[0] : string.Empty;
        while (atlasNames.Count < count)
        {
            atlasNames.Add(pad);
        }
    }
}
