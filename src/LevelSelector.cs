/*
 * Create builds a level-selector tile from code and returns its LevelSelector component. The root
 * object carries a nine-slice platform with a normal and a lit frame. Three children sit under it:
 * a centred index label, a larger shadow slice and a status rune. Callers get the label, rune and
 * platform through the public fields. The rune has frames 0 to 2 for unplayed, complete and
 * perfect, and the platform has frames 0 and 1.
 */
using UnityEngine;

public class LevelSelector : MonoBehaviour {
    public Prop_InterfaceText puzzleIndex;
    public Prop_InterfaceSprite status;
    public Prop_InterfaceNineSliceSprite platform;

    public static LevelSelector Create () {
        Material material = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
        GameObject go = new GameObject("Level Selector");
        LevelSelector retRef = go.AddComponent<LevelSelector>();
        Transform goTransform = go.transform;
        
        retRef.platform = go.AddComponent<Prop_InterfaceNineSliceSprite>();
        retRef.platform.Size = new Vector2(291, 291);
        // Atlas index 0 is the plain block and index 1 the lit block, so switching the displayed
        // index switches the highlight.
        retRef.platform.SetAtlasNameAtIndex("LumaLink/MenuBlock", 0);
        retRef.platform.SetAtlasNameAtIndex("LumaLink/MenuBlockLit", 1);
        // The vertical caps add up to 100 + 191 = 291, the full tile height, so only the
        // horizontal middle stretches.
        retRef.platform.TopLeftCap = new Vector2(20, 100);
        retRef.platform.BottomRightCap = new Vector2(20, 191);
        retRef.platform.renderer.material = material;

        go = new GameObject("Index");
        go.transform.parent = goTransform;
        // A z of -10 here, and for the rune, versus +10 for the shadow places them on opposite
        // sides of the platform in depth.
        go.transform.localPosition = new Vector3(12, 0, -10);
        retRef.puzzleIndex = go.AddComponent<Prop_InterfaceText>();
        retRef.puzzleIndex.Size = new Vector2(290, 0);
        retRef.puzzleIndex.HorizontalJustification = Prop_HorizontalJustification.Center;
        retRef.puzzleIndex.VerticalJustification = Prop_VerticalJustification.Center;
        retRef.puzzleIndex.FontAsset = Resources.Load("grav_creatorcredit_blue", typeof(TextAsset)) as TextAsset;
        retRef.puzzleIndex.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("Text Blue");

        go = new GameObject("Shadow");
        go.transform.parent = goTransform;
        go.transform.localPosition = new Vector3(7, -8, 10);
        Prop_InterfaceNineSliceSprite shadow = go.AddComponent<Prop_InterfaceNineSliceSprite>();
        // The shadow is larger than the 291 platform and is offset by (7, -8), so it shows past
        // the bottom-right edge.
        shadow.Size = new Vector2(360, 361);
        shadow.SetAtlasNameAtIndex("LumaLink/MenuBlockShadow", 0);
        shadow.TopLeftCap = new Vector2(50, 50);
        shadow.BottomRightCap = new Vector2(60, 60);
        shadow.renderer.material = material;
        
        go = new GameObject("Status Rune");
        go.transform.parent = goTransform;
        go.transform.localPosition = new Vector3(0, -57, -10);
        retRef.status = go.AddComponent<Prop_InterfaceSprite>();
        retRef.status.AnchorPoint = AnchorPoint.TopMiddle;
        retRef.status.SetAtlasNameAtIndex("LumaLink/Status_Unplayed", 0);
        retRef.status.SetAtlasNameAtIndex("LumaLink/Status_Complete", 1);
        retRef.status.SetAtlasNameAtIndex("LumaLink/Status_Perfect", 2);
        retRef.status.renderer.material = material;

        return retRef;
    }
}
