namespace Solnolio.Core.Names;

/// <summary>
/// One choice of name endings, and the years it holds up to.
/// </summary>
/// <param name="Until"><see langword="null"/> is the period without an end.</param>
/// <param name="Customs">The customs in force, older first.</param>
public sealed record NamingPeriod(
    int? Until,
    IReadOnlyList<NamingCustom> Customs);

/// <summary>The name-ending customs of one country, and the periods they hold.</summary>
public sealed record NamingCountry(
    string Country,
    PatronymicStyle Patronymic,
    GenderedStyle Gendered,
    IReadOnlyList<NamingPeriod> Periods)
{
    /// <summary>Whether a country was given at all.</summary>
    public bool IsKnown => Country.Length > 0;
}
