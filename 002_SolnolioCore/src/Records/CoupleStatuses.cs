/*
 * Works out and names how a couple stands from its type, an optional chosen value, dated status
 * events and partner deaths. Derive replays the events through FromEvents. An event divorce or
 * annulment then outranks everything, a chosen separation or end outranks deaths, and a death
 * outranks a chosen "ongoing".
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Records;

public static class CoupleStatuses
{
    public static IReadOnlyList<string> Chosen { get; } = ["ongoing", "separated", "ended"];

    public static IReadOnlyList<string> EventTypes { get; } = ["ENGA", "MARR", "DIVF", "DIV", "ANUL"];

    /// <summary>
    /// A null choice leaves the status to Derive, and any string outside Chosen is shown as it
    /// stands.
    /// </summary>
    public static string ChosenName(string status) => status switch
    {
        null => Texts.Couples.Automatic,
        "ongoing" => Texts.Couples.ChosenOngoing,
        "separated" => Texts.Couples.ChosenSeparated,
        "ended" => Texts.Couples.ChosenEnded,
        _ => status,
    };

    /// <summary>
    /// Any status not listed, Ongoing included, falls through to the ongoing text.
    /// </summary>
    public static string Name(CoupleStatus status) => status switch
    {
        CoupleStatus.Engaged => Texts.Couples.StatusEngaged,
        CoupleStatus.DivorceFiled => Texts.Couples.StatusDivorceFiled,
        CoupleStatus.Separated => Texts.Couples.StatusSeparated,
        CoupleStatus.Divorced => Texts.Couples.StatusDivorced,
        CoupleStatus.Annulled => Texts.Couples.StatusAnnulled,
        CoupleStatus.EndedByDeath => Texts.Couples.StatusEndedByDeath,
        CoupleStatus.Ended => Texts.Couples.StatusEnded,
        _ => Texts.Couples.StatusOngoing,
    };

    public static CoupleState Derive(
        string coupleType,
        string? chosen,
        IEnumerable<CoupleStatusEvent> events,
        IEnumerable<PartnerDeath> deaths)
    {
        var state = FromEvents(coupleType, events);
        // A divorce or annulment from the events is kept even when a chosen value or a death says
        // otherwise.
        if (state.Status is CoupleStatus.Divorced or CoupleStatus.Annulled)
        {
            return state;
        }

        switch (chosen)
        {
            case "separated":
                return new CoupleState(CoupleStatus.Separated, null, null, null, true);
            case "ended":
                return new CoupleState(CoupleStatus.Ended, null, null, null, true);
        }

        if (EndedByDeath(deaths) is { } ended)
        {
            return ended;
        }

        // With no choice, or one outside Chosen, the replayed event state stands.
        return chosen == "ongoing"
            ? new CoupleState(CoupleStatus.Ongoing, null, null, null, true)
            : state;
    }

    private static CoupleState FromEvents(string coupleType, IEnumerable<CoupleStatusEvent> events)
    {
        // Unknown codes are dropped. Undated engagements and marriages go first, dated events
        // follow by DateSort, and undated filings, divorces and annulments come last, with ties in
        // Step order. For example, an undated MARR and a dated DIV replay as MARR then DIV, giving
        // Divorced.
        var sequence = events
            .Select(e => (Event: e, Step: Step(e.Type)))
            .Where(e => e.Step >= 0)
            .OrderBy(e => e.Event.DateSort is not null ? 1 : e.Step > 1 ? 2 : 0)
            .ThenBy(e => e.Event.DateSort ?? 0)
            .ThenBy(e => e.Step);

        var state = CoupleState.Ongoing;
        // A couple typed "married" starts married, so its ENGA events are ignored until a divorce
        // or annulment.
        var married = coupleType == "married";
        foreach (var (e, _) in sequence)
        {
            switch (e.Type)
            {
                // An engagement counts only before marriage or after a divorce or annulment, and
                // it clears the married flag.
                case "ENGA" when state.Status == CoupleStatus.Ongoing && !married:
                case "ENGA" when state.Status is CoupleStatus.Divorced or CoupleStatus.Annulled:
                    state = With(CoupleStatus.Engaged, e);
                    married = false;
                    break;
                case "MARR":
                    state = CoupleState.Ongoing;
                    married = true;
                    break;
                // A filing only moves a state that compares at or below Engaged, so it cannot undo
                // a divorce or annulment.
                case "DIVF" when state.Status <= CoupleStatus.Engaged:
                    state = With(CoupleStatus.DivorceFiled, e);
                    break;
                case "DIV":
                    state = With(CoupleStatus.Divorced, e);
                    married = false;
                    break;
                case "ANUL":
                    state = With(CoupleStatus.Annulled, e);
                    married = false;
                    break;
            }
        }

        return state;
    }

    private static CoupleState? EndedByDeath(IEnumerable<PartnerDeath> deaths)
    {
        var unique = deaths.DistinctBy(d => d.PersonId).ToList();
        if (unique.Count == 0)
        {
            return null;
        }

        if (unique.Count == 1)
        {
            var only = unique[0];
            return new CoupleState(CoupleStatus.EndedByDeath, only.DateValue, only.DatePhrase, only.PersonId, false);
        }

        // Two or more distinct partners with any undated death, or with the first two dates equal,
        // give an end with no date or person, since who died first is unknown.
        if (unique.Any(d => d.DateSort is null) || unique[0].DateSort == unique[1].DateSort)
        {
            return new CoupleState(CoupleStatus.EndedByDeath, null, null, null, false);
        }

        // Otherwise the earliest death supplies the date and the partner.
        var first = unique.MinBy(d => d.DateSort)!;
        return new CoupleState(CoupleStatus.EndedByDeath, first.DateValue, first.DatePhrase, first.PersonId, false);
    }

    private static int Step(string type) => type switch
    {
        "ENGA" => 0,
        "MARR" => 1,
        "DIVF" => 2,
        "DIV" => 3,
        "ANUL" => 4,
        _ => -1,
    };

    private static CoupleState With(CoupleStatus status, CoupleStatusEvent e) =>
        new(status, e.DateValue, e.DatePhrase, null, false);
}
