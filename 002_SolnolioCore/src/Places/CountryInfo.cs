namespace Solnolio.Core.Places;

/// <summary>
/// A country or state with its codes and the names it is known by: its English name, its local-language name,
/// its language and any other names.
/// </summary>
public sealed record CountryInfo(
    string Code,
    string? Iso,
    string? English,
    string? Local,
    string? Language,
    IReadOnlyList<string> OtherNames)
{
    /// <summary>
    /// The name of this country in the requested language; the app-language name falls back to the English one.
    /// </summary>
    public string? Name(PlaceLanguage language) => language switch
    {
        PlaceLanguage.English => English,
        PlaceLanguage.App => CountryNames.InAppLanguage(Code) ?? English,
        _ => Local,
    };

    /// <summary>
    /// Every name held for this country: the English name, the local name, the app-language name when it is not
    /// already among the others, then the other names.
    /// </summary>
    public IEnumerable<string> AllNames
    {
        get
        {
            // Looked up once per read and not cached, so each enumeration reflects the current app
            // language.
            var inApp = CountryNames.InAppLanguage(Code);
            // The app-language name is added only when it is not already the English, local or
            // another name, so a name common to several slots is listed once. English and Local
            // are prepended even when null, so the sequence can hold nulls.
            return inApp != null && inApp != English && inApp != Local && !OtherNames.Contains(inApp)
                ? OtherNames.Prepend(inApp).Prepend(Local!).Prepend(English!)
                : OtherNames.Prepend(Local!).Prepend(English!);
        }
    }
}
