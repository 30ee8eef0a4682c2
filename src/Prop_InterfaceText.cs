/*
 * Lays out a string as one quad per glyph using bitmap font data from Prop_FontManager. UpdateMesh
 * splits Text on spaces, and MapData asks MapLine for lines until the word list, height or line
 * limit runs out. MapLine consumes words from that shared list, honours newlines, and splits or
 * stops on words wider than the box. UpdateMesh then justifies each line and writes vertices, UVs
 * and triangles. Each public setting has a serialized underscore twin that its property setter
 * also writes.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Propulsion/GUI/Text")]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Prop_InterfaceText : Prop_InterfaceItem {
	public TextAsset font;
	[SerializeField] protected TextAsset _fontAsset;
	
	public string text = string.Empty;
	[SerializeField] protected string _text;
	
	public Prop_HorizontalJustification horizontalJustification;
	[SerializeField] protected Prop_HorizontalJustification _horizontalJustification;
	public Prop_VerticalJustification verticalJustification = Prop_VerticalJustification.Center;
	[SerializeField] protected Prop_VerticalJustification _verticalJustification = Prop_VerticalJustification.Center;
	public bool multiline = true;
	[SerializeField] protected bool _multiline = true;
	public float characterSize = 1.0f;
	[SerializeField] protected float _characterSize = 1.0f;
	public float characterSpacing = 1.0f;
	[SerializeField] protected float _characterSpacing = 1.0f;
	public float lineSpacing = 1.0f;
	[SerializeField] protected float _lineSpacing = 1.0f;
	
	/// <summary>
	/// Cached font data; cleared when FontAsset changes so the next FontData read reloads it.
	/// </summary>
	[SerializeField] protected Prop_FontData _fontData;
	
	public TextAsset FontAsset {
		get {
			return this.font;
		}
		set {
			this._fontAsset = value;
			this.font = value;
			this._fontData = null;
		}
	}
	
	/// <summary>
	/// Only the Text setter rebuilds the mesh; the other setters just store values until UpdateMesh
	/// runs.
	/// </summary>
	public string Text {
		get {
			return this.text;
		}
		set {
			this._text = value;
			this.text = value;
			this.UpdateMesh();
		}
	}
	
	public Prop_HorizontalJustification HorizontalJustification {
		get {
			return this.horizontalJustification;
		}
		set {
			this._horizontalJustification = value;
			this.horizontalJustification = value;
		}
	}
	
	public Prop_VerticalJustification VerticalJustification {
		get {
			return this.verticalJustification;
		}
		set {
			this._verticalJustification = value;
			this.verticalJustification = value;
		}
	}
	
	public bool Multiline {
		get {
			return this.multiline;
		}
		set {
			this._multiline = value;
			this.multiline = value;
		}
	}
	
	public float CharacterSize {
		get {
			return this.characterSize;
		}
		set {
			this._characterSize = value;
			this.characterSize = value;
		}
	}
	
	public float CharacterSpacing {
		get {
			return this.characterSpacing;
		}
		set {
			this._characterSpacing = value;
			this.characterSpacing = value;
		}
	}
	
	public float LineSpacing {
		get {
			return this.lineSpacing;
		}
		set {
			// Spacing below 0.1 is raised to 0.1, keeping line steps positive.
			this._lineSpacing = Mathf.Max(value, 0.1f);
			this.lineSpacing = Mathf.Max(value, 0.1f);
		}
	}
	
	protected Prop_FontData FontData {
		get {
			if(this._fontData != null) {
				return this._fontData;
			}
			this._fontData = Prop_FontManager.Instance.DataForFont(this.FontAsset);
			return this._fontData;
		}
	}
	
	protected override void Start () {
		base.Start ();
		this.UpdateMesh();
	}
	
	/// <summary>
	/// Returns the text after the first '=', e.g. "size=12" gives "12"; a string without '=' throws
	/// IndexOutOfRangeException.
	/// </summary>
	string GetPropertyValue(string pair) {
		string[] data = pair.Split('=');
		return data[1];
	}
	
	/// <summary>
	/// Top anchors start at y 0, middle at Size.y/2 and bottom at Size.y; x shifts left by 0, half
	/// or all of Size.x, so size (200,40) at MiddleMiddle gives (-100, 20).
	/// </summary>
	Vector2 MeshOrigin() {
		Vector2 origin = Vector2.zero;
		
		if(this.AnchorPoint == AnchorPoint.TopLeft || this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.TopRight) {
			origin.y = 0.0f;
		} else if(this.AnchorPoint == AnchorPoint.MiddleLeft || this.AnchorPoint == AnchorPoint.MiddleMiddle || this.AnchorPoint == AnchorPoint.MiddleRight) {
			origin.y = this.Size.y / 2.0f;
		} else {
			origin.y = this.Size.y;
		}
		
		if(this.AnchorPoint == AnchorPoint.TopLeft || this.AnchorPoint == AnchorPoint.MiddleLeft || this.AnchorPoint == AnchorPoint.BottomLeft) {
			origin.x = 0.0f;
		} else if(this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.MiddleMiddle || this.AnchorPoint == AnchorPoint.BottomMiddle) {
			origin.x = -this.Size.x / 2.0f;
		} else {
			origin.x = -this.Size.x;
		}
		
		return origin;
	}
	
	/// <summary>
	/// Counts glyphs across lines and words, which is the number of quads the mesh needs.
	/// </summary>
	int CharacterCount(List<List<List<Prop_AtlasCharacter>>> data) {
		int count = 0;
		for(int x = 0; x < data.Count; x++) {
			List<List<Prop_AtlasCharacter>> line = data[x];
			
			for(int y = 0; y < line.Count; y++) {
				List<Prop_AtlasCharacter> word = line[y];
				for(int z = 0; z < word.Count; z++) {
					count++;
				}
			}
		}
		return count;
	}
	
	/// <summary>
	/// Scaled width of the widest glyph, the least room one glyph per line needs; an empty word
	/// yields a negative result.
	/// </summary>
	float MinWidth(List<Prop_AtlasCharacter> word) {
		float maxWidth = -1.0f;
		for(int i = 0; i < word.Count; i++) {
			Prop_AtlasCharacter ch = word[i];
			if(ch.Width > maxWidth) {
				maxWidth = ch.Width;
			}
		}
		
		return maxWidth * this.CharacterSpacing * this.CharacterSize;
	}
	
	/// <summary>
	/// Adds each glyph's advance plus kerning against the next glyph, both scaled by spacing and
	/// size.
	/// </summary>
	float WordWidth(List<Prop_AtlasCharacter> word) {
		float width = 0.0f;
		for(int i = 0; i < word.Count; i++) {
			Prop_AtlasCharacter ch = word[i];
			Prop_AtlasCharacter nextCh = (i + 1) < word.Count ? word[i + 1] : null;
			width += ch.Advance * this.CharacterSpacing * this.CharacterSize;
			if(nextCh != null) {
				width += this.Kerning(ch.id, nextCh.id) * this.CharacterSpacing * this.CharacterSize;
			}
		}
		return width;
	}
	
	float LineWidth(List<List<Prop_AtlasCharacter>> line) {
		float width = 0.0f;
		for(int i = 0; i < line.Count; i++) {
			width += this.WordWidth(line[i]);
		}
		// Adds one space between each pair of words; a single word or empty line gets none.
		width += (this.FontData.SpaceWidth * Mathf.Max(line.Count - 1, 0)) * this.CharacterSpacing * this.CharacterSize;
		return width;
	}
	
	/// <summary>
	/// Linear search that returns the first matching pair's amount, or 0 when the pair is not
	/// listed.
	/// </summary>
	float Kerning(int firstID, int secondID) {
		float amount = 0.0f;
		for(int i = 0; i < this.FontData.Kernings.Count; i++) {
			Prop_Kerning kerning = this.FontData.Kernings[i];
			if(kerning.First == firstID && kerning.Second == secondID) {
				amount = kerning.Amount;
				break;
			}
		}
		return amount;
	}
	
	/// <summary>
	/// Counts leading glyphs that fit with a hyphen (multiline) or ellipsis appended, then replaces
	/// words[0] with the cut text plus suffix and the remainder. With advances 10, suffix 8 and 30
	/// available, two fit, so "hello" becomes "he-" and "llo".
	/// </summary>
	bool SplitWord(List<Prop_AtlasCharacter> firstWord, List<string> words, float available) {
		float width = 0.0f;
		int index = 0;
		float suffixWidth;
		if(this.Multiline) {
			suffixWidth = (this.FontData.HyphenWidth * this.CharacterSpacing) * this.CharacterSize;
		} else {
			suffixWidth = (this.FontData.ElipsesWidth * this.CharacterSpacing) * this.CharacterSize;
		}
		for(int i = 0; i < firstWord.Count; i++) {
			width += firstWord[index].Advance * this.CharacterSpacing * this.CharacterSize;
			if(width + suffixWidth <= available) {
				index = index + 1;
				continue;
			}
			break;
		}
		
		// Not even one glyph fits, so the word list is left unchanged.
		if(index == 0) {
			return false;
		}
		
		string firstWordText = words[0];
		string first_part = (this.Multiline) ? firstWordText.Substring(0, index) + "-" : firstWordText.Substring(0, index) + "...";
		string second_part = firstWordText.Substring(index);
		words.RemoveAt(0);
		words.Insert(0, second_part);
		words.Insert(0, first_part);
		return true;
	}
	
	/// <summary>
	/// Characters absent from the font are dropped silently, so the result can be shorter than the
	/// string.
	/// </summary>
	List<Prop_AtlasCharacter> MapWord(string word) {
		List<Prop_AtlasCharacter> result = new List<Prop_AtlasCharacter>();
		for(int i = 0; i < word.Length; i++) {
			string character = word[i].ToString();
			if(this.FontData.Characters.ContainsKey(character)) {
				result.Add(this.FontData.Characters[character]);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Builds one line by removing words from the front of the shared list; a word that does not
	/// fit stays there for the next line.
	/// </summary>
	List<List<Prop_AtlasCharacter>> MapLine(List<string> words) {
		float lineWidth;
		// Zero or negative width means no wrapping limit.
		if(Mathf.Approximately(this.Size.x, 0.0f) || this.Size.x < 0.0f) {
			lineWidth = float.MaxValue;
		} else {
			lineWidth = this.Size.x;
		}
		float width = 0.0f;
		List<List<Prop_AtlasCharacter>> result = new List<List<Prop_AtlasCharacter>>();
		int currentCharId = 0;
		int maxCharId = this.Text.Length;
		while(words.Count > 0) {
			bool hasNewline = false;
			var newlineIndex = words[0].IndexOf('\n');
			// The word is split at its first newline and both parts go back in front; a leading
			// newline ends this line at once.
			if(newlineIndex != -1) {
				hasNewline = true;
				string text = words[0];
				words.RemoveAt(0);
				var after = text.Substring(newlineIndex + 1);
				var before = text.Substring(0, newlineIndex);
				if(after.Length > 0) {
					words.Insert(0, after);
				}
				if(before.Length > 0) {
					words.Insert(0, before);
				}
				if(newlineIndex == 0) {
					break;
				}
			}
			List<Prop_AtlasCharacter> chWord = this.MapWord(words[0]);
			float chWordWidth = this.WordWidth(chWord);
			// If even the widest glyph cannot fit, all remaining words are discarded; otherwise
			// the word is cut to fill the space left on this line.
			if(chWordWidth >= lineWidth) {
				float minWidth = this.MinWidth(chWord);
				if(lineWidth < minWidth || Mathf.Approximately(minWidth, lineWidth)) {
					words.Clear();
				}
				else {
					if(this.SplitWord(chWord, words, lineWidth - width)) {
						chWord = this.MapWord(words[0]);
						chWordWidth = this.WordWidth(chWord);
					}
				}
			}
			width += chWordWidth;
			// The word is placed and removed only if it fits; an empty mapped word is removed
			// without being added.
			if(width <= lineWidth) {
				if(chWord.Count > 0) {
					result.Add(chWord);
				}
				words.RemoveAt(0);
			}
			width += (this.FontData.SpaceWidth * this.CharacterSpacing) * this.CharacterSize;
			// Text before a newline ends the line even when more would fit.
			if(hasNewline) {
				break;
			}
			if(width >= lineWidth || currentCharId >= maxCharId) {
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Zero height means no height limit. Otherwise maxLines is the whole number of line steps that
	/// fit, e.g. 100 / (20 * 1.2) gives 4; single-line mode allows 1.
	/// </summary>
	List<List<List<Prop_AtlasCharacter>>> MapData(List<string> words) {
		List<List<List<Prop_AtlasCharacter>>> result = new List<List<List<Prop_AtlasCharacter>>>();
		int curLine = 0;
		float lineHeight;
		if(Mathf.Approximately(this.Size.y, 0.0f)) {
			lineHeight = int.MaxValue;
		} else {
			lineHeight = this.Size.y;
		}
		int maxLines = ((this.Multiline == true) ? ((int)(lineHeight / (this.FontData.LineHeight * this.LineSpacing))) : 1);
		int currentCharId = 0;
		int maxCharId = this.Text.Length;
		while(words.Count > 0 && curLine < maxLines) {
			List<List<Prop_AtlasCharacter>> line = this.MapLine(words);
			result.Add(line);
			curLine++;
			currentCharId++;
			// The line count is also capped at the character count of Text.
			if(currentCharId >= maxCharId) {
				break;
			}
		}
		return result;
	}
	
	public virtual void UpdateMesh() {
		// Without font data the existing mesh is left untouched.
		if(this.FontData == null) {
			return;
		}
		
		Vector2 origin = this.MeshOrigin();
		Vector2 lPos = new Vector2(origin.x, origin.y);
		int rectIndex = 0;
		// MapData consumes this list; the resulting glyph lists are emptied again while quads are
		// emitted.
		List<string> words = new List<string>(Text.Split(' '));
		List<List<List<Prop_AtlasCharacter>>> charData = MapData(words);
		int numRects = CharacterCount(charData);
		// Each glyph gets 4 vertices and 6 triangle indices.
		Vector3[] verts = new Vector3[4 * numRects];
		Vector3[] normals = new Vector3[4 * numRects];
		Vector2[] uvs = new Vector2[4 * numRects];
		int[] tris = new int[6 * numRects];
		if(this.VerticalJustification == Prop_VerticalJustification.Center) {
			// Centres the text block; a 100-high box with two 20-high lines moves the start down
			// (100-40)/2 = 30.
			lPos.y -= (this.Size.y - (charData.Count * this.FontData.LineHeight * this.LineSpacing)) / 2.0f;
		} else if(this.VerticalJustification == Prop_VerticalJustification.Bottom) {
			lPos.y -= this.Size.y - (charData.Count * this.FontData.LineHeight * this.LineSpacing);
		}
		for(int y = 0; y < charData.Count; y++) {
			List <List<Prop_AtlasCharacter>> line = charData[y];
			float lineWidth = this.LineWidth(line);
			// Centre and right alignment use leftover width; left alignment instead subtracts the
			// first glyph's x offset.
			if(this.HorizontalJustification == Prop_HorizontalJustification.Center) {
				lPos.x += (this.Size.x - lineWidth) / 2.0f;;
			} else if(this.HorizontalJustification == Prop_HorizontalJustification.Right) {
				lPos.x += this.Size.x - lineWidth;
			} else {
				if(line.Count > 0 && line[0].Count > 0) {
					lPos.x -= line[0][0].Offset.x;
				}
			}
			for(int x = 0; x < line.Count; x++) {
				List <Prop_AtlasCharacter> word = line[x];
				while(word.Count > 0) {
					Prop_AtlasCharacter curChar = word[0];
					word.RemoveAt(0);
					
					float tLeft = lPos.x + (curChar.Offset.x * this.CharacterSpacing) * this.CharacterSize;
					float tRight = tLeft + (curChar.Width * this.CharacterSize);
					float tTop = lPos.y - (curChar.Offset.y * this.CharacterSize);
					float tBottom = tTop - (curChar.Height * this.CharacterSize);
					
					// Vertex order is top-left, top-right, bottom-left, bottom-right, and the
					// triangle indices below assume it.
					verts[rectIndex * 4] = new Vector3(tLeft, tTop, 0.0f);
					verts[rectIndex * 4 + 1] = new Vector3(tRight, tTop, 0.0f);
					verts[rectIndex * 4 + 2] = new Vector3(tLeft, tBottom, 0.0f);
					verts[rectIndex * 4 + 3] = new Vector3(tRight, tBottom, 0.0f);
					
					uvs[rectIndex * 4] = new Vector2(curChar.LeftUV, curChar.BottomUV);
					uvs[rectIndex * 4 + 1] = new Vector2(curChar.RightUV, curChar.BottomUV);
					uvs[rectIndex * 4 + 2] = new Vector2(curChar.LeftUV, curChar.TopUV);
					uvs[rectIndex * 4 + 3] = new Vector2(curChar.RightUV, curChar.TopUV);
					
					// Two triangles per quad: (0,1,2) and (2,1,3) relative to the quad's first
					// vertex.
					tris[rectIndex * 6] = rectIndex * 4;
					tris[rectIndex * 6 + 1] = rectIndex * 4 + 1;
					tris[rectIndex * 6 + 2] = rectIndex * 4 + 2;
					tris[rectIndex * 6 + 3] = rectIndex * 4 + 2;
					tris[rectIndex * 6 + 4] = rectIndex * 4 + 1;
					tris[rectIndex * 6 + 5] = rectIndex * 4 + 3;
					
					rectIndex++;
					lPos.x += ((curChar.Advance * this.CharacterSpacing) * this.CharacterSize);
					if(word.Count > 0) {
						lPos.x += this.Kerning(curChar.id, word[0].id) * this.CharacterSpacing * this.CharacterSize;
					}
				}
				lPos.x += ((this.FontData.SpaceWidth * this.CharacterSpacing) * this.CharacterSize);
			}
			// Each line restarts at the origin x and steps down by the scaled line height.
			lPos.x = origin.x;
			lPos.y -= this.FontData.LineHeight * this.LineSpacing;
		}
		
		for(int x = 0; x < normals.Length; x++) {
			normals[x] = Vector3.forward;
		}
		
		// MeshFilter.mesh gives this renderer its own mesh instance, which is cleared and
		// refilled.
		Mesh mesh = base.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = verts;
		mesh.triangles = tris;
		mesh.uv = uvs;
		mesh.normals = normals;
		
		base.GetComponent<MeshFilter>().mesh = mesh;
	}
}
