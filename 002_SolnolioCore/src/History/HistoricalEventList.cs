using Solnolio.Core.Localization;
using Texts = Solnolio.Core.Localization.Texts.HistoricalEvents;

namespace Solnolio.Core.History;

/// Catalog of historical events. Each entry is a point (or short) event in the past,
/// either global or tied to specific countries. Titles and descriptions come from the
/// localized HistoricalEvents texts; the catalog keeps only structural metadata
/// (id, scope, country codes, date range).
public static class HistoricalEventList
{
    /// <summary>
    /// Builds an event that is not tied to any country. Its country list is empty rather than null,
    /// so callers can enumerate countries without a null check. Start and end are passed on as raw
    /// strings in the "D MON YYYY", "MON YYYY" or "YYYY" form used throughout the list. When end is
    /// omitted, the event is a single point in time, as with "moon-landing" or "berlin-wall".
    /// </summary>
    private static HistoricalEvent Global(string id, Func<string> title, Func<string> description, string start, string? end = null) =>
        new(id, HistoricalScope.Global, Array.Empty<string>(), title, description, start, end);

    /// <summary>
    /// Builds an event scoped to the given country codes. The array is handed on as given, so one
    /// entry can belong to several countries, as in ["NO", "SE", "DK"]. The codes used here are
    /// always upper-case two-letter strings, and any lookup by country must compare against that
    /// form. Nothing in this helper checks the array for emptiness or duplicates, so those rules
    /// rest on the entries written below.
    /// </summary>
    private static HistoricalEvent National(string id, string[] countries, Func<string> title, Func<string> description, string start, string? end = null) =>
        new(id, HistoricalScope.National, countries, title, description, start, end);

    /// <summary>
    /// The source order of the entries carries no meaning, because the array is re-sorted by Sort
    /// before it is exposed. So a new event can go under the heading for its region, not in date
    /// order. Id is used as an ordinal tie-break, which keeps the order fixed when two events share
    /// a Sort key. For example, "occupation-dk" and "occupation-no" both start on "9 APR 1940", and
    /// they always come out in that order. The sorted sequence is spread into a collection
    /// expression once, when the class is first used. Callers get one shared list and should not
    /// assume it is rebuilt on each access.
    /// </summary>
    public static IReadOnlyList<HistoricalEvent> Events { get; } =
    [
        .. new HistoricalEvent[]
        {
            // ─── Global ────────────────────────────────────────────────────────────
            Global("black-death", () => Texts.BlackDeath, () => Texts.BlackDeathAbout, start: "1346", end: "1353"),
            Global("thirty-years-war", () => Texts.ThirtyYearsWar, () => Texts.ThirtyYearsWarAbout, start: "23 MAY 1618", end: "24 OCT 1648"),
            Global("french-revolution", () => Texts.FrenchRevolution, () => Texts.FrenchRevolutionAbout, start: "5 MAY 1789", end: "9 NOV 1799"),
            Global("napoleonic-wars", () => Texts.NapoleonicWars, () => Texts.NapoleonicWarsAbout, start: "18 MAY 1803", end: "20 NOV 1815"),
            Global("year-without-summer", () => Texts.YearWithoutSummer, () => Texts.YearWithoutSummerAbout, start: "1816"),
            Global("revolutions-1848", () => Texts.Revolutions1848, () => Texts.Revolutions1848About, start: "1848"),
            Global("russian-revolution", () => Texts.RussianRevolution, () => Texts.RussianRevolutionAbout, start: "MAR 1917", end: "NOV 1917"),
            Global("ww1", () => Texts.Ww1, () => Texts.Ww1About, start: "28 JUL 1914", end: "11 NOV 1918"),
            Global("spanish-flu", () => Texts.SpanishFlu, () => Texts.SpanishFluAbout, start: "FEB 1918", end: "APR 1920"),
            Global("great-depression", () => Texts.GreatDepression, () => Texts.GreatDepressionAbout, start: "OCT 1929", end: "1939"),
            Global("ww2", () => Texts.Ww2, () => Texts.Ww2About, start: "1 SEP 1939", end: "2 SEP 1945"),
            Global("moon-landing", () => Texts.MoonLanding, () => Texts.MoonLandingAbout, start: "20 JUL 1969"),
            Global("berlin-wall", () => Texts.BerlinWall, () => Texts.BerlinWallAbout, start: "9 NOV 1989"),
            Global("september-11", () => Texts.September11, () => Texts.September11About, start: "11 SEP 2001"),
            Global("covid-19", () => Texts.Covid19, () => Texts.Covid19About, start: "11 MAR 2020", end: "5 MAY 2023"),

            // ─── Nordic shared (NO + SE + DK) ─────────────────────────────────────
            National("kalmar-union", ["NO", "SE", "DK"], () => Texts.KalmarUnion, () => Texts.KalmarUnionAbout, start: "1397", end: "1523"),
            National("great-northern-war", ["NO", "SE", "DK"], () => Texts.GreatNorthernWar, () => Texts.GreatNorthernWarAbout, start: "1700", end: "1721"),
            National("treaty-of-kiel", ["NO", "SE", "DK"], () => Texts.TreatyOfKiel, () => Texts.TreatyOfKielAbout, start: "14 JAN 1814"),

            // ─── NO + SE ──────────────────────────────────────────────────────────
            National("union-with-sweden", ["NO", "SE"], () => Texts.UnionWithSweden, () => Texts.UnionWithSwedenAbout, start: "4 NOV 1814"),
            National("union-dissolved", ["NO", "SE"], () => Texts.UnionDissolved, () => Texts.UnionDissolvedAbout, start: "7 JUN 1905"),

            // ─── Norway (some shared with DK) ─────────────────────────────────────
            National("reformation-no", ["NO"], () => Texts.ReformationNo, () => Texts.ReformationNoAbout, start: "1537"),
            National("confirmation-compulsory", ["NO", "DK"], () => Texts.ConfirmationCompulsory, () => Texts.ConfirmationCompulsoryAbout, start: "13 JAN 1736"),
            National("gunboat-war", ["NO", "DK"], () => Texts.GunboatWar, () => Texts.GunboatWarAbout, start: "16 AUG 1807", end: "14 JAN 1814"),
            National("constitution-no", ["NO"], () => Texts.ConstitutionNo, () => Texts.ConstitutionNoAbout, start: "17 MAY 1814"),
            National("restauration", ["NO"], () => Texts.Restauration, () => Texts.RestaurationAbout, start: "4 JUL 1825"),
            National("suffrage-no", ["NO"], () => Texts.SuffrageNo, () => Texts.SuffrageNoAbout, start: "11 JUN 1913"),
            National("occupation-no", ["NO"], () => Texts.OccupationNo, () => Texts.OccupationNoAbout, start: "9 APR 1940", end: "8 MAY 1945"),
            National("oil-no", ["NO"], () => Texts.OilNo, () => Texts.OilNoAbout, start: "DEC 1969"),
            National("july-22", ["NO"], () => Texts.July22, () => Texts.July22About, start: "22 JUL 2011"),

            // ─── Sweden only ──────────────────────────────────────────────────────
            National("gustav-vasa", ["SE"], () => Texts.GustavVasa, () => Texts.GustavVasaAbout, start: "6 JUN 1523"),
            National("reformation-se", ["SE"], () => Texts.ReformationSe, () => Texts.ReformationSeAbout, start: "1527"),
            National("finland-lost", ["SE"], () => Texts.FinlandLost, () => Texts.FinlandLostAbout, start: "17 SEP 1809"),
            National("famine-se", ["SE"], () => Texts.FamineSe, () => Texts.FamineSeAbout, start: "1867", end: "1869"),
            National("suffrage-se", ["SE"], () => Texts.SuffrageSe, () => Texts.SuffrageSeAbout, start: "1921"),
            National("dagen-h", ["SE"], () => Texts.DagenH, () => Texts.DagenHAbout, start: "3 SEP 1967"),
            National("palme", ["SE"], () => Texts.Palme, () => Texts.PalmeAbout, start: "28 FEB 1986"),

            // ─── Denmark only ─────────────────────────────────────────────────────
            National("reformation-dk", ["DK"], () => Texts.ReformationDk, () => Texts.ReformationDkAbout, start: "30 OCT 1536"),
            National("stavnsbaand", ["DK"], () => Texts.Stavnsbaand, () => Texts.StavnsbaandAbout, start: "20 JUN 1788"),
            National("first-schleswig-war", ["DK"], () => Texts.FirstSchleswigWar, () => Texts.FirstSchleswigWarAbout, start: "1848", end: "1851"),
            National("constitution-dk", ["DK"], () => Texts.ConstitutionDk, () => Texts.ConstitutionDkAbout, start: "5 JUN 1849"),
            National("second-schleswig-war", ["DK"], () => Texts.SecondSchleswigWar, () => Texts.SecondSchleswigWarAbout, start: "1 FEB 1864", end: "30 OCT 1864"),
            National("suffrage-dk", ["DK"], () => Texts.SuffrageDk, () => Texts.SuffrageDkAbout, start: "5 JUN 1915"),
            National("reunification-dk", ["DK"], () => Texts.ReunificationDk, () => Texts.ReunificationDkAbout, start: "15 JUN 1920"),
            National("occupation-dk", ["DK"], () => Texts.OccupationDk, () => Texts.OccupationDkAbout, start: "9 APR 1940", end: "5 MAY 1945"),
            National("ec-dk", ["DK"], () => Texts.EcDk, () => Texts.EcDkAbout, start: "1 JAN 1973"),

            // ─── United States ────────────────────────────────────────────────────
            National("revolutionary-war", ["US"], () => Texts.RevolutionaryWar, () => Texts.RevolutionaryWarAbout, start: "19 APR 1775", end: "3 SEP 1783"),
            National("independence-us", ["US"], () => Texts.IndependenceUs, () => Texts.IndependenceUsAbout, start: "4 JUL 1776"),
            National("war-of-1812", ["US"], () => Texts.WarOf1812, () => Texts.WarOf1812About, start: "18 JUN 1812", end: "17 FEB 1815"),
            National("civil-war-us", ["US"], () => Texts.CivilWarUs, () => Texts.CivilWarUsAbout, start: "12 APR 1861", end: "26 MAY 1865"),
            National("homestead-act", ["US"], () => Texts.HomesteadAct, () => Texts.HomesteadActAbout, start: "20 MAY 1862"),
            National("slavery-abolished-us", ["US"], () => Texts.SlaveryAbolishedUs, () => Texts.SlaveryAbolishedUsAbout, start: "6 DEC 1865"),
            National("ellis-island", ["US"], () => Texts.EllisIsland, () => Texts.EllisIslandAbout, start: "1 JAN 1892"),
            National("us-enters-ww1", ["US"], () => Texts.UsEntersWw1, () => Texts.UsEntersWw1About, start: "6 APR 1917"),
            National("suffrage-us", ["US"], () => Texts.SuffrageUs, () => Texts.SuffrageUsAbout, start: "18 AUG 1920"),
            National("immigration-act-1924", ["US"], () => Texts.ImmigrationAct1924, () => Texts.ImmigrationAct1924About, start: "26 MAY 1924"),
            National("pearl-harbor", ["US"], () => Texts.PearlHarbor, () => Texts.PearlHarborAbout, start: "7 DEC 1941"),
            National("kennedy", ["US"], () => Texts.Kennedy, () => Texts.KennedyAbout, start: "22 NOV 1963"),

            // ─── Canada ───────────────────────────────────────────────────────────
            National("confederation-ca", ["CA"], () => Texts.ConfederationCa, () => Texts.ConfederationCaAbout, start: "1 JUL 1867"),
            National("dominion-lands-act", ["CA"], () => Texts.DominionLandsAct, () => Texts.DominionLandsActAbout, start: "14 APR 1872"),
            National("last-spike", ["CA"], () => Texts.LastSpike, () => Texts.LastSpikeAbout, start: "7 NOV 1885"),
            National("klondike", ["CA"], () => Texts.Klondike, () => Texts.KlondikeAbout, start: "1896", end: "1899"),
            National("halifax-explosion", ["CA"], () => Texts.HalifaxExplosion, () => Texts.HalifaxExplosionAbout, start: "6 DEC 1917"),
            National("suffrage-ca", ["CA"], () => Texts.SuffrageCa, () => Texts.SuffrageCaAbout, start: "24 MAY 1918"),
            National("canada-enters-ww2", ["CA"], () => Texts.CanadaEntersWw2, () => Texts.CanadaEntersWw2About, start: "10 SEP 1939"),
            National("constitution-ca", ["CA"], () => Texts.ConstitutionCa, () => Texts.ConstitutionCaAbout, start: "17 APR 1982"),
        }
        .OrderBy(e => e.Sort)
        .ThenBy(e => e.Id, StringComparer.Ordinal),
    ];
}
