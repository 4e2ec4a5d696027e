using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Localization;

namespace Solnolio.Core.History;

/// <summary>The world regions the tour's events can name, and which countries each holds.</summary>
public static class HistoricalRegions
{
    /// <summary>
    /// Keys must match the strings in All and the cases in Name, and lookups are case-sensitive.
    /// </summary>
    private static readonly Dictionary<string, HashSet<string>> CountriesOf = new(StringComparer.Ordinal)
    {
        ["europe"] = Codes("AD AL AT AX BA BE BG BY CH CZ DE DK EE ES FI FO FR GB GG GI GR HR HU IE IM IS IT JE LI LT LU LV MC MD ME MK MT NL NO PL PT RO RS RU SE SI SJ SK SM UA VA XK"),
        ["asia"] = Codes("AE AF AM AZ BD BH BN BT CN CY GE HK ID IL IN IQ IR JO JP KG KH KP KR KW KZ LA LB LK MM MN MO MV MY NP OM PH PK PS QA SA SG SY TH TJ TL TM TR TW UZ VN YE"),
        ["africa"] = Codes("AO BF BI BJ BW CD CF CG CI CM CV DJ DZ EG EH ER ET GA GH GM GN GQ GW KE KM LR LS LY MA MG ML MR MU MW MZ NA NE NG RE RW SC SD SH SL SN SO SS ST SZ TD TG TN TZ UG YT ZA ZM ZW"),
        ["north_america"] = Codes("AG AI AW BB BL BM BQ BS BZ CA CR CU CW DM DO GD GL GP GT HN HT JM KN KY LC MF MQ MS MX NI PA PM PR SV SX TC TT US VC VG VI"),
        ["south_america"] = Codes("AR BO BR CL CO EC FK GF GY PE PY SR UY VE"),
        ["oceania"] = Codes("AS AU CK FJ FM GU KI MH MP NC NF NR NU NZ PF PG PN PW SB TK TO TV VU WF WS"),
        ["nordic"] = Codes("AX DK FI FO GL IS NO SE SJ")
    };

    // World first, then the regions.
    public static IReadOnlyList<string> All { get; } =
        ["world", "europe", "nordic", "asia", "africa", "north_america", "south_america", "oceania"];

    /// Whether the country sits inside the region: the world holds every country, the others hold
    /// their listed member countries. A region unknown to this build holds none.
    public static bool Contains(string region, string? country) =>
        region == "world" || (country is not null &&
            CountriesOf.TryGetValue(region, out var held) && held.Contains(country));

    /// <summary>
    /// RemoveEmptyEntries lets doubled spaces in a list pass without adding an empty code.
    /// </summary>
    private static HashSet<string> Codes(string codes) =>
        new(codes.Split(' ', StringSplitOptions.RemoveEmptyEntries), StringComparer.Ordinal);

    /// The region's own name, as the tour presents a place that follows it; the world's name for
    /// "world" and for any region it does not know.
    public static string Name(string region) => region switch
    {
        "europe" => Historical.RegionEurope,
        "asia" => Historical.RegionAsia,
        "africa" => Historical.RegionAfrica,
        "north_america" => Historical.RegionNorthAmerica,
        "south_america" => Historical.RegionSouthAmerica,
        "oceania" => Historical.RegionOceania,
        "nordic" => Historical.RegionNordic,
        _ => Historical.World
    };
}
