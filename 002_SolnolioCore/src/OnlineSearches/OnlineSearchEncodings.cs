using System.Text;

namespace Solnolio.Core.OnlineSearches;

/// <summary>Character sets an online search result page may declare.</summary>
public static class OnlineSearchEncodings
{
    /// <summary>The only labels a search template may specify.</summary>
    public static IReadOnlyList<string> All { get; } = ["utf-8", "iso-8859-1"];

    /// <summary>
    /// Maps "iso-8859-1" to true ISO-8859-1 and anything else to UTF-8,
    /// unlike the IANA label aliasing that decodes iso-8859-1 as
    /// Windows-1252.
    /// </summary>
    public static Encoding Of(string encoding) =>
        encoding == "iso-8859-1" ? Encoding.Latin1 : Encoding.UTF8;
}
