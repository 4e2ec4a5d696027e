/// Serialisation of a row snapshot.
///
/// The database's own <c>json_object()</c> is not used: in the generic-logging scheme the
/// row being serialised is bound as a parameter, which that function does not accept — it
/// only reads live rows. And SQLite has no byte-array type: blobs do not survive a round
/// trip, and readers have to be taught that <c>[1,2,3]</c> means bytes.
///
/// Here a byte array is written as an object, <c>{"$b":"…base64…"}</c>. An object that is
/// valid JSON and could not occur any other way, so bytes survive and ordinary JSON (and
/// GEDCOM values inside it) is left alone.
namespace Solnolio.Data.Changes;

using System;
using System.Buffers;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

/// <summary>
/// Serialisation of one row's primitive values to JSON for the change autolog.
///
/// <para>SQLite has no byte-array type and <c>json_object()</c> does not accept a row bound as a
/// parameter, so byte arrays travel as <c>{"$b":"…base64…"}</c>. <see cref="Deserialize"/> reverses
/// that exactly.</para>
/// </summary>
public static class RowJson
{
    /// <summary>Encodes one row as a compact JSON object. <c>null</c> column values become JSON null.</summary>
    public static string Serialize(IReadOnlyDictionary<string, object?> row)
    {
        // The writer must be flushed before WrittenSpan is read. Disposing it at the end of the
        // using block does that, so the return stays outside the block.
        ArrayBufferWriter<byte> buffer = new();
        using (Utf8JsonWriter writer = new(buffer))
        {
            writer.WriteStartObject();
            // Property order follows the dictionary's enumeration order, and that order carries no
            // meaning for Deserialize.
            foreach ((string name, object? value) in row)
            {
                writer.WritePropertyName(name);
                switch (value)
                {
                    case null:
                        writer.WriteNullValue();
                        break;
                    // Only the types DbValue.Normalize produces are accepted here. A bool or Guid
                    // that skipped normalisation throws instead of being written in some other
                    // shape.
                    case long number:
                        writer.WriteNumberValue(number);
                        break;
                    case double number:
                        writer.WriteNumberValue(number);
                        break;
                    case string text:
                        writer.WriteStringValue(text);
                        break;
                    // Bytes are written as a one-property object so that Deserialize can tell them
                    // from a string. For example, {1,2,3} becomes {"$b":"AQID"}.
                    case byte[] bytes:
                        writer.WriteStartObject();
                        writer.WriteBase64String("$b", bytes);
                        writer.WriteEndObject();
                        break;
                    default:
                        // The row has already been partly written, but the buffer is discarded
                        // with the exception, so a half-built JSON string is never returned.
                        throw new ArgumentException($"Column '{name}' has an unsupported value type {value.GetType().Name}.", nameof(row));
                }
            }
            writer.WriteEndObject();
        }
        return Encoding.UTF8.GetString(buffer.WrittenSpan);
    }

    /// <summary>Decodes a JSON object written by <see cref="Serialize"/>. Rejects anything else.</summary>
    public static Dictionary<string, object?> Deserialize(string json)
    {
        using JsonDocument document = JsonDocument.Parse(json);
        // Lookups use ordinal comparison so that column names match TableInfo's ordinal set
        // exactly.
        Dictionary<string, object?> row = new(StringComparer.Ordinal);
        foreach (JsonProperty property in document.RootElement.EnumerateObject())
        {
            JsonElement element = property.Value;
            // Arrays, booleans and objects without "$b" throw. Only shapes that Serialize emits
            // are accepted.
            object? value = element.ValueKind switch
            {
                JsonValueKind.Null => null,
                JsonValueKind.String => element.GetString(),
                JsonValueKind.Number => element.TryGetInt64(out long number) ? number : element.GetDouble(),
                JsonValueKind.Object when element.TryGetProperty("$b", out JsonElement blob) => blob.GetBytesFromBase64(),
                _ => throw new FormatException($"Column '{property.Name}' has an unsupported JSON value."),
            };
            // A repeated property name overwrites the earlier one instead of throwing.
            row[property.Name] = value;
        }
        return row;
    }
}
