using System;
using System.Collections.Generic;

namespace Solnolio.Core.Settings;

/// <summary>
/// The open tabs of each open database, so Solnolio can pick up where the author
/// left off.
/// </summary>
public sealed class WorkspaceSettings
{
    /// <summary>Off leaves tabs to <see cref="SavedWorkspace"/> and keeps nothing new.</summary>
    public bool RememberTabs { get; set; } = true;

    /// <summary>Whether the tab bar shows at all.</summary>
    public bool ShowBar { get; set; } = true;

    /// <summary>
    /// Keyed per database; Save persists whatever keys are present.
    /// </summary>
    public Dictionary<string, SavedWorkspace> Saved { get; set; } = [];

    /// <summary>
    /// The arrangements the author has saved, shared by every database: a pairing
    /// is a way of working with people, not with one particular set of records.
    /// </summary>
    public List<SplitTemplate> Templates { get; set; } = [];
}

/// <summary>
/// One saved arrangement of a split: what it's called, what goes on each side, and
/// whether the two sides follow each other.
/// </summary>
public sealed class SplitTemplate
{
    /// <summary>A stable key, so a template can be renamed or deleted without its
    /// place changing.</summary>
    public string Id { get; set; } = "";

    public string Name { get; set; } = "";

    /// <summary>Saved data rather than the view's sections, so Workspaces need not
    /// reference the views that depend on it.</summary>
    public SplitTemplatePane Left { get; set; } = new();
    /// <summary>
    /// Like Left, defaults to a person pane.
    /// </summary>
    public SplitTemplatePane Right { get; set; } = new();
    public bool Linked { get; set; }
}

public sealed class SplitTemplatePane
{
    public string Section { get; set; } = "person";
    public bool OnlyPersons { get; set; }
    /// <summary>
    /// Null leaves the panels as they are when the template is applied.
    /// </summary>
    public SavedPanels? Panels { get; set; }
}

public sealed class SavedPanels
{
    /// <summary>
    /// Null means no choice recorded for that side, which SameAs treats as distinct from false.
    /// </summary>
    public bool? Left { get; set; }
    public bool? Right { get; set; }

    /// <summary>
    /// Null compares as different rather than throwing.
    /// </summary>
    public bool SameAs(SavedPanels other)
        => other is not null && Left == other.Left && Right == other.Right;

}

public sealed class SavedWorkspace
{
    public List<SavedTab> Tabs { get; set; } = [];

    /// <summary>Index into <see cref="Tabs"/>, clamped on restore.</summary>
    public int ActiveTab { get; set; }
}

public sealed class SavedTab
{
    public SavedPane Left { get; set; } = new();
    /// <summary>
    /// Null means the tab is not split.
    /// </summary>
    public SavedPane? Right { get; set; }
    public bool Linked { get; set; }
    /// <summary>
    /// Tells which side had focus; meaningful only when Right is set.
    /// </summary>
    public bool RightActive { get; set; }

    /// <summary>Sections the author has collapsed, by name, so they reopen as the
    /// author left them.</summary>
    public List<string> CollapsedPersonSections { get; set; } = [];
    public List<string> CollapsedFamilySections { get; set; } = [];
}

/// <summary>
/// One pane's own state. A split tab carries two of these, so where each side
/// stood is remembered per side.
/// </summary>
public sealed class SavedPane
{
    public string Section { get; set; } = "person";

    /// <summary>
    /// The record the pane showed; with Title and Name it lets the tab be labelled before the
    /// record loads.
    /// </summary>
    public Guid? RecordId { get; set; }
    public string? Title { get; set; }

    /// <summary>Used only when there is no database to ask for the name.</summary>
    public SavedName? Name { get; set; }

    /// <summary>Null unless this pane has a person in hand.</summary>
    public SavedTreeState? Tree { get; set; }

    /// <summary>Where each tree view stood. Old settings without it get the defaults.</summary>
    public SavedTreeView? TreeView { get; set; }

    /// <summary>Null unless this pane has a couple in hand.</summary>
    public SavedFamily? Family { get; set; }

    public string? PersonTab { get; set; }
    public SavedPeopleFilter? PeopleFilter { get; set; }
    public string? PeopleSearch { get; set; }
    public SavedSourceFilters? SourceFilters { get; set; }
    public SavedResearchFilters? ResearchFilters { get; set; }
    public SavedMediaFilters? MediaFilters { get; set; }
    public SavedPlaceFilters? PlaceFilters { get; set; }

    /// <summary>Which panels are open in each pane of this tab;
    /// key = pane key, value = shown. Null on a settings file written before this
    /// field — that pane keeps its layout.</summary>
    public Dictionary<string, SavedPanels>? Panels { get; set; }

    /// <summary>The lists open in each pane of this tab and where each was scrolled,
    /// for every tab - the author leaves a full list and comes back to it.
    /// An old settings file without it is a fresh state.
    /// </summary>
    public Dictionary<string, SavedListPlace>? Lists { get; set; }
}

/// <summary>One list's place: what the author had selected in it and where it was
/// scrolled to.</summary>
public sealed class SavedListPlace
{
    public List<Guid> Selected { get; set; } = [];
    public double ScrollX { get; set; }
    public double ScrollY { get; set; }

    /// <summary>Nothing worth remembering, so it is left out of the file.</summary>
    public bool IsEmpty() => Selected.Count == 0 && ScrollX == 0 && ScrollY == 0;
}

public sealed class SavedSourceFilters
{
    public string Search { get; set; } = "";
    public List<string> Types { get; set; } = [];
    /// <summary>The no-type choice, which Types cannot name.</summary>
    public bool NoType { get; set; }
    public Guid? RepositoryId { get; set; }
    public bool NoRepository { get; set; }
    public Guid? CollectionId { get; set; }
    public bool NoCollection { get; set; }
    public Guid? SourceId { get; set; }
    public string FromYear { get; set; } = "";
    public string ToYear { get; set; } = "";
    public string SourceText { get; set; } = "";
    public bool OnlyPersons { get; set; }

    /// <summary>
    /// Type order matters: the same types in another order compare as different.
    /// </summary>
    public bool SameAs(SavedSourceFilters other) =>
        other is not null && Search == other.Search && SourceText == other.SourceText
        && Types.SequenceEqual(other.Types) && NoType == other.NoType
        && RepositoryId == other.RepositoryId && NoRepository == other.NoRepository
        && CollectionId == other.CollectionId && NoCollection == other.NoCollection
        && FromYear == other.FromYear && ToYear == other.ToYear
        && SourceId == other.SourceId
        && OnlyPersons == other.OnlyPersons;
}

/// <summary>The research-state lists, remembered like the other record filters.</summary>
public sealed class SavedResearchFilters
{
    public string Search { get; set; } = "";
    public List<string> Statuses { get; set; } = [];
    public List<string> Priorities { get; set; } = [];
    public bool OnlyPersons { get; set; }

    /// <summary>
    /// Order-sensitive, as with the source filters.
    /// </summary>
    public bool SameAs(SavedResearchFilters other) =>
        other is not null && Search == other.Search
        && Statuses.SequenceEqual(other.Statuses)
        && Priorities.SequenceEqual(other.Priorities)
        && OnlyPersons == other.OnlyPersons;
}

public sealed class SavedMediaFilters
{
    public string Search { get; set; } = "";
    public List<string> Types { get; set; } = [];
    public bool OnlyUnlinked { get; set; }
    public Guid? CollectionId { get; set; }

    public bool SameAs(SavedMediaFilters other) =>
        other is not null && Search == other.Search
        && Types.SequenceEqual(other.Types)
        && OnlyUnlinked == other.OnlyUnlinked
        && CollectionId == other.CollectionId;
}

public sealed class SavedPlaceFilters
{
    public string Search { get; set; } = "";
    /// <summary>
    /// Defaults to "all" rather than empty, so an old file without it shows every place.
    /// </summary>
    public string Filter { get; set; } = "all";

    public bool SameAs(SavedPlaceFilters other) =>
        other is not null && Search == other.Search && Filter == other.Filter;
}

public sealed class SavedPeopleFilter
{
    /// <summary>
    /// An empty list applies no sex filter.
    /// </summary>
    public List<string> Sexes { get; set; } = [];
    /// <summary>Vital labels, any-of.</summary>
    public List<string> Labels { get; set; } = [];
    /// <summary>
    /// The excluded counterpart of Labels.
    /// </summary>
    public List<string> NotLabels { get; set; } = [];
    /// <summary>Person tags, any-of - the tags are toggles.</summary>
    public List<Guid> Tags { get; set; } = [];
    public List<Guid> NotTags { get; set; } = [];
    /// <summary>
    /// Stored alongside Tags and NoTags with no check on how they combine.
    /// </summary>
    public bool AnyTag { get; set; }
    public bool NoTags { get; set; }
}

public sealed class SavedFamily
{
    /// <summary>Which family this pane was showing.</summary>
    public Guid? CoupleId { get; set; }

    /// <summary>Which parent's card the pane was showing. Both null restores the
    /// family itself; one narrows to that parent alone, so a card focused on one
    /// person comes back as one, not as both.</summary>
    public Guid? Parent1Id { get; set; }
    public Guid? Parent2Id { get; set; }
}

/// <summary>
/// Which tree was open and what it was holding: the focus id, and chosen branches
/// as person guids.
/// </summary>
public sealed class SavedTreeState
{
    /// <summary>
    /// Default Guid when absent from the file.
    /// </summary>
    public Guid FocusId { get; set; }
    public List<SavedBranch> Branches { get; set; } = [];
}

/// <summary>Where a tree camera sat.</summary>
public sealed class SavedCamera
{
    public Guid FocusId { get; set; }

    /// <summary>Canvas units: the world is not the layout box, so it is kept apart.</summary>
    public double X { get; set; }
    public double Y { get; set; }
    /// <summary>
    /// Defaults to 1, so a camera missing a zoom opens unzoomed rather than at zero.
    /// </summary>
    public double Zoom { get; set; } = 1;
}

public sealed class SavedBranch
{
    public Guid PersonId { get; set; }
    /// <summary>
    /// Defaults to descendants when the file leaves it out.
    /// </summary>
    public string Direction { get; set; } = "descendants";
    /// <summary>Hidden under the focus rather than shown.</summary>
    public bool Hidden { get; set; }
}

/// <summary>
/// Tree view state: where each tree stood and how far the options panel was scrolled.
/// </summary>
public sealed class SavedTreeView
{
    /// <summary>Where each tree stands. Null on a settings file written before
    /// this - that tree keeps its layout.</summary>
    public SavedCamera? Chart { get; set; }
    public SavedCamera? Fan { get; set; }

    /// <summary>The conditions panel's scroll: where the list was, so a
    /// condition off the end can come into view.</summary>
    public double OptionsScroll { get; set; }
}

/// <summary>Components from an old library name, so a single name cell can be shown.</summary>
public sealed class SavedName
{
    public string? Prefix { get; set; }
    public string? Given { get; set; }
    public string? Nickname { get; set; }
    public string? SurnamePrefix { get; set; }
    public string? Surname { get; set; }
    public string? Suffix { get; set; }

    /// <summary>
    /// Copies each part as is, nulls included, so ToParts rebuilds the same parts.
    /// </summary>
    public static SavedName From(Names.NameParts name)
        => new()
        {
            Prefix = name.Prefix, Given = name.Given, Nickname = name.Nickname,
            SurnamePrefix = name.SurnamePrefix, Surname = name.Surname, Suffix = name.Suffix,
        };

    public Names.NameParts ToParts()
        => new(Prefix, Given, Nickname, SurnamePrefix, Surname, Suffix);
}
