using Solnolio.Core.Localization;
using Solnolio.Core.Localization.Texts;

namespace Solnolio.Core.Records;

/// <summary>Names the copy a person has duplicated.</summary>
public static class SourceCopies
{
    /// <summary>
    /// Control characters stand in for the title and number while a phrasing is built, so they
    /// cannot clash with ordinary title text before escaping.
    /// </summary>
    private const string OriginalMark = "\u0001";
    private const string NumberMark = "\u0002";

    /// <summary>The name a copy takes: the original's title with the copy phrasing and a number.</summary>
    public static string TitleFor(string title, Func<string, bool> isTaken)
    {
        ArgumentNullException.ThrowIfNull(isTaken);
        // Stripping an earlier copy phrasing first means copying a copy yields "copy of X 3", not
        // a nested "copy of copy of X".
        string original = Original(title.Trim());
        // A first copy is asked for unnumbered; a list of names already taken picks the number instead.
        string draft = SourceNames.CopyOf(original);
        // Numbering starts at 2, since the unnumbered copy counts as the first.
        int next = 2;
        while (isTaken(draft))
        {
            draft = SourceNames.CopyOfNumbered(original, next);
            next++;
        }
        return draft;
    }

    /// The title a source carried before it was copied, whether the copy was named in the
    /// current language or in English.
    private static string Original(string title)
    {
        // The current language may differ from the one that named an earlier copy, so English is tried too.
        string[] phrasings =
        [
            SourceNames.CopyOfNumbered(OriginalMark, NumberMark),
            SourceNames.CopyOf(OriginalMark),
            new Phrase("SourceNames.CopyOfNumbered", new object[] { OriginalMark, NumberMark }).English,
            new Phrase("SourceNames.CopyOf", new object[] { OriginalMark }).English
        ];
        foreach (string phrasing in phrasings)
        {
            // The numbered phrasings are tried before the plain ones, and the lazy capture plus
            // anchors make the whole title match one phrasing.
            System.Text.RegularExpressions.Match found = System.Text.RegularExpressions.Regex.Match(
                title,
                "^" + System.Text.RegularExpressions.Regex.Escape(phrasing).Replace(OriginalMark, "(?<original>.+?)", StringComparison.Ordinal).Replace(NumberMark, @"\d+", StringComparison.Ordinal) + "$",
                System.Text.RegularExpressions.RegexOptions.ExplicitCapture);
            if (found.Success)
            {
                return found.Groups["original"].Value;
            }
        }
        // A title carrying no copy phrasing is its own original.
        return title;
    }
}
