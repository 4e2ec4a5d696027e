using System;
using System.Collections.Generic;
using Solnolio.Core.Dates;

namespace Solnolio.Core.Records;

/// <summary>One person's event as the health index reads it. Its date is read
/// through the same date columns as the timeline.</summary>
public sealed record ResearchFactEvent(
    Guid EventId,
    string Type,
    bool IsCouple,
    bool Occurred,
    string? DateValue,
    string? DatePhrase,
    int? DateSort,
    bool IsPreferred,
    bool HasPlace,
    int Citations,
    string? Country = null,
    IReadOnlyList<Guid>? Sources = null,
    bool PlaceLinked = false,
    bool IsAttribute = false,
    string? Value = null,
    IReadOnlyList<Guid>? Places = null)
{
    /// <summary>
    /// Parsed again on every read rather than stored, so record equality and with-copies compare
    /// only DateValue and DatePhrase, never the parsed columns. DateSort plays no part here, so a
    /// sort key that disagrees with DateValue is left as it is. Changing how the timeline reads
    /// dates through FromGedcom changes this event's date too.
    /// </summary>
    public DateColumns Date => DateColumns.FromGedcom(DateValue, DatePhrase);
}

/// <summary>One person's facts — the record slice the health index folds over.</summary>
public sealed record ResearchFacts(
    Guid PersonId,
    bool? Living,
    IReadOnlyList<ResearchFactEvent> Events,
    bool HasFather,
    bool HasMother,
    bool HasPartner,
    IReadOnlyList<ResearchFactName>? Names = null)
{
    /// <summary>The thresholds that decide whether someone counts as living.
    /// Defaults to <see cref="LivingRule.Default"/>.</summary>
    public LivingRule LivingRule { get; init; } = LivingRule.Default;
}

/// <summary>One known missing fact: a person, what's missing, and the row to read
/// from (the event whose date is unknown, or an attached source).</summary>
public sealed record ResearchGap(
    Guid PersonId,
    string Key,
    Guid? EventId = null,
    string? EventType = null,
    int? EventYear = null,
    Guid? SourceId = null,
    string? SourceTitle = null);
