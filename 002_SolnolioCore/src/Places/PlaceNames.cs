using System.Globalization;
using System.Text;

namespace Solnolio.Core.Places;

/// <summary>
/// Normalises place names into a form comparable with equality and set
/// membership, such that <c>Combe Martin</c> and
/// <c>  combe  martin </c> compare equal. 
/// </summary>
public static class PlaceNames
{
    /// <summary>
    /// Composes characters with <see cref="NormalizationForm.FormC"/>, so that &apos;e&apos; and a
    /// following &apos;&#x301;&apos; become the single composed character, then trims,
    /// lower-cases and collapses whitespace.
    /// </summary>
    public static string Fold(string name) =>
        string.Join(' ', name.Normalize(NormalizationForm.FormC).Trim().ToLowerInvariant()
                             .Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));

    /// <summary>Like <see cref="Fold"/>, but also spells out some Nordic and German letters, drops
    /// diacritics, and treats apostrophes, hyphens and full stops as spaces.</summary>
    public static string Loose(string name)
    {
        // "aa" is reduced before "å" and "æ" are spelled out, so "aa" produced by the later
        // replacements is not reduced again.
        var deQ = Fold(name)
            .Replace("aa", "a", StringComparison.Ordinal)
            .Replace("æ", "ae", StringComparison.Ordinal)
            .Replace("ø", "o", StringComparison.Ordinal)
            .Replace("å", "a", StringComparison.Ordinal)
            .Replace("ö", "o", StringComparison.Ordinal)
            .Replace("ä", "ae", StringComparison.Ordinal)
            .Replace("ß", "ss", StringComparison.Ordinal)
            .Normalize(NormalizationForm.FormD);
        var builder = new System.Text.StringBuilder(deQ.Length);
        foreach (char c in deQ)
            if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                builder.Append(c is '\'' or '-' or '.' ? ' ' : c);
        // Replacing punctuation with spaces can leave runs of spaces, which this collapses; "st.
        // john" becomes "st john".
        return string.Join(' ', builder.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    public static (string Head, string Suffix)? WithoutTypeWord(string folded, IReadOnlySet<string> words)
    {
        var i = folded.LastIndexOf(' ');
        // A single word, or a string starting with its only space, has no head to keep, so null is
        // returned.
        if (i <= 0) return null;
        var last = folded[(i + 1)..];
        // A trailing full stop is accepted as an abbreviation: "ashby par." with "par" in words
        // gives ("ashby", "par"). The lookup itself is left to the set's comparer.
        return words.Contains(last) || last.EndsWith('.') && words.Contains(last[..^1])
            ? (folded[..i].TrimEnd(), last.TrimEnd('.')) : null;
    }

    /// <summary>Splits recorded place text into its trimmed, non-empty comma-separated parts.</summary>
    public static IReadOnlyList<string> Split(string text) =>
        (text ?? "").Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
}
