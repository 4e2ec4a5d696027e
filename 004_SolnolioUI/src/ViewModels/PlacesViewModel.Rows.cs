using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;
using Avalonia;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A place in the gazetteer, as it stands at the chosen time -- its name for the chosen key,
/// where it is, and what it is used as around then.
/// </summary>
public sealed partial class PlaceRow : ViewModelBase
{
    /// <summary>
    /// Tree state defaults to off, so rows built for flat lists need not pass it.
    /// </summary>
    public PlaceRow(PlaceRecord record, string name, string around, string? ownName,
        string kind, int depth, bool needsLink, bool sameName, string otherNames,
        bool inTree = false, bool hasChildren = false, bool isOpen = false)
    {
        Record = record;
        Name = name;
        Around = around;
        OwnName = ownName;
        Kind = kind;
        Depth = depth;
        NeedsLink = needsLink;
        SameName = sameName;
        OtherNames = otherNames;
        InTree = inTree;
        HasChildren = hasChildren;
        IsOpen = isOpen;
    }

    public PlaceRecord Record { get; }
    public string Name { get; }
    public string Around { get; }
    /// <summary>The name this place goes by at the chosen time, if it has one then.</summary>
    public string? OwnName { get; }
    /// <summary>The classification (a county, a town, a parish, ...), when the place has one.</summary>
    public string Kind { get; }
    public int Depth { get; }
    public bool NeedsLink { get; }
    /// <summary>True when OwnName is the same as Name -- redundant to show again.</summary>
    public bool SameName { get; }
    /// <summary>The names this place goes by elsewhere in the text, when any.</summary>
    public string OtherNames { get; }
    /// <summary>Whether the place is part of the tree at the chosen date.</summary>
    public bool InTree { get; }
    /// <summary>Whether anything sits inside it -- only then does its disclosure triangle show.</summary>
    public bool HasChildren { get; }

    /// <summary>
    /// Changing IsOpen also raises a change for ToggleName, so the triangle's label follows without
    /// the view reading it again.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ToggleName))]
    public partial bool IsOpen { get; set; }

    public string ToggleName => IsOpen ? Texts.Places.HidePlacesWithin(Name) : Texts.Places.ShowPlacesWithin(Name);
    public Guid Id => Record.Id;
    public bool IsLinked => Record.Pack is not null;
    /// <summary>
    /// Each level of nesting moves the row right by 22, so a place at depth 2 sits 44 in from the
    /// left edge.
    /// </summary>
    public Thickness Indent => new(Depth * 22, 0, 0, 0);
    public bool HasAround => !string.IsNullOrEmpty(Around);
    /// <summary>
    /// Only null counts as no name here, so an empty OwnName still shows as a written form.
    /// </summary>
    public bool HasOwnName => OwnName is not null;
    /// <summary>
    /// Null rather than empty when there is no own name, so the view can hide the line.
    /// </summary>
    public string? WrittenAs => OwnName is null ? null : Texts.Places.WrittenAs(OwnName);
    /// <summary>
    /// Events counts the uses as an event place; Uses counts all uses. Both zero gives an empty
    /// label, and exactly one event of one use shows the single form. Otherwise the remainder is shown apart,
    /// e.g. 3 events of 5 uses reads as 3 and 2 other.
    /// </summary>
    public string Uses => Record.Events switch
    {
        0 when Record.Uses == 0 => "",
        1 when Record.Uses == 1 => Texts.Places.Uses(1),
        _ when Record.Events == Record.Uses => Texts.Places.Uses(Record.Events),
        _ => Texts.Places.UsesAndOther(Record.Events, Record.Uses - Record.Events),
    };
    public string KindText => Kind;
    public bool HasKind => !string.IsNullOrEmpty(Kind);
}

/// <summary>A name the place has had over the years, and the ranks around it at those times.</summary>
public sealed record PlaceHistoryRow(string Years, string Name, string What);

/// <summary>A name a historian uses for this place.</summary>
public sealed record PlaceNameRow(PlaceNameRecord Record, string Kind, string? Period)
{
    public Guid Id => Record.Id;
    public string Name => Record.Name;

    /// <summary>The name's kind, with the date it holds over when the name has one.</summary>
    public string KindText => Period is null ? Kind : Texts.Places.NameKindPeriod(Kind, Period);

    public string TakeAwayName => Texts.Places.TakeAway(Name);
    public string ChangeName => Texts.Places.ChangeOne(Name);
}

/// <summary>A parent a historian gave the place, or removes from it.</summary>
public sealed record PlaceParentRow(Guid Id, string Period, string Parent)
{
    public string TakeAwayName => Texts.Places.TakeAway(Parent);
}

/// <summary>One edge we can make from a packed place -- which line it names, and a label for it.</summary>
public sealed record PlaceLineOption(PackRef Reference, string Name, int UntilKey)
{
    /// <summary>
    /// Set through init so one option in a PlaceLineChoice can be marked while the rest keep false.
    /// </summary>
    public bool IsSuggested { get; init; }
}

public sealed record PlaceSuggestion(PackRef Reference, string Name, string Text, string Action);

/// <summary>More than one edge would fit, so we put the question back to the historian.</summary>
public sealed record PlaceLineChoice(string Question, IReadOnlyList<PlaceLineOption> Options);
