/*
 * Nine-slice sprite that makes sure a PropRectNineSliceMeshGenerator is on the same GameObject. On
 * every mesh update it gives that generator a base size and four cap widths, then runs the
 * inherited mesh update. CopyAtlasSize is switched off before base.Awake runs.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Nine Slice Sprite")]
public class Prop_InterfaceNineSliceSprite : Prop_InterfaceSprite
{
    public Vector2 topLeftCap;
    [SerializeField]
    protected Vector2 _topLeftCap;

    public Vector2 bottomRightCap;
    [SerializeField]
    protected Vector2 _bottomRightCap;

    public Vector2 TopLeftCap
    {
        get { return topLeftCap; }
        set { _topLeftCap = value; topLeftCap = value; }
    }
    public Vector2 BottomRightCap
    {
        get { return bottomRightCap; }
        set { _bottomRightCap = value; bottomRightCap = value; }
    }

    protected override void Awake()
    {
        PropRectNineSliceMeshGenerator gen = GetComponent<PropRectNineSliceMeshGenerator>();
        if (gen == null)
        {
            _meshGenerator = gameObject.AddComponent<PropRectNineSliceMeshGenerator>();
        }
        this.CopyAtlasSize = false;
        base.Awake();
    }
    /// <summary>
    /// Base size comes from the atlas item's width and height when one is set, else from Size. Top
    /// and Left come from TopLeftCap's y and x, and Bottom and Right from BottomRightCap's. The
    /// cast throws if MeshGenerator is any other generator type.
    /// </summary>
    public override void UpdateMesh()
    {
        PropRectNineSliceMeshGenerator gen = (PropRectNineSliceMeshGenerator)this.MeshGenerator;
        Prop_AtlasItem item = this.Atlas;
        if (item != null)
        {
            gen.BaseSize = new Vector2(item.Width, item.Height);
        }
        else
        {
            gen.BaseSize = this.Size;
        }
        gen.Top = this.TopLeftCap.y;
        gen.Bottom = this.BottomRightCap.y;
        gen.Left = this.TopLeftCap.x;
        gen.Right = this.BottomRightCap.x;
        base.UpdateMesh();
    }
}
