using System;
using Solnolio.Core.Localization.Building;

namespace Solnolio.Core.Localization;

/// <summary>How a translation is judged: <see cref="Readable"/> is the rule by which the program accepts or rejects a translated text.</summary>
public static class TextChecks
{
    /// <summary>Whether a translated text can be used: it is well formed, and every placeholder in it is one of the English text's parameters.</summary>
    public static bool Readable(string text, TextEntry english)
    {
        // A text with no parameters and no brace is accepted as it is. One with a brace is checked below.
        if (english.Parameters.Length == 0 && text.IndexOfAny(new[] { '{', '}' }) < 0)
            return true;
        try
        {
            // Only placeholder names are checked here. A translation may drop any of them, or say
            // one twice, and still be accepted.
            foreach (TextPlaceholder item in TextTemplate.Placeholders(text))
            {
                // A placeholder the English text does not have makes the translation unusable.
                if (Array.IndexOf(english.Parameters, item.Name) < 0)
                    return false;
            }
            return true;
        }
        catch (FormatException)
        {
            return false;
        }
    }
}
