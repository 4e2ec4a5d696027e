using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.Services;

/// <summary>
/// What a married woman's parents already say her own surname could be: the surname family read from their facts, and each parent's place
/// timeline, kept so the country at a given year can be read without fetching anything again.
/// </summary>
/// <param name="Family">The surname family her parents' facts point to.</param>
/// <param name="FatherPlaced">Her father's place timeline.</param>
/// <param name="MotherPlaced">Her mother's — <see cref="FatherPlaced"/>'s twin.</param>
public sealed record SurnameFamilyFacts(
    SurnameFamily Family,
    IReadOnlyList<ResearchFactEvent> FatherPlaced,
    IReadOnlyList<ResearchFactEvent> MotherPlaced)
{
    /// <summary>Nothing was said — no place history on either side, and no family at all.</summary>
    public static SurnameFamilyFacts Empty { get; } = new(SurnameFamily.Empty, [], []);

    /// <summary>The country in effect in <paramref name="year"/> (read as the first of July of that year), taken from the father's timeline
    /// first and the mother's otherwise. A <c>null</c> <paramref name="year"/> reads the latest place on either side.</summary>
    public string? CountryAt(int? year)
    {
        // The year becomes a yyyymmdd day number, for example 1850 gives 18500701. With no year,
        // int.MaxValue is later than any day, so the latest place counts.
        int day = year is { } y ? y * 10000 + 701 : int.MaxValue;
        // The mother's timeline is read only when the father's gives no country for that day.
        return ResearchGaps.CountryAt(FatherPlaced, day) ?? ResearchGaps.CountryAt(MotherPlaced, day);
    }
}
