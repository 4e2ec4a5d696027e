using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// One choice inside a merge's details — what each tree has, side by side, which to keep.
/// The tag is whatever the merge panel needs to act on the pick.
public sealed partial class MergeChoiceRow(string label, string? left, string? right, bool useRight, object? tag = null) : ObservableObject
{
    public string Label { get; } = label;
    public string? Left { get; } = left;
    public string? Right { get; } = right;
    public object? Tag { get; } = tag;

    /// <summary>A radio group unique to this row, so its left and right picks are exclusive.</summary>
    public string Group { get; } = Guid.NewGuid().ToString("N");

    [ObservableProperty, NotifyPropertyChangedFor(nameof(UseLeft))]
    public partial bool UseRight { get; set; } = useRight;

    /// <summary>
    /// Setting either side sets UseRight, and the attribute raises the change for UseLeft too, so
    /// both bindings stay in step.
    /// </summary>
    public bool UseLeft { get => !UseRight; set => UseRight = !value; }
}

public sealed partial class MergeNameRow : ObservableObject
{
    public MergeNameRow(Guid id, NameParts name, string kind, string from, bool preferred, string group)
    {
        Id = id;
        Name = name;
        Detail = kind + " · " + from;
        Group = group;
        IsPreferred = preferred;
    }

    public Guid Id { get; }
    public NameParts Name { get; }
    public string Detail { get; }
    /// <summary>
    /// Rows that share a group belong to one radio group, so only one name in it shows as
    /// preferred.
    /// </summary>
    public string Group { get; }

    [ObservableProperty]
    public partial bool IsPreferred { get; set; }
}

/// One of a duplicate's checked events, in the per-event refinement — paired or single,
/// with its default action. The row, the left/right parts, the match text and the
/// explanation come already localized; the panel only shows them.
public sealed partial class MergeEventRowViewModel : ObservableObject
{
    /// Picker options in MergeEventAction's order.
    public static IReadOnlyList<string> ActionNames { get; } =
    [
        Texts.Merge.CombineIntoOne,
        Texts.Merge.KeepBothPreferLeft,
        Texts.Merge.KeepBothPreferRight,
        Texts.Merge.KeepOnlyLeft,
        Texts.Merge.KeepOnlyRight,
    ];

    public MergeEventRowViewModel(MergeEventRow row, string label, string left,
        string right, string matchText, string note)
    {
        Row = row;
        Label = label;
        Left = left;
        Right = right;
        MatchText = matchText;
        Note = note;
        // The enum's value is used as the picker index, which relies on the order above.
        SelectedAction = (int)row.Default;
    }

    public MergeEventRow Row { get; }
    public string Label { get; }
    public string Left { get; }
    public string Right { get; }
    public string MatchText { get; }
    public bool Differs => Row.Match == MergeEventMatch.Differs;
    public string Note { get; }
    public bool IsPair => Row.IsPair;
    public bool IsSingle => !Row.IsPair;

    [ObservableProperty]
    public partial int SelectedAction { get; set; }

    public MergeEventAction Action => (MergeEventAction)SelectedAction;
}

/// A birth parent the two people disagree on. By default the other side's link is
/// disproved; choosing the right side disproves the kept link instead.
public sealed partial class MergeParentConflictRow : ObservableObject
{
    public MergeParentConflictRow(MergeBirthParentConflict conflict, string label,
        string left, string right)
    {
        Conflict = conflict;
        Label = label;
        Left = left;
        Right = right;
        Group = Guid.NewGuid().ToString("N");
    }

    public MergeBirthParentConflict Conflict { get; }
    public string Label { get; }
    public string Left { get; }
    public string Right { get; }
    public string Group { get; }
    public bool LookAlike => Conflict.LookAlike;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(UseLeft))]
    public partial bool UseRight { get; set; }

    public bool UseLeft { get => !UseRight; set => UseRight = !value; }
    /// <summary>
    /// By default the other side's link is disproved. Choosing the right side disproves the kept
    /// link, which gives null when there is none.
    /// </summary>
    public Guid? Disproved => UseRight ? Conflict.Keep?.LinkId : Conflict.Other.LinkId;
}

public sealed partial class MergeRelativeRow : ObservableObject
{
    /// <summary>
    /// The index into this list is stored in Decision: 0 means merge next, 1 decide later, 2 not
    /// the same person.
    /// </summary>
    public static IReadOnlyList<string> DecisionNames { get; } =
        [Texts.Merge.MergeNext, Texts.Merge.DecideLater, Texts.Merge.NotSamePerson];

    public MergeRelativeRow(MergeRelativePair pair, string role, NameParts left, string leftLife,
        NameParts right, string rightLife)
    {
        Pair = pair;
        Role = role;
        Left = left;
        LeftLife = leftLife;
        Right = right;
        RightLife = rightLife;
        // Possible matches default to deciding later. Likely and strong matches default to merging
        // next.
        Decision = pair.Match.Strength == DuplicateStrength.Possible ? 1 : 0;
    }

    public MergeRelativePair Pair { get; }
    public string Role { get; }
    /// <summary>
    /// Any strength that is neither likely nor strong is shown as possible.
    /// </summary>
    public string? StrengthText => Pair.Match.Strength switch
    {
        DuplicateStrength.Likely => Texts.Duplicates.Likely,
        DuplicateStrength.Strong => Texts.Duplicates.Strong,
        _ => Texts.Duplicates.Possible,
    };
    public NameParts Left { get; }
    public string LeftLife { get; }
    public NameParts Right { get; }
    public string RightLife { get; }

    [ObservableProperty]
    public partial int Decision { get; set; }
}
