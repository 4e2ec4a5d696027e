using System.Reflection;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

/// <summary>A country with shipped census sources, under its English name, with the years they span.</summary>
public sealed record CensusSet(string Country, string Name, IReadOnlyList<Guid> Sources,
    int FirstYear, int LastYear)
{
    /// <summary>The country's records from every source shipped for it.</summary>
    public SourceTransferFile Read() => CensusSources.Read(Country);
}

/// <summary>
/// The censuses Ættir ships: one embedded file of sources per country.
/// </summary>
public static class CensusSources
{
    public static System.Collections.Generic.IReadOnlyList<CensusSet> All => Sets.Value;

    public static System.Collections.Generic.IReadOnlyList<SourceCoverageEntry> Coverage => CoverageRows.Value;

    /// <summary>A country's records, from every source shipped for it.</summary>
    public static SourceTransferFile Read(string country)
    {
        var name = "Solnolio.Core.Censuses.censuses-" + country.ToLowerInvariant() + ".json";
        // A country with no embedded file throws rather than giving an empty file.
        using var stream = typeof(CensusSources).Assembly.GetManifestResourceStream(name)
            ?? throw new System.InvalidOperationException("Ættir has no census sources for " + country + ".");
        return SourceTransferFile.Read(stream);
    }

    private static System.Collections.Generic.List<CensusSet> ReadSets()
    {
        var sets = new System.Collections.Generic.List<CensusSet>();
        foreach (var name in typeof(CensusSources).Assembly.GetManifestResourceNames()
                     .Where(n => n.StartsWith("Solnolio.Core.Censuses.censuses-", System.StringComparison.Ordinal)
                                 && n.EndsWith(".json", System.StringComparison.Ordinal)))
        {
            // The resource name holds the country code in lower case; it is upper-cased here, and
            // Read lower-cases it again to find the same file.
            var country = name["Solnolio.Core.Censuses.censuses-".Length..^".json".Length].ToUpperInvariant();
            var file = Read(country);
            var years = file.Sources.Select(s => YearOf(s.Title)).OfType<int>().ToList();
            // A file with no year in any title would leave FirstYear and LastYear undefined, so it
            // stops the whole listing.
            if (years.Count == 0)
                throw new System.IO.InvalidDataException("The census sources " + name + " name no years.");
            sets.Add(new CensusSet(country,
                Solnolio.Core.Places.Countries.Find(country)?.English ?? country,
                [.. file.Sources.Select(s => s.Id)], years.Min(), years.Max()));
        }
        // Ordinal order by English name keeps the list the same whatever the current culture.
        return sets.OrderBy(s => s.Name, System.StringComparer.Ordinal).ToList();
    }

    /// <summary>Every shipped source's coverage, under the country of its set.</summary>
    private static System.Collections.Generic.List<SourceCoverageEntry> ReadCoverage()
        => All.SelectMany(set => Read(set.Country).Sources.SelectMany(s => s.Coverage.Select(c =>
                new SourceCoverageEntry(s.Id, s.Title, c.EventTypes, c.Date, c.DatePhrase, c.Place, set.Country))))
            .ToList();

    /// <summary>The year in a census source's title, when it names one.</summary>
    internal static int? YearOf(string title)
    {
        // The first run of four digits between 1501 and 2099 wins, so "Census 1851, 1861" gives
        // 1851. NumberStyles.None rejects signs and spaces inside the window.
        for (var i = 0; i + 4 <= title.Length; i++)
            if (int.TryParse(title.AsSpan(i, 4), System.Globalization.NumberStyles.None,
                    System.Globalization.CultureInfo.InvariantCulture, out var year) && year is > 1500 and < 2100)
                return year;
        return null;
    }

    /// <summary>
    /// Both lists are read once, on first use; Coverage goes through All, so reading coverage also
    /// reads every set.
    /// </summary>
    private static readonly System.Lazy<System.Collections.Generic.IReadOnlyList<CensusSet>> Sets = new(ReadSets);

    private static readonly System.Lazy<System.Collections.Generic.IReadOnlyList<SourceCoverageEntry>> CoverageRows = new(ReadCoverage);
}
