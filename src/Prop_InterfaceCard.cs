/*
 * Builds a flat four-vertex quad for a card and assigns it as the MeshFilter's shared mesh.
 * CreateCard can first take Size from the crop rectangle or from the material's main texture. It
 * then places the quad so that AnchorPoint sits at the local origin. UVs map either the whole
 * texture or the crop rectangle, which is given in pixels from the texture's top edge. The code
 * reads the public fields; each property setter also copies its value into the matching underscore
 * field.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Card")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Prop_InterfaceCard : Prop_InterfaceItem
{
    public bool copyTextureSize;
    [SerializeField]
    protected bool _copyTextureSize;
    public bool crop;
    [SerializeField]
    protected bool _crop;
    public Rect cropRect;
    [SerializeField]
    protected Rect _cropRect;

    public bool CopyTextureSize
    {
        get
        {
            return copyTextureSize;
        }
        set
        {
            _copyTextureSize = value;
            copyTextureSize = value;
        }
    }

    public bool Crop
    {
        get
        {
            return crop;
        }
        set
        {
            _crop = value;
            crop = value;
        }
    }

    public Rect CropRect
    {
        get
        {
            return cropRect;
        }
        set
        {
            _cropRect = value;
            cropRect = value;
        }
    }

    public void CreateCard()
    {
        Material material = gameObject.renderer.sharedMaterial;
        // Crop takes priority over the texture size, and with no material or texture the card
        // collapses to zero size. With Crop set but no texture, Size still comes from CropRect
        // while the UVs below stay at the full 0–1 range.
        if (CopyTextureSize)
        {
            if (Crop)
            {
                Size = new Vector2(CropRect.width, CropRect.height);
            }
            else if (!material || !material.mainTexture)
            {
                Size = Vector2.zero;
            }
            else
            {
                Size = new Vector2(material.mainTexture.width, material.mainTexture.height);
            }
        }
        Vector3[] vertices = new Vector3[4];
        Vector3[] normals = new Vector3[4];
        Vector2[] uv = new Vector2[4];
        int[] tri = new int[6];
        float topLeftX;
        if (AnchorPoint == AnchorPoint.TopLeft || AnchorPoint == AnchorPoint.MiddleLeft || AnchorPoint == AnchorPoint.BottomLeft)
        {
            topLeftX = 0f;
        }
        else if (AnchorPoint == AnchorPoint.TopMiddle || AnchorPoint == AnchorPoint.MiddleMiddle || AnchorPoint == AnchorPoint.BottomMiddle)
        {
            // Middle anchors floor the half size, so an odd width of 101 runs from -50 to 51.
            topLeftX = -1f * Mathf.Floor(Size.x / 2f);
        }
        else
        {
            topLeftX = -Size.x;
        }
        float topLeftY;
        if (AnchorPoint == AnchorPoint.TopLeft || AnchorPoint == AnchorPoint.TopMiddle || AnchorPoint == AnchorPoint.TopRight)
        {
            // Y grows upward here. A top anchor puts the quad below the origin, from -Size.y to 0,
            // and a bottom anchor puts it above the origin.
            topLeftY = -Size.y;
        }
        else if (AnchorPoint == AnchorPoint.MiddleLeft || AnchorPoint == AnchorPoint.MiddleMiddle || AnchorPoint == AnchorPoint.MiddleRight)
        {
            topLeftY = -1f * Mathf.Floor(Size.y / 2f);
        }
        else
        {
            topLeftY = 0f;
        }
        float topRightX = topLeftX + Size.x;
        float bottomLeftY = topLeftY + Size.y;
        // Vertices 0 and 1 form the lower edge and 2 and 3 the upper edge. The two triangles below
        // share the 1–2 diagonal.
        vertices[0] = new Vector3(topLeftX, topLeftY, 0f);
        vertices[1] = new Vector3(topRightX, topLeftY, 0f);
        vertices[2] = new Vector3(topLeftX, bottomLeftY, 0f);
        vertices[3] = new Vector3(topRightX, bottomLeftY, 0f);
        for (int i = 0; i < 4; i++)
        {
            normals[i] = Vector3.forward;
        }
        float uvTopLeftX = 0f;
        float uvTopRightX = 1f;
        float uvBottomLeftY = 1f;
        float uvBottomRightY = 0f;
        // CropRect is in texture pixels with y measured from the top, so v is flipped. On a
        // 256×256 texture, a crop from x 64–128 and y 0–32 gives u from 0.25 to 0.5 and v from 1
        // down to 0.875.
        if (Crop && material && material.mainTexture)
        {
            uvTopLeftX = CropRect.xMin / material.mainTexture.width;
            uvTopRightX = CropRect.xMax / material.mainTexture.width;
            uvBottomLeftY = (material.mainTexture.height - CropRect.yMin) / material.mainTexture.height;
            uvBottomRightY = (material.mainTexture.height - CropRect.yMax) / material.mainTexture.height;
        }
        // The lower vertices take the smaller v, so the top of the image lands on the quad's upper
        // edge.
        uv[0] = new Vector2(uvTopLeftX, uvBottomRightY);
        uv[1] = new Vector2(uvTopRightX, uvBottomRightY);
        uv[2] = new Vector2(uvTopLeftX, uvBottomLeftY);
        uv[3] = new Vector2(uvTopRightX, uvBottomLeftY);
        tri[0] = 2;
        tri[1] = 1;
        tri[2] = 0;
        tri[3] = 3;
        tri[4] = 1;
        tri[5] = 2;
        // Each call builds a fresh Mesh and replaces sharedMesh, so CreateCard must run again
        // after Size, AnchorPoint or the crop settings change.
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = tri;
        mesh.uv = uv;
        mesh.normals = normals;
        gameObject.GetComponent<MeshFilter>().sharedMesh = mesh;
    }
}
