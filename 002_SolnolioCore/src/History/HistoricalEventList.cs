/*
 * Builds a fixed, read-only catalog of past events for the rest of the program to read. Each entry
 * comes from one of two private factories. One marks the entry as world-wide and the other ties it
 * to a set of country codes. Both pass along an id, two delegates that produce the localized title
 * and description, a start date string and an optional end date string. The catalog sorts the
 * entries once, when the static property is first initialized, and callers only read the resulting
 * list.
 */
using Solnolio.Core.Localization;
using EventTexts = Solnolio.Core.Localization.Texts.HistoricalEvents;

namespace Solnolio.Core.History;

/// Catalog of historical events. Each entry is a point (or short) event in the past,
/// either global or tied to specific countries. Titles and descriptions come from the
/// localized HistoricalEvents texts; the catalog keeps only structural metadata
/// (id, scope, country codes, date range).
public static class HistoricalEventList
{
    /// <summary>
    /// Creates a world-wide event by fixing the scope to HistoricalScope.Global and giving it an
    /// empty country array, so every global entry carries zero country codes rather than null. The
    /// title and description are delegates, so the EventTexts property they wrap is read each time
    /// the delegate is invoked, not when the catalog is built. A call that omits end passes null,
    /// which is how single-point entries such as "moon-landing" are written. Dates are plain
    /// strings in three shapes seen in the list: "1346", "MAR 1917" and "20 JUL 1969".
    /// </summary>
    private static HistoricalEvent Global(string id, Func<string> title, Func<string> description, string start, string? end = null) =>
        new(id, HistoricalScope.Global, Array.Empty<string>(), title, description, start, end);

    /// <summary>
    /// Creates a country-bound event by fixing the scope to HistoricalScope.National and storing
    /// the given country array as passed. The array is not checked, so an empty or duplicated array
    /// would be accepted here. Entries shared by several countries list every code once in a single
    /// entry, for example "kalmar-union" with NO, SE and DK, rather than repeating the event per
    /// country. Like Global, it leaves end null when omitted and forwards the title and description
    /// delegates without invoking them.
    /// </summary>
    private static HistoricalEvent National(string id, string[] countries, Func<string> title, Func<string> description, string start, string? end = null) =>
        new(id, HistoricalScope.National, countries, title, description, start, end);

    /// <summary>
    /// Initialized once, on first use of the class. The entries are written in groups by scope and
    /// country. The collection expression spreads the sorted query into the list, so OrderBy and
    /// ThenBy run a single time and callers always see the sorted order, not the order of the
    /// groups above. OrderBy is stable and sorts on each event's Sort value. ThenBy compares ids
    /// with ordinal comparison, which gives a fixed order for entries with equal Sort values that
    /// does not depend on the current culture. If "occupation-no" and "occupation-dk" had the same
    /// Sort value, "occupation-dk" would come first, because 'd' sorts before 'n'. Ids are not
    /// checked for uniqueness here.
    /// </summary>
    public static IReadOnlyList<HistoricalEvent> Events { get; } =
    [
        .. new HistoricalEvent[]
        {
            // ─── Global ────────────────────────────────────────────────────────────
            Global("black-death", () => EventTexts.BlackDeath, () => EventTexts.BlackDeathAbout, start: "1346", end: "1353"),
            Global("thirty-years-war", () => EventTexts.ThirtyYearsWar, () => EventTexts.ThirtyYearsWarAbout, start: "23 MAY 1618", end: "24 OCT 1648"),
            Global("french-revolution", () => EventTexts.FrenchRevolution, () => EventTexts.FrenchRevolutionAbout, start: "5 MAY 1789", end: "9 NOV 1799"),
            Global("napoleonic-wars", () => EventTexts.NapoleonicWars, () => EventTexts.NapoleonicWarsAbout, start: "18 MAY 1803", end: "20 NOV 1815"),
            Global("year-without-summer", () => EventTexts.YearWithoutSummer, () => EventTexts.YearWithoutSummerAbout, start: "1816"),
            Global("revolutions-1848", () => EventTexts.Revolutions1848, () => EventTexts.Revolutions1848About, start: "1848"),
            Global("russian-revolution", () => EventTexts.RussianRevolution, () => EventTexts.RussianRevolutionAbout, start: "MAR 1917", end: "NOV 1917"),
            Global("ww1", () => EventTexts.Ww1, () => EventTexts.Ww1About, start: "28 JUL 1914", end: "11 NOV 1918"),
            Global("spanish-flu", () => EventTexts.SpanishFlu, () => EventTexts.SpanishFluAbout, start: "FEB 1918", end: "APR 1920"),
            Global("great-depression", () => EventTexts.GreatDepression, () => EventTexts.GreatDepressionAbout, start: "OCT 1929", end: "1939"),
            Global("ww2", () => EventTexts.Ww2, () => EventTexts.Ww2About, start: "1 SEP 1939", end: "2 SEP 1945"),
            Global("moon-landing", () => EventTexts.MoonLanding, () => EventTexts.MoonLandingAbout, start: "20 JUL 1969"),
            Global("berlin-wall", () => EventTexts.BerlinWall, () => EventTexts.BerlinWallAbout, start: "9 NOV 1989"),
            Global("september-11", () => EventTexts.September11, () => EventTexts.September11About, start: "11 SEP 2001"),
            Global("covid-19", () => EventTexts.Covid19, () => EventTexts.Covid19About, start: "11 MAR 2020", end: "5 MAY 2023"),

            // ─── Nordic shared (NO + SE + DK) ─────────────────────────────────────
            National("kalmar-union", ["NO", "SE", "DK"], () => EventTexts.KalmarUnion, () => EventTexts.KalmarUnionAbout, start: "1397", end: "1523"),
            National("great-northern-war", ["NO", "SE", "DK"], () => EventTexts.GreatNorthernWar, () => EventTexts.GreatNorthernWarAbout, start: "1700", end: "1721"),
            National("treaty-of-kiel", ["NO", "SE", "DK"], () => EventTexts.TreatyOfKiel, () => EventTexts.TreatyOfKielAbout, start: "14 JAN 1814"),

            // ─── NO + SE ──────────────────────────────────────────────────────────
            National("union-with-sweden", ["NO", "SE"], () => EventTexts.UnionWithSweden, () => EventTexts.UnionWithSwedenAbout, start: "4 NOV 1814"),
            National("union-dissolved", ["NO", "SE"], () => EventTexts.UnionDissolved, () => EventTexts.UnionDissolvedAbout, start: "7 JUN 1905"),

            // ─── Norway (some shared with DK) ─────────────────────────────────────
            National("reformation-no", ["NO"], () => EventTexts.ReformationNo, () => EventTexts.ReformationNoAbout, start: "1537"),
            National("confirmation-compulsory", ["NO", "DK"], () => EventTexts.ConfirmationCompulsory, () => EventTexts.ConfirmationCompulsoryAbout, start: "13 JAN 1736"),
            National("gunboat-war", ["NO", "DK"], () => EventTexts.GunboatWar, () => EventTexts.GunboatWarAbout, start: "16 AUG 1807", end: "14 JAN 1814"),
            National("constitution-no", ["NO"], () => EventTexts.ConstitutionNo, () => EventTexts.ConstitutionNoAbout, start: "17 MAY 1814"),
            National("restauration", ["NO"], () => EventTexts.Restauration, () => EventTexts.RestaurationAbout, start: "4 JUL 1825"),
            National("suffrage-no", ["NO"], () => EventTexts.SuffrageNo, () => EventTexts.SuffrageNoAbout, start: "11 JUN 1913"),
            National("occupation-no", ["NO"], () => EventTexts.OccupationNo, () => EventTexts.OccupationNoAbout, start: "9 APR 1940", end: "8 MAY 1945"),
            National("oil-no", ["NO"], () => EventTexts.OilNo, () => EventTexts.OilNoAbout, start: "DEC 1969"),
            National("july-22", ["NO"], () => EventTexts.July22, () => EventTexts.July22About, start: "22 JUL 2011"),

            // ─── Sweden only ──────────────────────────────────────────────────────
            National("gustav-vasa", ["SE"], () => EventTexts.GustavVasa, () => EventTexts.GustavVasaAbout, start: "6 JUN 1523"),
            National("reformation-se", ["SE"], () => EventTexts.ReformationSe, () => EventTexts.ReformationSeAbout, start: "1527"),
            National("finland-lost", ["SE"], () => EventTexts.FinlandLost, () => EventTexts.FinlandLostAbout, start: "17 SEP 1809"),
            National("famine-se", ["SE"], () => EventTexts.FamineSe, () => EventTexts.FamineSeAbout, start: "1867", end: "1869"),
            National("suffrage-se", ["SE"], () => EventTexts.SuffrageSe, () => EventTexts.SuffrageSeAbout, start: "1921"),
            National("dagen-h", ["SE"], () => EventTexts.DagenH, () => EventTexts.DagenHAbout, start: "3 SEP 1967"),
            National("palme", ["SE"], () => EventTexts.Palme, () => EventTexts.PalmeAbout, start: "28 FEB 1986"),

            // ─── Denmark only ─────────────────────────────────────────────────────
            National("reformation-dk", ["DK"], () => EventTexts.ReformationDk, () => EventTexts.ReformationDkAbout, start: "30 OCT 1536"),
            National("stavnsbaand", ["DK"], () => EventTexts.Stavnsbaand, () => EventTexts.StavnsbaandAbout, start: "20 JUN 1788"),
            National("first-schleswig-war", ["DK"], () => EventTexts.FirstSchleswigWar, () => EventTexts.FirstSchleswigWarAbout, start: "1848", end: "1851"),
            National("constitution-dk", ["DK"], () => EventTexts.ConstitutionDk, () => EventTexts.ConstitutionDkAbout, start: "5 JUN 1849"),
            National("second-schleswig-war", ["DK"], () => EventTexts.SecondSchleswigWar, () => EventTexts.SecondSchleswigWarAbout, start: "1 FEB 1864", end: "30 OCT 1864"),
            National("suffrage-dk", ["DK"], () => EventTexts.SuffrageDk, () => EventTexts.SuffrageDkAbout, start: "5 JUN 1915"),
            National("reunification-dk", ["DK"], () => EventTexts.ReunificationDk, () => EventTexts.ReunificationDkAbout, start: "15 JUN 1920"),
            National("occupation-dk", ["DK"], () => EventTexts.OccupationDk, () => EventTexts.OccupationDkAbout, start: "9 APR 1940", end: "5 MAY 1945"),
            National("ec-dk", ["DK"], () => EventTexts.EcDk, () => EventTexts.EcDkAbout, start: "1 JAN 1973"),

            // ─── United States ────────────────────────────────────────────────────
            National("revolutionary-war", ["US"], () => EventTexts.RevolutionaryWar, () => EventTexts.RevolutionaryWarAbout, start: "19 APR 1775", end: "3 SEP 1783"),
            National("independence-us", ["US"], () => EventTexts.IndependenceUs, () => EventTexts.IndependenceUsAbout, start: "4 JUL 1776"),
            National("war-of-1812", ["US"], () => EventTexts.WarOf1812, () => EventTexts.WarOf1812About, start: "18 JUN 1812", end: "17 FEB 1815"),
            National("civil-war-us", ["US"], () => EventTexts.CivilWarUs, () => EventTexts.CivilWarUsAbout, start: "12 APR 1861", end: "26 MAY 1865"),
            National("homestead-act", ["US"], () => EventTexts.HomesteadAct, () => EventTexts.HomesteadActAbout, start: "20 MAY 1862"),
            National("slavery-abolished-us", ["US"], () => EventTexts.SlaveryAbolishedUs, () => EventTexts.SlaveryAbolishedUsAbout, start: "6 DEC 1865"),
            National("ellis-island", ["US"], () => EventTexts.EllisIsland, () => EventTexts.EllisIslandAbout, start: "1 JAN 1892"),
            National("us-enters-ww1", ["US"], () => EventTexts.UsEntersWw1, () => EventTexts.UsEntersWw1About, start: "6 APR 1917"),
            National("suffrage-us", ["US"], () => EventTexts.SuffrageUs, () => EventTexts.SuffrageUsAbout, start: "18 AUG 1920"),
            National("immigration-act-1924", ["US"], () => EventTexts.ImmigrationAct1924, () => EventTexts.ImmigrationAct1924About, start: "26 MAY 1924"),
            National("pearl-harbor", ["US"], () => EventTexts.PearlHarbor, () => EventTexts.PearlHarborAbout, start: "7 DEC 1941"),
            National("kennedy", ["US"], () => EventTexts.Kennedy, () => EventTexts.KennedyAbout, start: "22 NOV 1963"),

            // ─── Canada ───────────────────────────────────────────────────────────
            National("confederation-ca", ["CA"], () => EventTexts.ConfederationCa, () => EventTexts.ConfederationCaAbout, start: "1 JUL 1867"),
            National("dominion-lands-act", ["CA"], () => EventTexts.DominionLandsAct, () => EventTexts.DominionLandsActAbout, start: "14 APR 1872"),
            National("last-spike", ["CA"], () => EventTexts.LastSpike, () => EventTexts.LastSpikeAbout, start: "7 NOV 1885"),
            National("klondike", ["CA"], () => EventTexts.Klondike, () => EventTexts.KlondikeAbout, start: "1896", end: "1899"),
            National("halifax-explosion", ["CA"], () => EventTexts.HalifaxExplosion, () => EventTexts.HalifaxExplosionAbout, start: "6 DEC 1917"),
            National("suffrage-ca", ["CA"], () => EventTexts.SuffrageCa, () => EventTexts.SuffrageCaAbout, start: "24 MAY 1918"),
            National("canada-enters-ww2", ["CA"], () => EventTexts.CanadaEntersWw2, () => EventTexts.CanadaEntersWw2About, start: "10 SEP 1939"),
            National("constitution-ca", ["CA"], () => EventTexts.ConstitutionCa, () => EventTexts.ConstitutionCaAbout, start: "17 APR 1982"),
        }
        .OrderBy(e => e.Sort)
        .ThenBy(e => e.Id, StringComparer.Ordinal),
    ];
}
