using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One island as the table shows it: counts formatted, years as a range,
/// the written time as a DAY.
/// </summary>
public sealed class IslandRow : ObservableObject
{
    public IslandRow(Island island)
    {
        Island = island;
        // Capped: an island of 400 is still one group, and 400 chips is a
        // hundred metres of window. "+N more" says there are more.
        var chips = new List<IslandPersonChip>();
        // Only the first 12 people get chips; More accounts for the rest, so the two must change
        // together.
        chips.AddRange(island.Persons.Take(12).Select(p => new IslandPersonChip(
            p.Id, p.Name, IslandsViewModel.Life(p.BirthYear, p.DeathYear))));

        Persons = [.. chips];
    }

    public Island Island { get; }
    public bool IsOrphan => Island.IsOrphan;
    public bool IsGroup => !Island.IsOrphan;
    /// <summary>
    /// Assumes every island has at least one person; an empty list would throw here.
    /// </summary>
    public Guid FirstPerson => Island.Persons[0].Id;
    public IReadOnlyList<IslandPersonChip> Persons { get; }

    /// <summary>The lone person behind an orphan row — named plainly here.</summary>
    public IslandPersonChip Orphan => Persons[0];

    public string Title => Texts.Islands.Title(Island.Persons.Count);

    public string? Years
    {
        get
        {
            if (Island.FirstYear is not { } first) return null;
            // A single year, or a range whose ends match, prints as one year, e.g. 1850 and 1850
            // give "1850", not "1850–1850".
            return Island.LastYear is { } last && last != first ? $"{first}–{last}" : $"{first}";
        }
    }

    public bool HasYears => Years is not null;

    public string? Surnames => Island.Surnames.Count == 0
        ? null
        : string.Join(", ", Island.Surnames.Select(Count));

    public bool HasSurnames => Surnames is not null;

    public string? Places => Island.Places.Count == 0
        ? null
        : string.Join("; ", Island.Places.Select(Count));

    public bool HasPlaces => Places is not null;

    public string Added
    {
        get
        {
            var from = Day(Island.AddedFrom);
            var to = Day(Island.AddedTo);
            // The two timestamps are compared as formatted days, so two additions on the same
            // local day read as one date.
            return from == to
                ? Texts.Islands.AddedOn(from)
                : Texts.Islands.AddedBetween(from, to);
        }
    }

    /// <summary>
    /// For example, an island of 15 people shows 12 chips and a note for the other 3.
    /// </summary>
    public string? More => Island.Persons.Count > 12
        ? Texts.Islands.More(Island.Persons.Count - 12)
        : null;

    public bool HasMore => More is not null;

    /// <summary>
    /// An orphan row is one person, so counts are left out there, and a count of 1 is never shown
    /// in parentheses.
    /// </summary>
    private string Count(IslandCount count) => IsOrphan || count.Count == 1
        ? count.Text
        : $"{count.Text} ({count.Count:N0})";

    /// <summary>
    /// The machine's clock rendered in the machine's own zone — that is
    /// what the person adding the records recognises.
    /// </summary>
    private static string Day(long unixMs) =>
        System.DateTimeOffset.FromUnixTimeMilliseconds(unixMs).ToLocalTime()
            .ToString("d MMM yyyy", System.Globalization.CultureInfo.CurrentCulture);
}
