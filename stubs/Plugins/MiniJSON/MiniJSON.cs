// Stand-in of the MiniJSON plug-in (class MiniJSON): Hashtable/ArrayList JSON, handed on to
// Newtonsoft.Json.
using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// JSON text to and from Hashtable (objects), ArrayList (arrays), double (numbers), string, bool
/// and null.
/// </summary>
public static class MiniJSON
{
    /// <summary>
    /// Parses JSON text; invalid text (or null) gives null.
    /// </summary>
    public static object JsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                JToken token = JToken.ReadFrom(reader);
                while (reader.Read())
                {
                    if (reader.TokenType != JsonToken.Comment)
                    {
                        return null;
                    }
                }
                return FromToken(token);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Writes Hashtable/IDictionary, ArrayList/IList, strings, numbers, bools and null as JSON;
    /// gives null when the value holds anything else.
    /// </summary>
    public static string JsonEncode(object json)
    {
        JToken token;
        if (!TryToToken(json, out token))
        {
            return null;
        }
        return token.ToString(Formatting.None);
    }

    static object FromToken(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                var table = new Hashtable();
                foreach (var p in (JObject)token)
                {
                    table[p.Key] = FromToken(p.Value);
                }
                return table;
            case JTokenType.Array:
                var list = new ArrayList();
                foreach (var item in (JArray)token)
                {
                    list.Add(FromToken(item));
                }
                return list;
            case JTokenType.Integer:
            case JTokenType.Float:
                return (double)token;
            case JTokenType.Boolean:
                return (bool)((JValue)token).Value;
            case JTokenType.Null:
            case JTokenType.Undefined:
                return null;
            default:
                return token.ToString();
        }
    }

    static bool TryToToken(object value, out JToken token)
    {
        token = null;
        if (value == null)
        {
            token = JValue.CreateNull();
            return true;
        }
        if (value is string s)
        {
            token = new JValue(s);
            return true;
        }
        if (value is bool b)
        {
            token = new JValue(b);
            return true;
        }
        if (value is IDictionary dict)
        {
            var obj = new JObject();
            foreach (DictionaryEntry e in dict)
            {
                JToken v;
                if (!TryToToken(e.Value, out v))
                {
                    return false;
                }
                obj[e.Key.ToString()] = v;
            }
            token = obj;
            return true;
        }
        if (value is IList list)
        {
            var arr = new JArray();
            foreach (var item in list)
            {
                JToken v;
                if (!TryToToken(item, out v))
                {
                    return false;
                }
                arr.Add(v);
            }
            token = arr;
            return true;
        }
        if (value.GetType().IsEnum)
        {
            return false;
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
                token = new JValue(Convert.ToInt64(value));
                return true;
            case TypeCode.UInt64:
                token = new JValue((ulong)value);
                return true;
            case TypeCode.Single:
                token = new JValue((float)value);
                return true;
            case TypeCode.Double:
                token = new JValue((double)value);
                return true;
            case TypeCode.Decimal:
                token = new JValue((decimal)value);
                return true;
        }
        return false;
    }
}
