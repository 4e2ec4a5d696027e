/*
 * Holds one person's part in one event and derives views from it, such as whether it is principal,
 * dated or shown on sheets. InLifeOrder sorts a life's events by LifeKey, then TypeOrder, then Id,
 * so ties always come out in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolio.Core.Records;

/// <summary>
/// One person's part in one event.
/// </summary>
public sealed record PersonEventRecord(
    Guid Id,
    string Type,
    string TypeName,
    int TypeOrder,
    bool IsAttribute,
    bool Occurred,
    string? Value,
    string? Descriptor,
    string? Description,
    string? DateValue,
    string? DatePhrase,
    int? DateSort,
    string? Place,
    string? PlaceRecorded,
    string? PlaceDetail,
    string? Role,
    string? RoleName,
    string? RolePhrase,
    string? Age,
    bool IsPreferred,
    Guid? CoupleId,             // the marriage it belongs to, when it is that kind
    RecordPerson? Partner,      // the other half of the marriage, when it has one
    IReadOnlyList<RecordPerson>? Principals,
    string? Cause,
    string? Confidence,
    int Citations,
    double? PlaceLatitude = null,
    double? PlaceLongitude = null,
    IReadOnlyList<RecordPerson>? Others = null,
    string? PlaceSecond = null,
    string? PlaceNote = null,
    string? PlaceUnion = null,
    string? PlaceCountry = null,
    IReadOnlyList<Guid>? PlaceLine = null,
    string? Position = null)
{
    /// <summary>
    /// A null Others becomes an empty list, so callers can loop without a null check.
    /// </summary>
    public IReadOnlyList<RecordPerson> OtherParticipants => Others ?? Array.Empty<RecordPerson>();

    public bool IsPrincipal => Role == "_PRIN";

    /// <summary>An event recorded as not having happened stays off printed sheets.</summary>
    public bool VisibleInSheets => Occurred;

    /// <summary>
    /// Either an exact value or a free phrase counts as a date.
    /// </summary>
    public bool HasDate => DateValue is not null || DatePhrase is not null;

    public VitalCandidate Vital => new(Type, HasDate, IsPreferred, DateSort);

    public static IReadOnlyList<PersonEventRecord> InLifeOrder(IEnumerable<PersonEventRecord> events)
        => events
            .OrderBy(LifeKey)
            .ThenBy(e => e.TypeOrder)
            .ThenBy(e => e.Id)
            .ToList();

    /// <summary>
    /// Dated events use their DateSort. Any int fits strictly between long.MinValue and
    /// long.MaxValue - 1, so undated births go before every dated event, and undated deaths go
    /// last. Other undated events go just before undated deaths.
    /// </summary>
    private static long LifeKey(PersonEventRecord e)
    {
        if (e.DateSort is { } sort) return sort;
        if (VitalEvents.Birth.Contains(e.Type) || VitalEvents.BirthSubstitutes.Contains(e.Type))
            return long.MinValue;
        if (VitalEvents.Death.Contains(e.Type) || VitalEvents.DeathSubstitutes.Contains(e.Type))
            return long.MaxValue;
        return long.MaxValue - 1;
    }
}
