using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolio.Core.Records;

/// <summary>
/// Ordering for the event-type pickers.
///
/// Grouped orders by section (GroupOf), then by SortOrder, name and code. MostUsed builds a
/// "most common" section ordered by frequency of use and then presents it grouped the same way.
/// </summary>
public static class EventTypeOrder
{
    /// <summary>
    /// MostUsed returns an empty section when fewer types than this are offered.
    /// </summary>
    private const int MinIndividualTypes = 12;
    private const int ShownCount = 6;

    /// <summary>The standard section a type belongs to - the group headings of the picker.</summary>
    public static EventTypeGroup GroupOf(EventTypeRecord type) =>
        type.IsAttribute ? EventTypeGroup.Facts
        : type.IsCouple ? EventTypeGroup.FamilyEvents
        : EventTypeGroup.Events;

    /// <summary>
    /// The name and code tie-breaks give a stable order when SortOrder values repeat.
    /// </summary>
    public static IReadOnlyList<EventTypeRecord> Grouped(IEnumerable<EventTypeRecord> types) =>
        [.. types.OrderBy(GroupOf).ThenBy(t => t.SortOrder).ThenBy(t => t.Name, StringComparer.CurrentCultureIgnoreCase).ThenBy(t => t.Code, StringComparer.Ordinal)];

    /// <summary>The starter set offered when a tree records no usage yet.</summary>
    public static IReadOnlyList<string> Defaults { get; } = ["BIRT", "BAPM", "MARR", "DEAT", "BURI", "CENS", "RESI", "OCCU"];

    /// <summary>
    /// A "most common" section: the types actually used before, most used first. When fewer than
    /// the shown count have been used, the section is filled up from the starter set. With too few
    /// types offered the section is empty. Each type appears once, under its usual standard section.
    /// </summary>
    public static IReadOnlyList<EventTypeRecord> MostUsed(IReadOnlyCollection<EventTypeRecord> offered, IReadOnlyDictionary<string, int> uses)
    {
        if (offered.Count < MinIndividualTypes)
        {
            return [];
        }

        // Only types with a positive use count qualify; ties in frequency fall back to section and
        // SortOrder so the cut at ShownCount is deterministic.
        var shown = offered
            .Where(t => uses.GetValueOrDefault(t.Code) > 0)
            .OrderByDescending(t => uses[t.Code])
            .ThenBy(GroupOf)
            .ThenBy(t => t.SortOrder)
            .Take(ShownCount)
            .ToList();
        // Padding follows the Defaults order, so with nothing used the section is BIRT, BAPM,
        // MARR, DEAT, BURI and CENS, as far as they are offered.
        foreach (var code in Defaults)
        {
            if (shown.Count >= ShownCount)
            {
                break;
            }
            // A default code missing from the offered types is skipped, so the section can end up
            // shorter than ShownCount.
            var type = offered.FirstOrDefault(t => t.Code == code);
            if (type is not null && !shown.Contains(type))
            {
                shown.Add(type);
            }
        }
        // The chosen six are regrouped, so frequency decides membership but not display order.
        return Grouped(shown);
    }
}
