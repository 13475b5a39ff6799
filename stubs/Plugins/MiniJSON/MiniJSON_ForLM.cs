// Stand-in of the level maker's copy of MiniJSON (class MiniJSON_ForLM): the same Hashtable/ArrayList
// JSON as MiniJSON, handed on to Newtonsoft.Json.
/// <summary>
/// JSON text to and from Hashtable, ArrayList, double, string, bool and null, as MiniJSON.
/// </summary>
public static class MiniJSON_ForLM
{
    /// <summary>
    /// Parses JSON text; invalid text (or null) gives null.
    /// </summary>
    public static object JsonDecode(string json)
    {
        return MiniJSON.JsonDecode(json);
    }

    /// <summary>
    /// Writes Hashtable/IDictionary, ArrayList/IList, strings, numbers, bools and null as JSON;
    /// gives null when the value holds anything else.
    /// </summary>
    public static string JsonEncode(object json)
    {
        return MiniJSON.JsonEncode(json);
    }
}
