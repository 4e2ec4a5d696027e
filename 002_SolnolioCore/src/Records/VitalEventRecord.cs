using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolio.Core.Records;

/// <summary>
/// A vital event for timeline/map views. DateSort is a numeric sort key; DateMin/DateMax bound
/// uncertain dates. PlaceRecorded is the place's own rendering as the event cites it, which can
/// differ from the hierarchical place name.
/// </summary>
public sealed record VitalEventRecord(
    Guid PersonId,
    Guid EventId,
    string Type,           // BIRT | DEAT | ...
    string TypeName,
    bool IsDeath,
    bool IsSubstitute,
    string? DateValue,
    string? DatePhrase,
    int? DateSort,
    int? DateMin,
    int? DateMax,
    string? Place,
    string? PlaceRecorded,
    string? PlaceSecond = null,
    string? PlaceNote = null,
    string? PlaceUnion = null,
    // The event's own free text - what an unclassified EVEN or FACT was actually about.
    string? Description = null);

/// <summary>Query helpers shared by chip/timeline rendering.</summary>
public static class FamilyEvents
{
    /// <summary>
    /// Whether a family event belongs in a person's timeline/chips: a partner's event only when
    /// it is a death, any other relative's event always - in both cases only when it is dated
    /// within the person's lifetime.
    /// </summary>
    public static bool Includes(VitalEventRecord e, bool partner, VitalEventRecord? birth, VitalEventRecord? death) =>
        (e.IsDeath || !partner) && WithinLifetime(e, birth, death);

    /// <summary>
    /// Takes only the event's date fields, so its type and partner status play no part here.
    /// </summary>
    public static bool WithinLifetime(VitalEventRecord e, VitalEventRecord? birth, VitalEventRecord? death) =>
        WithinLifetime(e.DateSort, e.DateMin, e.DateMax, birth, death);

    /// <summary>
    /// Dated within the person's lifetime, per their BIRT/DEAT bounds (a birth's DateMin and a
    /// death's DateMax are used, so a year given without the day still counts the whole year).
    /// Undated events can't be placed within any lifetime and are excluded; an undated birth or
    /// death bound simply leaves that end of the range open.
    /// </summary>
    public static bool WithinLifetime(int? dateSort, int? dateMin, int? dateMax, VitalEventRecord? birth, VitalEventRecord? death)
    {
        // An undated event fails even when both bounds are open.
        if (dateSort is null)
        {
            return false;
        }
        // An event with only DateSort is treated as a single point, for example from = to =
        // DateSort.
        var from = dateMin ?? dateSort.Value;
        var to = dateMax ?? dateSort.Value;
        // Birth is widened to its earliest and death to its latest possible date, so ranges
        // overlap generously: an event spanning 100 to 200 still counts for a birth whose DateMin
        // is 150.
        var birthAt = birth?.DateMin ?? birth?.DateSort;
        var deathAt = death?.DateMax ?? death?.DateSort;
        // This is an overlap test, not containment; the event needs only some part of its range
        // inside the lifetime.
        return (birthAt is null || to >= birthAt.Value)
            && (deathAt is null || from <= deathAt.Value);
    }

    /// <summary>
    /// Whether a family event belongs among a person's lived events: with partners recorded,
    /// when it falls within at least one partner's lifetime; without any, whenever the event
    /// is dated.
    /// </summary>
    public static bool WhileAPartnerLived(int? dateSort, int? dateMin, int? dateMax, IReadOnlyList<(VitalEventRecord?, VitalEventRecord?)> partners) =>
        partners.Count > 0
            ? partners.Any(p => WithinLifetime(dateSort, dateMin, dateMax, p.Item1, p.Item2))
            : dateSort is not null;
}
