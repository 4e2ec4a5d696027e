using System.Globalization;
using System.Text;
using Solnolio.Core.Dates;
using Solnolio.Core.Names;

namespace Solnolio.Core.OnlineSearches;

public sealed record OnlineSearchSent(string Label, string Value);

/// <summary>
/// The interpreter for an online search's templates: reading and writing an address, finding its
/// tokens, filling them from a person's facts and percent-encoding the values in the site's
/// charset. The same placeholder syntax serves every caller instead of being duplicated in each UI.
/// </summary>
public static class OnlineSearchTemplate
{
    // — Addressing —

    /// <summary>Read a template's address: the start through `?`, the named parameters between `&` and `=`, and whatever follows `#`.</summary>
    public static OnlineSearchAddress Read(string address)
    {
        var start = address.Trim();
        string? fragment = null;
        var hash = start.IndexOf('#', StringComparison.Ordinal);
        // Cut the fragment off first so a `?` or `&` inside it is never read as part of the query.
        if (hash >= 0) { fragment = start[(hash + 1)..]; start = start[..hash]; }

        var question = start.IndexOf('?', StringComparison.Ordinal);
        if (question < 0)
            return new OnlineSearchAddress(start, [], fragment);

        // Empty pairs from `&&` or a trailing `&` are dropped. A name with no `=` keeps a null
        // value, so Write gives it back without `=`.
        var parameters = start[(question + 1)..].Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.IndexOf('=', StringComparison.Ordinal) is var eq and >= 0
                ? new OnlineSearchParameter(p[..eq], p[(eq + 1)..])
                : new OnlineSearchParameter(p, null))
            .ToList();
        return new OnlineSearchAddress(start[..question], parameters, fragment);
    }

    /// <summary>Putting an address back together as the browser will open it.</summary>
    public static string Write(OnlineSearchAddress address)
    {
        var result = new StringBuilder(address.Start);
        if (address.Parameters.Count > 0)
        {
            // Write is the inverse of Read: a null value writes the bare name and an empty value
            // writes "name=".
            result.Append('?').AppendJoin('&',
                address.Parameters.Select(p => p.Value is null ? p.Name : p.Name + "=" + p.Value));
        }
        if (address.Fragment is not null)
            result.Append('#').Append(address.Fragment);
        return result.ToString();
    }

    /// <summary>
    /// A template is a web address when, with each token stood in for by a letter, it reads as an
    /// absolute http or https address with a host — so a token inside the host name still counts.
    /// </summary>
    public static bool IsWebAddress(string template) =>
        !string.IsNullOrWhiteSpace(template)
        && Uri.TryCreate(Fill(template.Trim(), _ => "x"), UriKind.Absolute, out var uri)
        && uri.Scheme is "http" or "https"
        && uri.Host.Length > 0;

    // — Editing — blanks, values, tokens

    /// <summary>
    /// Each token of the address, the name of the parameter it stands in, and the value the facts
    /// give it — null where nothing can fill it, which is exactly the list a live validation shows.
    /// </summary>
    public static IReadOnlyList<OnlineSearchBlank> Blanks(string template, OnlineSearchFacts facts, int yearMargin, string encoding)
    {
        var blanks = new List<OnlineSearchBlank>();
        // The callback returns "" so the rebuilt address is thrown away; only the collected blanks
        // matter.
        Walk(template, encoding, (token, parameter) => { blanks.Add(new OnlineSearchBlank(token, parameter, ValueOf(token, facts, yearMargin))); return ""; });
        return blanks;
    }

    /// <summary>The address with each token's value in order, percent-encoded in the given charset; a missing value leaves its token empty.</summary>
    public static string Fill(string template, IReadOnlyList<string?> values, string encoding)
    {
        var bytes = OnlineSearchEncodings.Of(encoding);
        var at = 0;
        // Values are used by position in walk order: start, then parameter values, then fragment.
        // This is the order Blanks reports them, so a list built from Blanks lines up.
        return Walk(template, encoding, (_, _) =>
            at < values.Count && values[at++] is { } value ? Encode(value, bytes) : "");
    }

    /// <summary>
    /// The address with each token replaced by what the callback returns. Tokens in a parameter's
    /// value are handed that parameter's decoded name; tokens in the start and the `#` fragment are handed none.
    /// </summary>
    private static string Walk(string template, string encoding, Func<OnlineSearchToken, string?, string> value)
    {
        var read = Read(template);
        // Tokens in the start and fragment get a null parameter name. Only query values learn
        // which parameter holds them, and that name is decoded in the page's charset.
        var start = Fill(read.Start, t => value(t, null));
        var parameters = read.Parameters.Select(p => p with
        {
            Value = p.Value is { } v ? Fill(v, tk => value(tk, Decode(p.Name, encoding))) : null,
        }).ToList();
        var fragment = read.Fragment is { } f ? Fill(f, t => value(t, null)) : null;
        return Write(new OnlineSearchAddress(start, parameters, fragment));
    }

    /// <summary>The value a token fills, straight from the facts — or null for "the data does not answer this", which is exactly what a live validation shows. The one reading of a token's key and
    /// modifiers, so a consumer never parses them again.</summary>
    public static string? ValueOf(OnlineSearchToken token, OnlineSearchFacts facts, int yearMargin)
    {
        // the margin token is the year margin itself, so a validation shows the number rather than calling it unknown
        if (token.Key == "margin") return yearMargin.ToString(CultureInfo.InvariantCulture);

        // These roots are compared with the part before the first dot; a key with no dot reads the
        // person's own name.
        const string father = "father", mother = "mother", partner = "partner", birth = "birth", death = "death", marriage = "marriage";
        var dot = token.Key.IndexOf('.');
        (string? root, string field) = dot < 0 ? (null, token.Key) : (token.Key[..dot], token.Key[(dot + 1)..]);

        string? result;
        switch (root)
        {
            case null:     result = NameValue(facts.Name, field); break;             // bare name token — the record's own name
            case father:   result = facts.Father is { } fatherName ? NameValue(fatherName, field) : null; break;
            case mother:   result = facts.Mother is { } motherName ? NameValue(motherName, field) : null; break;
            case partner:  result = facts.Partner is { } partnerName ? NameValue(partnerName, field) : null; break;
            case birth:    result = EventValue(facts.Birth, field, token, yearMargin); break;
            case death:    result = EventValue(facts.Death, field, token, yearMargin); break;
            case marriage: result = EventValue(facts.Marriage, field, token, yearMargin); break;
            default:       result = null; break;
        }
        // Whitespace-only results count as unanswered, so a validation lists them as missing
        // instead of sending a blank.
        if (string.IsNullOrWhiteSpace(result)) return null;

        // The `first` and `wild` modifiers apply only to text fields, and only after a value
        // exists, so a missing value never turns into a bare "*".
        if (token.Field is { Kind: OnlineSearchFieldKind.Text })
        {
            if (token.Has("first")) result = FirstWord(result);
            if (token.Has("wild")) result += "*";    // a wildcard after the value
        }
        return result;
    }

    public static IReadOnlyList<OnlineSearchToken> Tokens(string text) => [.. Find(text).Select(f => f.Token)];

    /// <summary>The whole of a row, when a row is a single token — "{father.name}", "{birth.date}". A row with no token, with several,
    /// or with anything around its one token returns null.</summary>
    public static OnlineSearchToken? SingleToken(string text) =>
        Find(text) is { Count: 1 } found && found[0].Start == 0 && found[0].Length == text.Length ? found[0].Token : null;

    // — Encoding —

    /// <summary>A value, encoded for a query string: letters, digits and `* - . _ ~` stand for themselves — the wildcard star included — and every other byte becomes `%XX`.</summary>
    public static string Encode(string text, string encoding) => Encode(text, OnlineSearchEncodings.Of(encoding));

    /// <summary>The reverse: `%XX` in the page's own charset, and the space form `+`. Anything else stands for itself.</summary>
    public static string Decode(string text, string encoding)
    {
        var charset = OnlineSearchEncodings.Of(encoding);
        var bytes = new List<byte>(text.Length);
        for (var i = 0; i < text.Length; i++)
        {
            var ch = text[i];
            // A `%` needs two hex digits after it to decode; otherwise it is kept as a literal
            // character.
            if (ch == '%' && i + 2 < text.Length && byte.TryParse(text.AsSpan(i + 1, 2), System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var b))
            { bytes.Add(b); i += 2; }
            else if (ch == '+') bytes.Add(32);
            else bytes.AddRange(charset.GetBytes(ch.ToString()));
        }
        // All bytes are gathered first and decoded once, so a multi-byte character split across
        // several `%XX` escapes comes back whole.
        return charset.GetString(bytes.ToArray());
    }

    private static string Encode(string text, Encoding encoding)
    {
        var result = new StringBuilder(text.Length);
        // Bytes are produced in the site's charset before escaping, so a non-ASCII letter becomes
        // one escape per byte: "é" in UTF-8 gives %C3%A9.
        foreach (var b in encoding.GetBytes(text))
            if (b is (>= (byte)'A' and <= (byte)'Z') or (>= (byte)'a' and <= (byte)'z') or (>= (byte)'0' and <= (byte)'9')
                or (byte)'*' or (byte)'-' or (byte)'.' or (byte)'_' or (byte)'~')
                result.Append((char)b);
            else
                result.Append('%').Append(b.ToString("X2", CultureInfo.InvariantCulture));
        return result.ToString();
    }

    // — Finding —

    private readonly record struct Found(OnlineSearchToken Token, int Start, int Length);

    /// <summary>Each token in the text replaced by its value. Only `{` + a name of lower-case letters, digits or `.` counts as a token, so a brace that is not one of ours is left alone.</summary>
    private static string Fill(string text, Func<OnlineSearchToken, string?> value)
    {
        var found = Find(text);
        if (found.Count == 0) return text;

        var result = new StringBuilder(text.Length);
        var at = 0;
        foreach (var token in found)
        {
            result.Append(text, at, token.Start - at).Append(value(token.Token));
            at = token.Start + token.Length;
        }
        return result.Append(text, at, text.Length - at).ToString();
    }

    private static List<Found> Find(string text)
    {
        var result = new List<Found>();
        // After a match the scan resumes past the closing brace; after a rejected brace it resumes
        // one character on, so "{{name}" still finds "{name}".
        for (var start = text.IndexOf('{'); start >= 0; start = text.IndexOf('{', start))
        {
            var close = text.IndexOf('}', start + 1);
            // A `{` with no `}` after it ends the scan, and any earlier tokens are kept.
            if (close < 0) break;
            var body = text[(start + 1)..close];
            var colon = body.IndexOf(':');
            var name = colon < 0 ? body : body[..colon];
            // Modifiers are split on commas and trimmed, with empty entries dropped:
            // "{birth.place: part1, }" has the single modifier "part1".
            var parameters = colon < 0 ? Array.Empty<string>() : body[(colon + 1)..].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            // Only lower-case letters, digits and dots make a name. Upper-case, spaces or
            // JSON-like braces are left as text, and the modifiers after `:` are not checked.
            if (name.Length > 0 && name.All(c => c is >= 'a' and <= 'z' or >= '0' and <= '9' or '.'))
            {
                result.Add(new Found(new OnlineSearchToken(name, parameters), start, close - start + 1));
                start = close + 1;
            }
            else
                start++;
        }
        return result;
    }

    // — Values — the part after the dot, from the facts the caller has

    private static string? NameValue(NameParts name, string part) => part switch
    {
        "given"   => Clean(name.Given),
        "given1"  => Clean(name.Given) is { } g ? FirstWord(g) : null,
        "surname" => Join(name.SurnamePrefix, name.Surname),
        "name"    => Join(name.Given, name.SurnamePrefix, name.Surname),
        _ => null,
    };

    /// <summary>
    /// One of an event's fields: its place, its year, the ends of its year range widened by the margin on each side, or its full date when it is
    /// known exactly to the day. An "about" date, and a date with no range at either end, give their own year at both ends.
    /// </summary>
    private static string? EventValue(OnlineSearchEvent? e, string part, OnlineSearchToken token, int margin)
    {
        if (e is null) return null;
        if (part == "place") return PlaceValue(e.Place, token);

        var parsed = DateColumns.FromGedcom(e.DateValue);
        if (parsed.Sort is not { } sort) return null;

        // an "about" date has no range of its own, so it searches around its own year
        var approximate = parsed.Kind == "approximate";
        // Sort keys are yyyymmdd integers, so dividing by 10000 gives the year: 17601231 gives
        // 1760.
        var low = approximate ? sort / 10000 : parsed.Min / 10000;
        var high = approximate ? sort / 10000 : parsed.Max / 10000;
        // With no bound at either end, both ends fall back to the sort year, so "from" and "to"
        // still answer.
        if (low is null && high is null)
            low = high = sort / 10000;

        return part switch
        {
            "year"   => Year(sort / 10000),
            "from"   => low is { } f ? Year(Math.Max(1, f - margin)) : null,
            "to"     => high is { } to ? Year(to + margin) : null,
            "date"   => parsed.Kind == "exact" && parsed.Precision == "day" ? FullDate(sort, token) : null,
            _ => null,
        };
    }

    private static string Year(int year) => year.ToString(CultureInfo.InvariantCulture);

    /// <summary>
    /// A full date in digits, in the order the token asks for: `dmy` as 31.12.1760, `mdy` as 12/31/1760, otherwise 1760-12-31.
    /// </summary>
    private static string FullDate(int key, OnlineSearchToken token)
    {
        // The key packs the date as yyyymmdd: 17601231 gives day 31, month 12, year 1760.
        var (day, month, year) = (key % 100, key / 100 % 100, key / 10000);
        if (token.Has("dmy")) return $"{day:00}.{month:00}.{year:0000}";
        if (token.Has("mdy")) return $"{month:00}/{day:00}/{year:0000}";
        return $"{year:0000}-{month:00}-{day:00}";
    }

    /// <summary>The token's reading of the place's comma-separated parts: `part1`, `part2` or `part3` for that part, `country` for the last one; otherwise the whole place, its parts trimmed.</summary>
    private static string? PlaceValue(string? place, OnlineSearchToken token)
    {
        // Empty segments are dropped, so ", Oslo,, Norway" reads as two parts and part1 is "Oslo".
        var parts = (place ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (parts.Length == 0) return null;
        if (token.Has("part1")) return parts[0];
        // A part the place doesn't have gives null and not an empty string.
        if (token.Has("part2")) return parts.ElementAtOrDefault(1);
        if (token.Has("part3")) return parts.ElementAtOrDefault(2);
        if (token.Has("country")) return parts[^1];
        return string.Join(", ", parts);
    }

    /// <summary>
    /// The caller passes only non-blank text, so the split always has at least one word.
    /// </summary>
    private static string FirstWord(string text) => text.Split(' ', StringSplitOptions.RemoveEmptyEntries)[0];
    private static string? Clean(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();

    private static string? Join(params string?[] parts)
    {
        // Blank parts are skipped, so a missing surname prefix leaves no double space.
        var result = string.Join(' ', parts.Select(Clean).OfType<string>());
        return result.Length == 0 ? null : result;
    }
}
