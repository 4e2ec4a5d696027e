using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.Graph;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One pane of the workspace: what it is showing, and whether it is the
/// active pane. The pane's runtime state lives in here rather than the window,
/// so there can be more than one of them and so that tabs can coexist.
/// </summary>
public partial class PaneViewModel : ViewModelBase
{
    /// <summary>
    /// Called with this pane when Activate runs; the workspace decides what becoming active means.
    /// </summary>
    readonly Action<PaneViewModel> _activate;
    readonly PageFactory? _pageFactory;

    /// <summary>The open page. Null while the pane is being laid out, or when the pane has no page factory.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPage))]
    public partial ViewModelBase? Page { get; private set; }

    /// <summary>
    /// Raised together with Page through NotifyPropertyChangedFor, so bindings on HasPage follow
    /// every change of Page.
    /// </summary>
    public bool HasPage => Page is not null;

    /// <summary>Which sections of this pane's pages are collapsed.</summary>
    public CollapsedSections CollapsedSections { get; }

    /// <summary>The section the pane shows; changing it makes a new page.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Title), nameof(SectionName))]
    AppSection section;

    /// <summary>The record the page shows, if it shows one.</summary>
    [ObservableProperty] Guid? recordId;

    /// <summary>The state of the tree on the page, kept with the pane so that coming back finds it as it was left. Null where the page has none.</summary>
    [ObservableProperty] SavedTreeState? treeState;

    /// <summary>How the tree on the page is viewed — the companion of <see cref="TreeState"/>, and kept the same way.</summary>
    [ObservableProperty] SavedTreeView? treeView;

    /// <summary>The family chosen on the tree, if any, kept with the rest of the tree's state.</summary>
    [ObservableProperty] FamilyKey? family;

    /// <summary>Which tab of the person page this pane is showing.</summary>
    [ObservableProperty] PersonTab personTab;

    /// <summary>What the Records list is narrowed to in this pane (the record types it lists, the tag it is narrowed to).</summary>
    [ObservableProperty]
    PeopleFilter peopleFilter = PeopleFilter.None;

    /// <summary>What the Records list has been searched with; in the pane, with the rest of what the list shows, so that it is still there when the user comes back to it.</summary>
    [ObservableProperty]
    string peopleSearch = "";

    /// <summary>What the Sources section filters its list by, carried with this pane so that going to a record and back
    /// does not forget what the list was looking for.</summary>
    [ObservableProperty]
    SavedSourceFilters? sourceFilters;

    /// <summary>What the Research page filters by, carried with this pane in the same way.</summary>
    [ObservableProperty]
    SavedResearchFilters? researchFilters;

    /// <summary>What the Media section filters by, carried with this pane in the same way.</summary>
    [ObservableProperty]
    SavedMediaFilters? mediaFilters;

    /// <summary>What the Places section filters by, carried with this pane in the same way.</summary>
    [ObservableProperty]
    SavedPlaceFilters? placeFilters;

    /// <summary>Where each list this pane has shown was left — its selection and scroll position — keyed by the list's name.</summary>
    [ObservableProperty]
    IReadOnlyDictionary<string, SavedListPlace> listPlaces = new Dictionary<string, SavedListPlace>();

    /// <summary>Whether each side panel of a section's page was left open, keyed by the section's id.</summary>
    [ObservableProperty]
    IReadOnlyDictionary<string, SavedPanels> panels = new Dictionary<string, SavedPanels>();

    /// <summary>Whether a side panel of the current section is open: what was remembered for it, or the device's default where nothing was.</summary>
    public bool PanelOpen(PagePanel panel, bool device) =>
        Panels.GetValueOrDefault(AppSections.Id(Section)) is { } saved
            ? panel == PagePanel.Left ? saved.Left ?? device : saved.Right ?? device
            : device;

    /// <summary>Remembers whether a side panel of the current section is open; nothing changes when that is already what is remembered.</summary>
    public void RememberPanel(PagePanel panel, bool open)
    {
        var id = AppSections.Id(Section);
        var old = Panels.GetValueOrDefault(id);
        // Only the named side is overwritten; the other side keeps what was remembered, or stays
        // null so that it follows the device default.
        var changed = new SavedPanels
        {
            Left = panel == PagePanel.Left ? open : old?.Left,
            Right = panel == PagePanel.Right ? open : old?.Right
        };
        // Comparing against the old entry keeps a repeated open or close from reassigning Panels
        // and sending a change notice for nothing.
        if (changed.SameAs(old)) return;

        // Copied and reassigned for the same reason as the list places: only a new instance makes
        // the Panels setter notify.
        var panels = new Dictionary<string, SavedPanels>(Panels);
        panels[id] = changed;
        Panels = panels;
    }

    public PaneViewModel(
        AppSection section,
        Action<PaneViewModel> activate,
        PageFactory? pageFactory = null,
        CollapsedSections? collapsedSections = null,
        Action<PaneViewModel>? restore = null)
    {
        _activate = activate;
        _pageFactory = pageFactory;
        CollapsedSections = collapsedSections ?? new CollapsedSections();

        // Written before Section is set: a record's own properties have to be in place before
        // Section's assignment creates its page.
        restore?.Invoke(this);

        // If the section equals the field's default value, the generated setter skips
        // OnSectionChanged, and no page is made by this assignment.
        Section = section;
        // When restore or a partial OnSectionChanged has already made a page, that page is kept.
        // Without a restore, a section equal to the default never raises OnSectionChanged, so this
        // is the only place its page gets made.
        Page ??= _pageFactory?.Invoke(this);
    }

    /// <summary>
    /// Lays the pane out from a template or a saved layout: replaces the page, applies the template's
    /// panels and filters, and shows the given record.
    /// </summary>
    internal void Lay(SplitTemplatePane template, Guid? recordId, string title, NameParts? name)
    {
        // The page being replaced.
        (Page as IDisposable)?.Dispose();
        // Page is cleared before anything else changes, so no handler raised by the steps below
        // reaches the disposed page.
        Page = null;

        var section = AppSections.FromId(template.Section);

        // The template's panel states, falling back to what was remembered for the section.
        if (template.Panels is { } panels)
        {
            var id = AppSections.Id(section);
            var current = Panels.GetValueOrDefault(id);
            var updated = new Dictionary<string, SavedPanels>(Panels);
            // A side the template leaves null keeps what was remembered for the section instead of
            // being reset.
            updated[id] = new SavedPanels
            {
                Left = panels.Left ?? current?.Left,
                Right = panels.Right ?? current?.Right
            };
            Panels = updated;
        }

        // Only the filter of the template's own section is touched; a template without OnlyPersons
        // clears that section's filter to null rather than leaving the old one.
        if (section == AppSection.Sources)
            SourceFilters = template.OnlyPersons ? new SavedSourceFilters { OnlyPersons = true } : null;
        else if (section == AppSection.Research)
            ResearchFilters = template.OnlyPersons ? new SavedResearchFilters { OnlyPersons = true } : null;

        // The record is shown before the page is made, because the factory reads RecordId,
        // RecordTitle and RecordName from this pane.
        ShowRecord(recordId, title, name);

        // Same Section means OnSectionChanged does not run, so the page has to be made here; a page
        // of a different section is made by OnSectionChanged when Section is set, which is all a
        // move between sections needs as well.
        if (Section == section)
            Page = _pageFactory?.Invoke(this);
        else
            Section = section;
    }

    /// <summary>The pane as a template: its section, whether its list is limited to persons, and the page's side panels.</summary>
    internal SplitTemplatePane ToTemplate() => new()
    {
        Section = AppSections.Id(Section),
        OnlyPersons = Section switch
        {
            AppSection.Research => ResearchFilters?.OnlyPersons ?? false,
            AppSection.Sources => SourceFilters?.OnlyPersons ?? false,
            _ => false
        },

        // The page's side panels, only when it has a state for either of them.
        Panels = Page is IPagePanels panels && (panels.LeftPanelOpen is not null || panels.RightPanelOpen is not null)
            ? new() { Left = panels.LeftPanelOpen, Right = panels.RightPanelOpen }
            : null
    };

    /// <summary>The remembered state of the list named by this string in this pane, if any.</summary>
    public SavedListPlace? ListPlace(string list) => ListPlaces.GetValueOrDefault(list);

    /// <summary>
    /// Records what the user has selected in a list, so that going away and coming back to the list finds the
    /// same selection. Nothing changes when the selection is what is already recorded.
    /// </summary>
    public void RememberSelection(string list, IReadOnlyList<Guid> selected)
    {
        var previous = ListPlace(list);
        // With nothing recorded, an empty selection is already what the list would restore, so no
        // empty entry is added; otherwise the selection is compared item by item and in order.
        if (previous is null ? selected.Count == 0 : previous.Selected.SequenceEqual(selected)) return;

        SetListPlace(list, new SavedListPlace
        {
            Selected = selected.ToList(),
            ScrollX = previous?.ScrollX ?? 0,
            ScrollY = previous?.ScrollY ?? 0
        });
    }

    /// <summary>
    /// Records how far the list named by this string is scrolled horizontally and vertically. Guarded in the
    /// same way as the selection: nothing changes when the position is what is already recorded.
    /// </summary>
    public void RememberScroll(string list, double x, double y)
    {
        var previous = ListPlace(list);
        // Scroll positions are compared exactly, so even a tiny change in either axis writes a new
        // entry.
        if (previous is null ? x == 0 && y == 0 : previous.ScrollX == x && previous.ScrollY == y) return;

        SetListPlace(list, new SavedListPlace
        {
            Selected = previous?.Selected ?? [],
            ScrollX = x,
            ScrollY = y
        });
    }

    void SetListPlace(string list, SavedListPlace place)
    {
        // The dictionary is copied and reassigned rather than changed in place, so the property
        // setter raises a change for ListPlaces; a mutation of the same instance would raise
        // nothing.
        var places = new Dictionary<string, SavedListPlace>(ListPlaces);
        // A place with no selection and no scroll is removed rather than stored, so ListPlaces
        // only holds lists that have something to restore.
        if (place.IsEmpty()) places.Remove(list);
        else places[list] = place;

        ListPlaces = places;
    }

    /// <summary>
    /// Shows the people who have a tag, making that the list's filter too, so that going back to the list of
    /// people keeps showing them.
    /// </summary>
    public void ShowPeopleWithTag(Guid tagId)
    {
        // The filter is set before Section, so a page made by the section change already sees the
        // tag filter.
        PeopleFilter = PeopleFilter.ForTag(tagId);
        Section = AppSection.Person;

        // The event is raised after the section change, whether or not the section was already
        // Person and a new page was made.
        PeopleListRequested?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Raised when the people with a tag are to be shown.</summary>
    public event EventHandler? PeopleListRequested;

    /// <summary>The title of the record the page shows, if it shows one; otherwise the tab is titled by the section's label.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(Title))]
    string? recordTitle;

    /// <summary>The name parts of the record the page shows, where it has them (a person's); null otherwise.</summary>
    [ObservableProperty]
    public partial NameParts? RecordName { get; private set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsActiveMarker))]
    bool isActive;

    /// <summary>The pane's side in a split view ("Left" or "Right"); "" for a pane that is not in one.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsActiveMarker), nameof(IsInSplit), nameof(PositionLabel))]
    string position = "";

    /// <summary>Whether this pane is one of a split view's two panes.</summary>
    public bool IsInSplit => Position is not "";

    /// <summary>
    /// Any Position other than "Left" or "Right" gets an empty label.
    /// </summary>
    public string PositionLabel => Position switch
    {
        "Left" => Texts.Workspace.PaneLeft,
        "Right" => Texts.Workspace.PaneRight,
        _ => ""
    };

    /// <summary>Whether the pane is marked as the active one: only in a split view, where there is another pane to tell it from.</summary>
    public bool ShowsActiveMarker => IsActive && IsInSplit;

    /// <summary>The other pane of the split, if any.</summary>
    [ObservableProperty]
    public partial PaneViewModel? Beside { get; internal set; }

    /// <summary>Whether this pane is the following one, as set by the workspace.</summary>
    [ObservableProperty]
    bool isFollowing;

    /// <summary>The label of the section the pane shows.</summary>
    public string SectionName => AppSections.Label(Section);

    /// <summary>The label naming whatever is in this pane: the record's title where there is one, the section's otherwise.</summary>
    public string Title => RecordTitle ?? AppSections.Label(Section);

    public void Activate() => _activate(this);

    /// <summary>
    /// Asks the workspace to open a new tab on a person, and reports whether it did.
    /// </summary>
    internal Func<Guid, bool>? NewTabOpener { get; set; }

    /// <summary>Whether this pane's workspace has anywhere to open a new tab, what the commands wait on.</summary>
    internal Func<bool>? CanOpenNewTab { get; set; }

    /// <summary>Whether there is anywhere to open a new tab from this one: a pane with no workspace has nowhere.</summary>
    public bool CanOpenInNewTab => CanOpenNewTab?.Invoke() ?? false;

    /// <summary>Opens a person in a new tab; false when there is nowhere to open it.</summary>
    public bool OpenInNewTab(Guid personId)
    {
        // The delegate is read once into a local, so a change to NewTabOpener between the null
        // check and the call cannot lead to a null invocation.
        var opening = NewTabOpener;
        return opening is not null && opening(personId);
    }

    /// <summary>Shows a record by its id alone, or no record; its page titles it once read.</summary>
    public void ShowRecord(Guid? recordId) => ShowRecord(recordId, "", null);

    /// <summary>Shows a record that has no name parts, or no record.</summary>
    public void ShowRecord(Guid? recordId, string title)
    {
        RecordId = recordId;
        RecordName = null;
        RecordTitle = title;
    }

    /// <summary>Shows a person, titled by their name.</summary>
    public void ShowPerson(Guid personId, NameParts name) =>
        ShowRecord(personId, PersonText.Name(name), name);

    /// <summary>
    /// Every field is written, so RecordName is cleared whenever the name passed in is null.
    /// </summary>
    public void ShowRecord(Guid? recordId, string title, NameParts? name)
    {
        RecordId = recordId;
        RecordName = name;
        RecordTitle = title;
    }

    /// <summary>The media item the media page is to show when it is opened.</summary>
    public Guid? MediaToShow { get; set; }

    /// <summary>Opens a media item in the Media section.</summary>
    public void OpenMedia(Guid mediaId)
    {
        MediaToShow = mediaId;
        Section = AppSection.Media;
    }

    /// <summary>
    /// Makes the page for the new section, disposing the old one.
    /// </summary>
    partial void OnSectionChanged(AppSection value)
    {
        // A pane built without a page factory keeps whatever page it has, so Page stays null until
        // one is assigned some other way.
        if (_pageFactory is null) return;

        (Page as IDisposable)?.Dispose();
        Page = _pageFactory(this);
    }
}
