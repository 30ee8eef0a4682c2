/*
 * Kerning pair for a bitmap font, parsed from a space-separated line of key=value tokens. Tokens
 * with an unknown key are ignored, and keys that are absent leave their value at 0.
 */
using System;
using UnityEngine;

public class Prop_Kerning
{
	//-----------------------------------
	// PUBLIC CONSTANTS
	//-----------------------------------
	
	//-----------------------------------
	// PUBLIC MEMBERS
	//-----------------------------------
	
    public int first;
    public int second;
    public int amount;
	
	//-----------------------------------
	// PUBLIC ACCESSORS
	//-----------------------------------
	
	public int First
    {
        get{ return first; }
        set{ _first = value; first = value; }
    }
	
    public int Second
    {
        get{ return second; }
        set{ _second = value; second = value; }
    }

    public int Amount
    {
        get{ return amount; }
        set{ _amount = value; amount = value; }
    }
	
	//-----------------------------------
	// PUBLIC METHODS
	//-----------------------------------
	
	public Prop_Kerning()
	{
		
	}
	
	public Prop_Kerning( string data )
	{
		char[] separators = {' '};
		string[] split = data.Split(separators);
		// For example, "kerning first=65 second=86 amount=-2" sets First to 65, Second to 86 and
		// Amount to -2; the leading word has no known prefix and is skipped. Convert.ToInt32
		// throws on a value that is not an integer.
		foreach(string s in split)
		{
			if (s.StartsWith("first="))
				First = Convert.ToInt32(GetPropertyValue(s));
			else if (s.StartsWith("second="))
				Second = Convert.ToInt32(GetPropertyValue(s));
			else if (s.StartsWith("amount="))
				Amount = Convert.ToInt32(GetPropertyValue(s));
		}
	}
	
	/// <summary>
	/// Returns the text between the first and second '=' of a token.
	/// </summary>
	private string GetPropertyValue(string pair)
    {
        char[] separators = {'='};
        string[] split = pair.Split(separators);
        return split[1];
    }
	
	public override string ToString ()
	{
		return string.Format ("[Prop_Kerning] first={0}, second={1}, amount={2}", 
			First, Second, Amount);
	}
	
	
	//-----------------------------------
	// PROTECTED MEMBERS
	//-----------------------------------
	
    [SerializeField] protected int _first;
    [SerializeField] protected int _second;
    [SerializeField] protected int _amount;
}
