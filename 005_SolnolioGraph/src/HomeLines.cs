using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core;

namespace Solnolio.Graph;

/// <summary>One person's mark against the home's lines.</summary>
public readonly record struct HomeMark(Kinship Kinship, byte Lines, bool IsUncertain)
{
    /// <summary>
    /// All fields are zero: the Kinship default, an empty line mask and not uncertain. Of returns
    /// this same value for anyone without a mark.
    /// </summary>
    public static HomeMark None => default;

    /// <summary>True for the direct line — not the collateral kin.</summary>
    public bool IsDirectLine => Kinship is Kinship.Home or Kinship.Ancestor or Kinship.Descendant;

    /// <summary>True for kin in the blood of the home (direct line or collateral blood kin).</summary>
    public bool IsBlood => IsDirectLine || Kinship is Kinship.Blood;
}

/// <summary>
/// A home's lines: the line heads and each person's mark against them.
/// </summary>
public sealed class HomeLines
{
    private readonly Dictionary<Guid, HomeMark> _marks;

    /// <summary>
    /// LineCount should match the LineHeads count, and mark bits should stay below it. AllLines
    /// shifts by LineCount, so 4 lines give 0b1111 = 15, and 8 lines give 255, the most a byte mask
    /// holds.
    /// </summary>
    internal HomeLines(
        Guid? homeId,
        int lineCount,
        IReadOnlyList<Guid?> lineHeads,
        Dictionary<Guid, HomeMark> marks)
    {
        HomeId = homeId;
        LineCount = lineCount;
        LineHeads = lineHeads;
        // The dictionary is stored as passed, not copied, so later changes to it show through Of.
        _marks = marks;
    }

    /// <summary>The home person, or null when there is no home.</summary>
    public Guid? HomeId { get; }

    /// <summary>The number of lines.</summary>
    public int LineCount { get; }

    /// <summary>The bitmask with one bit per line.</summary>
    public byte AllLines => (byte)((1 << LineCount) - 1);

    /// <summary>Generations from the home person up to a line's head.</summary>
    public static int Generations(int lineCount) => lineCount switch { <= 2 => 1, <= 4 => 2, _ => 3 };

    /// <summary>
    /// The supported line count — 2, 4, or 8; anything above four
    /// reckons eight.
    /// </summary>
    public static int NormalizeLineCount(int lineCount) => lineCount switch { <= 2 => 2, <= 4 => 4, _ => 8 };

    /// <summary>The head of each line.</summary>
    public IReadOnlyList<Guid?> LineHeads { get; }

    /// <summary>One person's mark (the default mark when the person has none).</summary>
    public HomeMark Of(Guid personId) => _marks.GetValueOrDefault(personId);

    /// <summary>
    /// No home: four empty line heads and no marks.
    /// </summary>
    public static HomeLines Empty { get; } = new(
        null, 4, [null, null, null, null], new Dictionary<Guid, HomeMark>());
}
