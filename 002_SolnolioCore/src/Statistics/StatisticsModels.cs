using Solnolio.Core.Names;

namespace Solnolio.Core.Statistics;

/// <summary>A label + count pair surfaced in leaderboard-style results (surnames, given names, publishers, ...).</summary>
public sealed record RankedItem(string Key, string Label, int Count);

/// <summary>A place (record-based or free-text) plus the number of qualifying events at that place.</summary>
public sealed record PlaceCount(Guid? PlaceId, string Text, int Count);

/// <summary>A person as the statistics layer sees them: identity, sex, name parts, and birth/death dates.</summary>
public sealed record StatPersonRef(Guid Id, string Sex, NameParts Name, StatDate Birth, StatDate Death, bool IsDeceased);

/// <summary>One person-keyed measurement (age, parity, spacing, duration, ...).</summary>
public sealed record PersonFigure(StatPersonRef Person, int Value, bool IsApproximate = false);

/// <summary>One couple-keyed measurement (marriage age, parity, spacing).</summary>
public sealed record FamilyFigure(Guid? CoupleId, StatPersonRef Partner1, StatPersonRef Partner2, int Value, bool IsApproximate = false);

/// <summary>One row of an event's decade trend: how many recorded births and deaths fell in that decade.</summary>
public readonly record struct DecadeCount(int Decade, int Births, int Deaths);

/// <summary>One row of a value's decade trend: mean and median of the feed-in values recorded in that decade.</summary>
public readonly record struct DecadeValue(int Decade, double Average, double Median, int Count);

/// <summary>Mean and median of a (sub-)cohort's age at death. Count reflects only recorded values.</summary>
public sealed record AgeSummary(int Count, double? Average, double? Median)
{
    /// <summary>
    /// Result for a cohort with no recorded ages. Average and median stay null rather than zero, so
    /// an empty cohort can't be read as an average age of 0. One instance is created and shared.
    /// Because records compare by value, any new AgeSummary(0, null, null) equals None, so callers
    /// can test against it with ==.
    /// </summary>
    public static AgeSummary None { get; } = new(0, null, null);
}
