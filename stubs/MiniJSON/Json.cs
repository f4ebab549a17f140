// Stand-in for MiniJSON (the library can't be had here): decoding handed on to System.Text.Json, giving what MiniJSON gives (List<object>, Dictionary<string, object>, long, double, string, bool, null).
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
  public static class Json
  {
    // The value the text holds, or null where the text isn't JSON.
    public static object Deserialize(string json)
    {
      if (json == null)
      {
        return null;
      }
      try
      {
        using (JsonDocument document = JsonDocument.Parse(json))
        {
          return Convert(document.RootElement);
        }
      }
      catch (JsonException)
      {
        return null;
      }
    }

    private static object Convert(JsonElement element)
    {
      switch (element.ValueKind)
      {
        case JsonValueKind.Object:
          Dictionary<string, object> table = new Dictionary<string, object>();
          foreach (JsonProperty property in element.EnumerateObject())
          {
            table[property.Name] = Convert(property.Value);
          }
          return table;
        case JsonValueKind.Array:
          List<object> list = new List<object>();
          foreach (JsonElement item in element.EnumerateArray())
          {
            list.Add(Convert(item));
          }
          return list;
        case JsonValueKind.String:
          return element.GetString();
        case JsonValueKind.Number:
          long integer;
          if (element.TryGetInt64(out integer))
          {
            return integer;
          }
          return element.GetDouble();
        case JsonValueKind.True:
          return true;
        case JsonValueKind.False:
          return false;
        default:
          return null;
      }
    }
  }
}
