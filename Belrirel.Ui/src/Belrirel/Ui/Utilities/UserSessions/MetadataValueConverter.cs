using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// Deserializes metadata values as simple CLR types instead of JsonElement,
/// preventing crashes in Newtonsoft.Json's property setter which expects
/// object? but receives JsonElement.
/// </summary>
internal sealed class MetadataValueConverter : JsonConverter<object>
{
  /// <summary>
  /// Converts a JSON value to its natural .NET representation, so it can be safely
  /// stored in a dictionary typed as Dictionary&lt;string, object?&gt; and then
  /// handled by Newtonsoft.Json without hitting its JToken.FromObject code path.
  /// </summary>
  public override object? Read(
      ref Utf8JsonReader reader,
      Type typeToConvert,
      JsonSerializerOptions options)
  {
    switch (reader.TokenType)
    {
      case JsonTokenType.String:
        return reader.GetString();

      case JsonTokenType.Number:
        // Integers are tried first so they keep their exact value as long; only fractional or
        // out-of-range numbers fall back to double, e.g. 42 becomes 42L and 1.5 becomes 1.5.
        if (reader.TryGetInt64(out var i))
          return i;
        return reader.GetDouble();

      case JsonTokenType.True:
        return true;

      case JsonTokenType.False:
        return false;

      default:
        // Objects and arrays stay as JsonElement; ParseValue consumes the whole nested value and
        // leaves the reader at its end.
        return JsonElement.ParseValue(ref reader);
    }
  }

  public override void Write(
      Utf8JsonWriter writer,
      object? value,
      JsonSerializerOptions options)
  {
    switch (value)
    {
      case string s:
        writer.WriteStringValue(s);
        break;
      case bool b:
        writer.WriteBooleanValue(b);
        break;
      case long l:
        writer.WriteNumberValue(l);
        break;
      case int i:
        writer.WriteNumberValue(i);
        break;
      case double d:
        writer.WriteNumberValue(d);
        break;
      case decimal dec:
        writer.WriteNumberValue(dec);
        break;
      // Dates are written as strings and read back as strings, not as DateTime.
      case DateTime dt:
        writer.WriteStringValue(dt);
        break;
      case DateTimeOffset dto:
        writer.WriteStringValue(dto);
        break;
      case JsonElement elem:
        elem.WriteTo(writer);
        break;
      case Newtonsoft.Json.Linq.JToken jToken:
        // Validation stays on so malformed Newtonsoft output throws.
        writer.WriteRawValue(jToken.ToString(Newtonsoft.Json.Formatting.None), skipInputValidation: false);
        break;
      default:
        // Any other type is written as its ToString text and reads back as a string.
        writer.WriteStringValue(value?.ToString());
        break;
    }
  }
}
