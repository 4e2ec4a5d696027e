using System.IO;
using System.Text.Json;
using System.Linq;

namespace Solnolio.Core.Localization;

/// <summary>
/// A thought carried as a key and the arguments it needs rather than as prose, so the same
/// thought can be spoken in the reader's language or written in English. Nested phrases are
/// phrases.
/// </summary>
public sealed class Phrase : IEquatable<Phrase>
{
    private readonly object?[] _args;

    public Phrase(string key, params object?[] args)
    {
        Key = key;
        _args = args;
    }

    public string Key { get; }
    public IReadOnlyList<object?> Args => _args;

    /// <summary>An already-spoken sentence, on the same footing as any other phrase.</summary>
    public static Phrase Literal(string text) => new("", text);

    public static implicit operator Phrase(string text) => Literal(text);

    /// <summary>The reader's language, for speaking aloud.</summary>
    public override string ToString() => Write(english: false);

    /// <summary>English, whatever the reader's language is.</summary>
    public string English => Write(english: true);

    private string Write(bool english)
    {
        // An empty key marks a literal: its first argument is the text, and it is never looked up
        // in the catalog.
        if (Key.Length == 0) return _args.Length > 0 ? _args[0]?.ToString() ?? "" : "";
        var resolved = TextCatalog.Lookup(Key);
        // An unknown key speaks its arguments joined by spaces, with nested phrases in the same
        // language, so a message survives a missing catalog entry.
        if (resolved is null) return string.Join(" ", _args.Select(a => a is Phrase p
            ? (english ? p.English : p.ToString())
            : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)));
        var (area, id) = resolved.Value;
        return english ? area.FormatEnglish(id, _args) : area.Format(id, _args);
    }

    /// <summary>
    /// A phrase carries language-neutral structure between the moment it is composed and the moment it is spoken, so a
    /// message can be spoken in a language chosen then, not the one that wrote it.
    /// </summary>
    public string ToJson()
    {
        using var stream = new MemoryStream();
        using (var writer = new Utf8JsonWriter(stream))
        {
            WriteJson(writer);
        }
        return System.Text.Encoding.UTF8.GetString(stream.ToArray());
    }

    /// <summary>
    /// Empty, malformed or wrongly shaped JSON all give the fallback as a literal, and never an
    /// exception.
    /// </summary>
    public static Phrase FromJson(string json, string fallback)
    {
        if (string.IsNullOrEmpty(json)) return Literal(fallback);
        try
        {
            using var document = JsonDocument.Parse(json);
            return ReadJson(document.RootElement) ?? Literal(fallback);
        }
        catch (JsonException) { return Literal(fallback); }
    }

    private void WriteJson(Utf8JsonWriter writer)
    {
        writer.WriteStartObject();
        writer.WriteString("k", Key);
        writer.WriteStartArray("a");
        foreach (var arg in _args)
        {
            // Only null, phrases, int, long, finite double and decimal keep their type; anything else is
            // saved as invariant text and reads back as a string.
            if (arg is null) writer.WriteNullValue();
            else if (arg is Phrase phrase) phrase.WriteJson(writer);
            else if (arg is int i) writer.WriteNumberValue(i);
            else if (arg is long l) writer.WriteNumberValue(l);
            else if (arg is double d && double.IsFinite(d)) writer.WriteNumberValue(d);
            else if (arg is decimal m) writer.WriteNumberValue(m);
            else writer.WriteStringValue(Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture));
        }
        writer.WriteEndArray();
        writer.WriteEndObject();
    }

    private static Phrase? ReadJson(JsonElement element)
    {
        if (element.ValueKind != JsonValueKind.Object) return null;
        if (!element.TryGetProperty("k", out var key) || key.ValueKind != JsonValueKind.String) return null;
        var args = new List<object?>();
        if (element.TryGetProperty("a", out var list) && list.ValueKind == JsonValueKind.Array)
            foreach (var child in list.EnumerateArray())
                args.Add(child.ValueKind switch
                {
                    JsonValueKind.String => child.GetString(),
                    JsonValueKind.Number => child.TryGetInt64(out var n) ? n : child.GetDouble(),
                    JsonValueKind.Object => ReadJson(child),
                    _ => null,
                });
        return new Phrase(key.GetString()!, args.ToArray());
    }

    /// <summary>
    /// Equality and hashing go through the JSON form, so two phrases are equal exactly when they
    /// serialize alike, and the cost of a hash is a full serialization.
    /// </summary>
    public bool Equals(Phrase? other) => other is not null && ToJson() == other.ToJson();
    public override bool Equals(object? obj) => obj is Phrase p && Equals(p);
    public override int GetHashCode() => ToJson().GetHashCode(StringComparison.Ordinal);
}
