/*
 * Shows a non-negative integer as a row of digit sprites kept under a lazily made Container child.
 * Setting Number calls UpdateDisplay, which turns the value into a decimal string and grows a pool
 * of child sprites made by CreateSprite to one per digit. Each sprite's Index is set to its digit,
 * the sprites are laid out left to right, the Container is shifted for the anchor, and the total
 * extent is stored in Size. The setters write both each public field and its underscored twin,
 * while the getters read only the public ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Number")]
public class Prop_InterfaceNumber : Prop_InterfaceAtlasItem
{
    protected Transform _container;
    public Material material;
    [SerializeField]
    protected Material _defaultMaterial;
    public List<Prop_InterfaceSprite> sprites = new List<Prop_InterfaceSprite>();
    [SerializeField]
    protected List<Prop_InterfaceSprite> _sprites = new List<Prop_InterfaceSprite>();
    /// <summary>
    /// -1 means no number: UpdateDisplay hides every digit and returns for any negative value.
    /// </summary>
    [SerializeField]
    protected int m_Number = -1;
    [SerializeField]
    protected int _number = -1;
    protected float _totalWidth;
    protected float _maxHeight;

    public Prop_AtlasManager Manager
    {
        get { return Prop_AtlasManager.Instance; }
    }

    public List<Prop_InterfaceSprite> Sprites
    {
        get { return sprites; }
        set { _sprites = value; sprites = value; }
    }
    protected Transform Container
    {
        get
        {
            if (_container != null)
            {
                return _container;
            }
            _container = this.FindOrCreate("Container", this.transform);
            return _container;
        }
    }
    public Material DefaultMaterial
    {
        get { return material; }
        set { _defaultMaterial = value; material = value; this.UpdateSprites(); }
    }
    public int Number
    {
        get { return m_Number; }
        // An unchanged value returns early, so no relayout happens.
        set
        {
            if (m_Number == value)
            {
                return;
            }
            m_Number = value;
            _number = value;
            this.UpdateDisplay();
        }
    }

    private Prop_InterfaceSprite CreateSprite()
    {
        GameObject obj = new GameObject();
        obj.name = "Digit";
        obj.transform.parent = this.Container;
        obj.layer = this.gameObject.layer;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        Prop_InterfaceSprite piSprite = obj.AddComponent<Prop_InterfaceSprite>();
        piSprite.renderer.material = this.DefaultMaterial;
        piSprite.AtlasNames = new List<string>(this.AtlasNames);
        return piSprite;
    }


    /// <summary>
    /// Destroys every child, Container included, so the cached Container and both sprite lists are
    /// cleared too. The children are copied to a list first because destroying them while walking
    /// the transform would change it. UpdateDisplay then rebuilds digits as needed.
    /// </summary>
    public virtual void Reset()
    {
        _sprites.Clear();
        this.sprites.Clear();
        _container = null;
        foreach (Transform obj in transform.Cast<Transform>().ToList())
        {
            GameObject.DestroyImmediate(obj.gameObject, true);
        }
        this.UpdateDisplay();
    }
    public virtual void UpdateSprites()
    {
        for (int i = 0; i < this.Sprites.Count; i++)
        {
            Prop_InterfaceSprite sprite = this.Sprites[i];
            sprite.AtlasNames = this.AtlasNames;
            sprite.GetComponent<MeshRenderer>().sharedMaterial = this.DefaultMaterial;
        }
    }
    /// <summary>
    /// The pool only grows, so surplus sprites left from a longer earlier number stay hidden. Each
    /// digit's centre is rounded to a whole unit. Example: 305 with each digit 10 wide gives
    /// centres 5, 15 and 25 and a total width of 30; a MiddleMiddle anchor then moves the Container
    /// to x = -15 so the row is centred.
    /// </summary>
    public virtual void UpdateDisplay()
    {
        for (int i = 0; i < this.Sprites.Count; i++)
        {
            this.Sprites[i].renderer.enabled = false;
        }

        if (this.Number < 0)
        {
            return;
        }

        String numberString = this.Number.ToString();
        while (this.Sprites.Count < numberString.Length)
        {
            this.Sprites.Add(this.CreateSprite());
        }

        _totalWidth = 0;
        _maxHeight = 0;
        for (int i = 0; i < numberString.Length; i++)
        {
            Prop_InterfaceSprite sprite = this.Sprites[i];
            sprite.renderer.enabled = true;
            sprite.Index = Convert.ToInt32(numberString.Substring(i, 1));
            sprite.transform.localPosition = new Vector3(Mathf.RoundToInt(_totalWidth + (sprite.Atlas.Width / 2.0f)), 0, 0);
            _totalWidth += sprite.Atlas.Width;
            _maxHeight = Mathf.Max(_maxHeight, sprite.Height);
        }

        // Left anchors keep x at 0 and the middle row keeps y at 0; top anchors shift down by half
        // the tallest digit, bottom anchors shift up by it.
        float offsetY = 0;
        float offsetX = 0;
        if (this.AnchorPoint == AnchorPoint.TopLeft || this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.TopRight)
        {
            offsetY = _maxHeight / -2.0f;
        }
        else if (this.AnchorPoint == AnchorPoint.BottomLeft || this.AnchorPoint == AnchorPoint.BottomMiddle || this.AnchorPoint == AnchorPoint.BottomRight)
        {
            offsetY = _maxHeight / 2.0f;
        }
        if (this.AnchorPoint == AnchorPoint.TopRight || this.AnchorPoint == AnchorPoint.MiddleRight || this.AnchorPoint == AnchorPoint.BottomRight)
        {
            offsetX = -_totalWidth;
        }
        else if (this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.MiddleMiddle || this.AnchorPoint == AnchorPoint.BottomMiddle)
        {
            offsetX = _totalWidth / -2.0f;
        }
        Container.transform.localPosition = new Vector3(offsetX, offsetY, 0);
        this.Size = new Vector2(_totalWidth, _maxHeight);
    }
}
