/*
 * Extension methods that encode a Hashtable or a string dictionary to JSON through MiniJSON, and
 * decode JSON back to an ArrayList or a Hashtable. Decoding yields null when the top-level value
 * is the other type.
 */
using System.Collections.Generic;
using System.Collections;

public static class MiniJsonExtensions
{
    public static string toJson(this Hashtable obj)
    {
        return MiniJSON.jsonEncode(obj);
    }

    public static string toJson(this Dictionary<string, string> obj)
    {
        return MiniJSON.jsonEncode(obj);
    }

    public static ArrayList arrayListFromJson(this string json)
    {
        return MiniJSON.jsonDecode(json) as ArrayList;
    }

    public static Hashtable hashtableFromJson(this string json)
    {
        return MiniJSON.jsonDecode(json) as Hashtable;
    }
}
