/*
 * Display models for one candidate duplicate pair. The person cards and evidence chips are
 * immutable records. DuplicatePairRow keeps the DuplicateMatch and copies its not-same flag into
 * an observable property, so the screen can toggle it and see IsOpen follow.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

// One candidate pair as the screen shows it: the two people with their life lines, and the
// evidence behind the score.
public sealed record DuplicatePersonCard(
    Guid Id,
    NameParts Name,
    string? Life,
    string? BirthLine,
    string? DeathLine)
{
    public bool HasLife => Life is not null;
    public bool HasBirth => BirthLine is not null;
    public bool HasDeath => DeathLine is not null;

    // no birth line and no death line at all
    public bool HasNothing => BirthLine is null && DeathLine is null;
}

public sealed record DuplicateEvidenceChip(string Text, bool IsFor)
{
    /// <summary>
    /// Redeclared with only a getter and set from the positional parameter, so a with expression
    /// cannot change IsFor.
    /// </summary>
    public bool IsFor { get; } = IsFor;

    public bool IsAgainst => !IsFor;
}

public sealed partial class DuplicatePairRow : ObservableObject
{
    public DuplicatePairRow(
        DuplicateMatch match,
        DuplicatePersonCard first,
        DuplicatePersonCard second,
        IReadOnlyList<DuplicateEvidenceChip> evidence)
    {
        Match = match;
        First = first;
        Second = second;
        Evidence = evidence;
        // The match's flag is read only here, and after that the row's property changes on its
        // own, separately from Match.
        IsMarkedNotSame = match.IsMarkedNotSame;
    }

    public DuplicateMatch Match { get; }

    public DuplicatePersonCard First { get; }
    public DuplicatePersonCard Second { get; }
    public IReadOnlyList<DuplicateEvidenceChip> Evidence { get; }

    /// <summary>
    /// Any strength other than Strong or Likely, including an unnamed enum value, is shown as
    /// Possible.
    /// </summary>
    public string StrengthText => Match.Strength switch
    {
        DuplicateStrength.Strong => Texts.Duplicates.Strong,
        DuplicateStrength.Likely => Texts.Duplicates.Likely,
        _ => Texts.Duplicates.Possible,
    };

    public bool IsStrong => Match.Strength == DuplicateStrength.Strong;
    public string ScoreTip => Texts.Duplicates.ScoreTip(Match.Score);

    /// <summary>
    /// IsOpen is computed and raises no notification itself, so a change here also announces
    /// IsOpen.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsOpen))]
    public partial bool IsMarkedNotSame { get; set; }

    public bool IsOpen => !IsMarkedNotSame;
}
