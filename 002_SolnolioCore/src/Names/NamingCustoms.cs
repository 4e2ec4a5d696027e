using Solnolio.Core.Localization;

namespace Solnolio.Core.Names;

/// <summary>
/// The name-ending customs of each country and the years they held.
/// </summary>
/// <remarks>
/// Most countries use the surname the children inherited. The customs recorded
/// here held before that surname, and for a while beside it. The dates are
/// rough.
/// </remarks>
public static class NamingCustoms
{
    private static readonly NamingCustom[] Inherited = [NamingCustom.Inherited];
    private static readonly NamingCustom[] Patronymic = [NamingCustom.Patronymic];
    private static readonly NamingCustom[] Both = [NamingCustom.Patronymic, NamingCustom.Inherited];

    /// <summary>No country given: only the inherited surname.</summary>
    private static readonly NamingCountry Unknown =
        new("", PatronymicStyle.None, GenderedStyle.None, [new(null, Inherited)]);

    /// <summary>
    /// The table is built once at type load and only read afterwards.
    /// </summary>
    private static readonly Dictionary<string, NamingCountry> Countries = Build();

    private static Dictionary<string, NamingCountry> Build()
    {
        // Codes match regardless of case, so "no" and "NO" give the same country.
        var countries = new Dictionary<string, NamingCountry>(StringComparer.OrdinalIgnoreCase);

        void Set(string key, PatronymicStyle patronymic, GenderedStyle gendered, params NamingPeriod[] periods)
            => countries[key] = new(key, patronymic, gendered, periods);

        // Patronymics first, then both, then the inherited surname.
        Set("NO", PatronymicStyle.Danish, GenderedStyle.None,
            new(1850, Patronymic), new(1923, Both), new(null, Inherited));
        // Each list of periods must run in rising Until order with the open-ended period last; At
        // walks them in order and stops at the first not yet passed.
        Set("DK", PatronymicStyle.Danish, GenderedStyle.None,
            new(1828, Patronymic), new(1870, Both), new(null, Inherited));
        Set("SE", PatronymicStyle.Swedish, GenderedStyle.None,
            new(1860, Patronymic), new(1901, Both), new(null, Inherited));
        Set("FI", PatronymicStyle.Swedish, GenderedStyle.None,
            new(1920, Both), new(null, Inherited));
        Set("NL", PatronymicStyle.Dutch, GenderedStyle.None,
            new(1811, Both), new(null, Inherited));
        Set("IS", PatronymicStyle.Icelandic, GenderedStyle.None, new NamingPeriod(null, Patronymic));

        // Spain and the Spanish-speaking Americas: the Spanish custom, with the
        // inherited surname beside it until 1870.
        NamingCustom[] spanish = [NamingCustom.Spanish, NamingCustom.Inherited];
        // Set overwrites by key, so a code listed twice here or in the gendered table keeps its
        // last entry.
        foreach (string c in new[] { "ES", "MX", "GT", "HN", "SV", "NI", "CR", "PA", "CU", "DO", "PR", "CO", "VE", "EC", "PE", "BO", "CL", "AR", "UY", "PY" })
            Set(c, PatronymicStyle.None, GenderedStyle.None,
                new(1870, spanish), new(null, [NamingCustom.Spanish]));

        // Portugal and Brazil: the Portuguese custom beside the inherited surname.
        foreach (string c in new[] { "PT", "BR" })
            Set(c, PatronymicStyle.None, GenderedStyle.None,
                new NamingPeriod(null, [NamingCustom.Portuguese, NamingCustom.Inherited]));

        // Surnames with gendered forms.
        (string[] fam, GenderedStyle style)[] gendered =
        [
            (["RU", "UA", "BY", "BG"], GenderedStyle.EastSlavic),
            (["PL"], GenderedStyle.Polish),
            (["CZ", "SK"], GenderedStyle.Czech),
            (["LT"], GenderedStyle.Lithuanian),
            (["LV"], GenderedStyle.Latvian),
            (["GR", "CY"], GenderedStyle.Greek),
        ];
        foreach ((string[] list, GenderedStyle g) in gendered)
            foreach (string c in list)
                Set(c, PatronymicStyle.None, g, new NamingPeriod(null, Inherited));

        return countries;
    }

    /// <summary>
    /// The customs of a country code. A code not listed gets the inherited
    /// surname alone; no code at all gets the unknown country.
    /// </summary>
    public static NamingCountry For(string? country)
    {
        // An unlisted code gets a fresh country each call carrying that code, so IsKnown is true
        // for it, unlike the shared Unknown.
        if (!string.IsNullOrEmpty(country) && Countries.TryGetValue(country, out NamingCountry? found))
            return found;
        return string.IsNullOrEmpty(country)
            ? Unknown
            : new(country, PatronymicStyle.None, GenderedStyle.None, [new(null, Inherited)]);
    }

    /// <summary>The customs in force at a year, most favoured first.</summary>
    /// <remarks>
    /// Without a year every custom of the country is returned. In a period
    /// that holds more than one custom and has a start and an end, the order
    /// flips halfway through: in the first half the older custom comes first,
    /// in the second half the newer one does.
    /// </remarks>
    public static IReadOnlyList<NamingCustom> At(NamingCountry country, int? year)
    {
        // Distinct keeps first appearance, so the older customs come first, e.g. Norway gives
        // Patronymic then Inherited.
        if (year is null)
            return [.. country.Periods.SelectMany(p => p.Customs).Distinct()];

        int? from = null;
        foreach (NamingPeriod period in country.Periods)
        {
            // Until is exclusive: a year equal to it belongs to the next period, so Norway in 1850
            // already has both customs.
            if (period.Until is int until && year.Value >= until)
            {
                from = until;
                continue;
            }
            // The first period has no start, so it never flips. Norway 1850 to 1923 flips at 1850
            // + 73 / 2 = 1886, giving Inherited first from 1886.
            if (period.Customs.Count > 1 && from is int start && period.Until is int end && year.Value >= start + (end - start) / 2)
                return [.. period.Customs.Reverse()];
            return period.Customs;
        }
        // Reached only when every period has an end and the year is past them all; the tables here
        // always end with an open period.
        return country.Periods[^1].Customs;
    }
}
