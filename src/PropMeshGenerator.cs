/*
 * Base of the sprite mesh generators. SetSprite hands over the size, anchor point and atlas frame;
 * UpdateMesh writes a grid of quads into the object's MeshFilter, in local units with the anchor
 * point at the origin, and with uvs from the frame's rectangle. Subclasses choose the grid lines.
 * ClipPosition (0 to 1) keeps only that left fraction of the quads and of their uvs. Without a
 * frame the mesh is empty.
 */
using UnityEngine;

public abstract class PropMeshGenerator : MonoBehaviour
{
    protected Vector2 _size;
    protected AnchorPoint _anchorPoint;
    protected Prop_AtlasItem _item;
    protected float _clipPosition = 1f;

    public float ClipPosition
    {
        get { return _clipPosition; }
        set { _clipPosition = value; }
    }

    public void SetSprite(Vector2 size, AnchorPoint anchorPoint, Prop_AtlasItem item)
    {
        _size = size;
        _anchorPoint = anchorPoint;
        _item = item;
    }

    /// <summary>
    /// The left edge of the mesh, as in Prop_InterfaceCard.
    /// </summary>
    protected float XMin
    {
        get
        {
            if (_anchorPoint == AnchorPoint.TopMiddle || _anchorPoint == AnchorPoint.MiddleMiddle || _anchorPoint == AnchorPoint.BottomMiddle)
            {
                return -Mathf.Floor(_size.x / 2f);
            }
            if (_anchorPoint == AnchorPoint.TopRight || _anchorPoint == AnchorPoint.MiddleRight || _anchorPoint == AnchorPoint.BottomRight)
            {
                return -_size.x;
            }
            return 0f;
        }
    }

    /// <summary>
    /// The bottom edge of the mesh, as in Prop_InterfaceCard.
    /// </summary>
    protected float YMin
    {
        get
        {
            if (_anchorPoint == AnchorPoint.TopLeft || _anchorPoint == AnchorPoint.TopMiddle || _anchorPoint == AnchorPoint.TopRight)
            {
                return -_size.y;
            }
            if (_anchorPoint == AnchorPoint.MiddleLeft || _anchorPoint == AnchorPoint.MiddleMiddle || _anchorPoint == AnchorPoint.MiddleRight)
            {
                return -Mathf.Floor(_size.y / 2f);
            }
            return 0f;
        }
    }

    /// <summary>
    /// Fills the grid lines, left to right (xs, us) and bottom to top (ys, vs).
    /// </summary>
    protected abstract void Grid(out float[] xs, out float[] ys, out float[] us, out float[] vs);

    public void UpdateMesh()
    {
        Vector3[] vertices = new Vector3[0];
        Vector2[] uv = new Vector2[0];
        int[] triangles = new int[0];
        if (_item != null)
        {
            float[] xs, ys, us, vs;
            Grid(out xs, out ys, out us, out vs);
            // Columns right of the clip line collapse onto it, with the uv found there.
            float clipX = xs[0] + (xs[xs.Length - 1] - xs[0]) * ClipPosition;
            for (int i = 1; i < xs.Length; i++)
            {
                if (xs[i] > clipX)
                {
                    us[i] = us[i - 1] + (us[i] - us[i - 1]) * (clipX - xs[i - 1]) / (xs[i] - xs[i - 1]);
                    xs[i] = clipX;
                }
            }
            int nx = xs.Length;
            int ny = ys.Length;
            vertices = new Vector3[nx * ny];
            uv = new Vector2[nx * ny];
            triangles = new int[(nx - 1) * (ny - 1) * 6];
            for (int r = 0; r < ny; r++)
            {
                for (int c = 0; c < nx; c++)
                {
                    vertices[r * nx + c] = new Vector3(xs[c], ys[r], 0f);
                    uv[r * nx + c] = new Vector2(us[c], vs[r]);
                }
            }
            int t = 0;
            for (int r = 0; r < ny - 1; r++)
            {
                for (int c = 0; c < nx - 1; c++)
                {
                    int bottomLeft = r * nx + c;
                    int topLeft = bottomLeft + nx;
                    triangles[t++] = topLeft;
                    triangles[t++] = bottomLeft + 1;
                    triangles[t++] = bottomLeft;
                    triangles[t++] = topLeft + 1;
                    triangles[t++] = bottomLeft + 1;
                    triangles[t++] = topLeft;
                }
            }
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        GetComponent<MeshFilter>().mesh = mesh;
    }
}
