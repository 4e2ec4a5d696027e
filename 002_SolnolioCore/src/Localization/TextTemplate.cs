using System;
using System.Collections.Generic;
using System.Text;

namespace Solnolio.Core.Localization;

/// <summary>A text's placeholders, compiled once from what it says: the letters between them and which argument each takes (each translation says into the same placeholders, in any order, any amount). Literal braces are doubled ({{, }}).</summary>
internal sealed partial class TextTemplate
{
    /// <summary>
    /// There is always one more literal than slots, so _literals[^1] is the piece after the last
    /// placeholder, or the whole text when there are no placeholders.
    /// </summary>
    private readonly string[] _literals;   // One piece before each placeholder and one after the last.
    private readonly int[] _slots;          // The placeholder's place among the text's arguments.
    private readonly string?[] _formats;    // One per placeholder: the format after its colon, or null where there is none.

    private TextTemplate(string[] literals, int[] slots, string?[] formats)
    {
        _literals = literals;
        _slots = slots;
        _formats = formats;
    }

    /// <summary>Each placeholder of a text, in the order they are written in (the same name may come more than once). Throws a FormatException on a text that is not well formed.</summary>
    public static IReadOnlyList<TextPlaceholder> Placeholders(string text)
    {
        List<TextPlaceholder> found = [];
        Scan(text, (_, name, format) => found.Add(new TextPlaceholder(name, format)));
        return found;
    }

    /// <summary>Compiles a text against its parameters (every placeholder must be one of them).</summary>
    public static TextTemplate Parse(string text, IReadOnlyList<string> parameters)
    {
        List<string> literals = [];
        List<int> slots = [];
        List<string?> formats = [];
        Scan(text, (literal, name, format) =>
        {
            literals.Add(literal);
            int slot = -1;
            for (int i = 0; i < parameters.Count; i++)
            {
                if (parameters[i] == name)
                {
                    slot = i;
                    break;
                }
            }
            if (slot < 0)
                throw new FormatException("{" + name + "} is not a placeholder of this text.");
            slots.Add(slot);
            formats.Add(format);
        }, last => literals.Add(last));
        return new TextTemplate([.. literals], [.. slots], [.. formats]);
    }

    /// <param name="culture">How numbers and dates are written: the user's culture, or the invariant one for English reports.</param>
    public string Format(ReadOnlySpan<object?> args, IFormatProvider culture)
    {
        // A text without placeholders ignores its arguments entirely.
        if (_slots.Length == 0)
            return _literals[0];
        StringBuilder builder = new();
        for (int i = 0; i < _slots.Length; i++)
        {
            builder.Append(_literals[i]);
            // A missing or null argument is written as nothing, not as an error, so a short args
            // list still formats.
            object? value = _slots[i] < args.Length ? args[_slots[i]] : null;
            // Only values that are IFormattable take the culture and the format. Anything else
            // uses its own ToString.
            builder.Append(value is not null ? value is IFormattable spelled ? spelled.ToString(_formats[i], culture) : value.ToString() : "");
        }
        builder.Append(_literals[^1]);
        return builder.ToString();
    }

    private static bool IsName(string name) => name.Length > 0 && name.All(char.IsLetterOrDigit);

    /// <summary>Reads the text into its pieces: every run of literal letters ({{ and }} count their brace as one), and between them the placeholder's name and format (the part after a colon); end (when given) is called with the last piece, which there always is.</summary>
    private static void Scan(string text, Action<string, string, string?> placeholder, Action<string>? end = null)
    {
        StringBuilder literal = new();
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            // The doubled brace is checked before the single one. With the checks the other way
            // round, "{{" would be read as the start of a placeholder.
            if (c == '{' && i + 1 < text.Length && text[i + 1] == '{')
            {
                literal.Append('{');
                i++;
                continue;
            }
            if (c == '}' && i + 1 < text.Length && text[i + 1] == '}')
            {
                literal.Append('}');
                i++;
                continue;
            }
            if (c == '{')
            {
                // The placeholder ends at the first }, so a format cannot contain a }. The name is
                // then checked on its own, without its format.
                int close = text.IndexOf('}', i + 1);
                if (close < 0)
                    throw new FormatException("A { without a } in \"" + text + "\".");
                string spelling = text[(i + 1)..close];
                int colon = spelling.IndexOf(':');
                string name = colon < 0 ? spelling : spelling[..colon];
                if (!IsName(name))
                    throw new FormatException($"{{{spelling}}} in \"{text}\" is not a placeholder (a name of letters and digits; write {{{{ for a brace).");
                placeholder(literal.ToString(), name, colon < 0 ? null : spelling[(colon + 1)..]);
                literal.Clear();
                // The index is set to the closing brace, and the loop's i++ then steps past it.
                i = close;
                continue;
            }
            if (c == '}')
                throw new FormatException("A } without a { in \"" + text + "\" (write }} for a brace).");
            literal.Append(c);
        }
        end?.Invoke(literal.ToString());
    }
}
