/*
 * Keeps one workspace tab's panes in step: a left pane always exists, Split adds a right pane, and
 * CloseSplit removes it. Each pane is built by NewPane, which subscribes OnPaneChanged so that
 * title changes re-raise Title. While the tab is linked, the left pane's record changes are copied
 * to the right pane, and changes to persisted pane properties raise StateChanged. Save snapshots
 * the tab into a SavedTab. Restore rebuilds it by creating the left pane from saved data, then
 * splitting, linking and activating in that order. Both panes share one CollapsedSections
 * instance.
 */
using System;
using System.ComponentModel;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using Solnolio.Graph;

namespace Solnolio.UI.ViewModels;

/// <summary>Two panes worth of layout: a workspace keeps one visible on its own, and splitting places a second pane beside
/// the first. When the two are linked the second follows the first's record; once the link is broken each shows its own
/// record.</summary>
public partial class WorkspaceTabViewModel : ViewModelBase
{
    /// <summary>
    /// May be null through the public constructor's default. It is handed to every pane that
    /// NewPane creates.
    /// </summary>
    private readonly PageFactory _pageFactory;

    public WorkspaceTabViewModel(AppSection section, PageFactory pageFactory = null) : this(section, pageFactory, null)
    {
    }

    /// <summary>Which sections are collapsed, shared by both panes and saved with the tab.</summary>
    public CollapsedSections CollapsedSections { get; } = new();

    /// <summary>
    /// Collapsed sections are loaded before the Changed handler is attached, so anything Load
    /// raises is not forwarded as StateChanged.
    /// </summary>
    private WorkspaceTabViewModel(AppSection section, PageFactory pageFactory, SavedTab saved)
    {
        // Must be assigned before NewPane runs below, because NewPane reads it.
        _pageFactory = pageFactory;
        if (saved is not null)
        {
            CollapsedSections.Load(saved.CollapsedPersonSections, saved.CollapsedFamilySections);
        }
        CollapsedSections.Changed += (_, _) => Changed();
        Left = NewPane(section, saved?.Left);
        // Set directly rather than through Activate, which would dereference the still-null
        // ActivePane.
        ActivePane = Left;
        Left.IsActive = true;
    }

    public event EventHandler StateChanged;

    public PaneViewModel Left { get; }

    /// <summary>
    /// IsSplit, Title and TitleJoiner are all computed from Right, so they are re-notified with it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsSplit), nameof(Title), nameof(TitleJoiner))]
    public partial PaneViewModel Right { get; private set; }

    [ObservableProperty]
    public partial bool IsLinked { get; private set; }

    [ObservableProperty]
    public partial PaneViewModel ActivePane { get; private set; }

    public bool IsSplit => Right is not null;

    /// <summary>True while the workspace tab itself is the foreground tab.</summary>
    [ObservableProperty]
    public partial bool IsSelected { get; internal set; }

    /// <summary>The headers of the tab's panes joined together — one pane's own header on its own, what heads the tab in a
    /// split.</summary>
    public string Title => Right is null ? Left.Title : $"{Left.Title}{TitleJoiner}{Right.Title}";

    /// <summary>
    /// With left title "A" and right title "B", Title becomes "A / B". Unsplit, the joiner is null
    /// and Title is just the left title.
    /// </summary>
    public string TitleJoiner => Right is null ? null : " / ";


    public void Split() => Split(null);

    /// <summary>
    /// A fresh split reuses the left pane's section, while a restore takes the section from the
    /// saved id. The new pane ends up active, so Restore re-activates afterwards.
    /// </summary>
    private void Split(SavedPane saved)
    {
        // Splitting an already split tab does nothing.
        if (Right is not null)
        {
            return;
        }
        Left.Position = "Left";
        var right = NewPane(saved is null ? Left.Section : AppSections.FromId(saved.Section), saved);
        right.Position = "Right";
        Right = right;
        Left.Beside = right;
        right.Beside = Left;
        Activate(right);
        Changed();
    }

    public void CloseSplit()
    {
        if (Right is null)
        {
            return;
        }
        // Unsubscribing first stops the discarded pane from updating this tab.
        Right.PropertyChanged -= OnPaneChanged;
        Right.Beside = null;
        Left.Beside = null;
        Right = null;
        IsLinked = false;
        Left.Position = "";
        // Right is already null here, but ActivePane still holds the old right pane, so Activate
        // clears its IsActive flag.
        Activate(Left);
        Changed();
    }

    /// <param name="keepSection">Keep the right pane's section even when it matches the left pane's.</param>
    public void SetLinked(bool linked, bool keepSection = false)
    {
        // No-op when unsplit or unchanged, so repeating a call does not re-copy the record.
        if (Right is null || linked == IsLinked)
        {
            return;
        }
        IsLinked = linked;
        Right.IsFollowing = linked;
        // Linking two panes on the same section moves the right one to Sources. Apply and Restore
        // pass keepSection so a saved section survives.
        if (linked && !keepSection && Right.Section == Left.Section)
        {
            Right.Section = AppSection.Sources;
        }
        if (linked)
        {
            // Copies the left pane's current record at once; later changes arrive through
            // OnPaneChanged.
            Right.ShowRecord(Left.RecordId, Left.RecordTitle, Left.RecordName);
        }
        Changed();
    }

    public void Activate(PaneViewModel pane)
    {
        // Ignores panes this tab does not hold, such as a right pane after CloseSplit.
        if (pane != Left && pane != Right) { return; }
        if (ActivePane != pane)
        {
            ActivePane.IsActive = false;
            ActivePane = pane;
            pane.IsActive = true;
            Changed();
        }
    }

    /// <summary>Split this workspace into the arrangement a saved template describes, with both panes laid out around the
    /// record the active pane had open.</summary>
    public void Apply(SplitTemplate template)
    {
        // The record is captured before Split, because Split makes the right pane active.
        var active = ActivePane;
        var recordId = active.RecordId;
        var recordTitle = active.RecordTitle;
        var record = active.RecordName;
        Split();
        // Unlinking first keeps the left pane's Lay from pushing its record into the right pane
        // mid-layout. Relinking afterwards with keepSection preserves the template's right
        // section.
        SetLinked(false);
        Left.Lay(template.Left, recordId, recordTitle, record);
        Right.Lay(template.Right, recordId, recordTitle, record);
        SetLinked(template.Linked, true);
        Activate(Left);
        Changed();
    }

    /// <summary>
    /// Returns null when unsplit. Each call generates a new id.
    /// </summary>
    public SplitTemplate ToTemplate(string name) => Right is null ? null : new SplitTemplate
    {
        Id = Solnolio.Core.Ids.New().ToString("D"),
        Name = name.Trim(),
        Left = Left.ToTemplate(),
        Right = Right.ToTemplate(),
        Linked = IsLinked
    };

    /// <summary>
    /// RightActive is true only when split with the right pane active.
    /// </summary>
    public SavedTab Save() => new()
    {
        Left = SavePane(Left),
        Right = Right is null ? null : SavePane(Right),
        Linked = IsLinked,
        RightActive = Right is not null && ActivePane == Right,
        CollapsedPersonSections = CollapsedSections.Save(),
        CollapsedFamilySections = CollapsedSections.SaveFamily()
    };

    public static WorkspaceTabViewModel Restore(SavedTab saved, PageFactory pageFactory = null)
    {
        // Passing saved lets the left pane restore its own state through the callback wired in
        // NewPane.
        var tab = new WorkspaceTabViewModel(AppSections.FromId(saved.Left.Section), pageFactory, saved);
        if (saved.Right is { } right)
        {
            tab.Split(right);
            // When linked, this replaces the right pane's saved record with the left pane's
            // record.
            tab.SetLinked(saved.Linked, true);
            tab.Activate(saved.RightActive ? tab.Right : tab.Left);
        }
        return tab;
    }

    /// <summary>
    /// Title and Name are kept only with a record id. Empty search, panels and lists are stored as
    /// null, and Overview is stored as null. Other tabs are stored as their lowercase name. Panels
    /// and lists are copied into new dictionaries.
    /// </summary>
    private static SavedPane SavePane(PaneViewModel pane) => new()
    {
        Section = AppSections.Id(pane.Section),
        RecordId = pane.RecordId,
        Title = pane.RecordId == null ? null : pane.RecordTitle,
        Name = pane.RecordId == null || pane.RecordName == null ? null : SavedName.From(pane.RecordName),
        Tree = pane.TreeState,
        TreeView = pane.TreeView,
        Family = pane.Family is { } family
            ? new SavedFamily { CoupleId = family.CoupleId, Parent1Id = family.Parent1Id, Parent2Id = family.Parent2Id }
            : null,
        PersonTab = pane.PersonTab == PersonTab.Overview ? null : pane.PersonTab.ToString().ToLowerInvariant(),
        PeopleFilter = pane.PeopleFilter.Save(),
        PeopleSearch = pane.PeopleSearch.Length == 0 ? null : pane.PeopleSearch,
        SourceFilters = pane.SourceFilters,
        ResearchFilters = pane.ResearchFilters,
        MediaFilters = pane.MediaFilters,
        PlaceFilters = pane.PlaceFilters,
        Panels = pane.Panels.Count == 0 ? null : new System.Collections.Generic.Dictionary<string, SavedPanels>(pane.Panels),
        Lists = pane.ListPlaces.Count == 0 ? null : new System.Collections.Generic.Dictionary<string, SavedListPlace>(pane.ListPlaces)
    };

    /// <summary>
    /// Maps the nulls from SavePane back to an empty search and empty dictionaries. The record is
    /// shown last, after the rest of the state is in place.
    /// </summary>
    private static void RestorePane(PaneViewModel pane, SavedPane saved)
    {
        pane.TreeState = saved.Tree;
        pane.TreeView = saved.TreeView;
        pane.Family = FamilyOf(saved.Family);
        pane.PersonTab = PersonTabOf(saved.PersonTab);
        pane.PeopleFilter = PeopleFilter.From(saved.PeopleFilter);
        pane.PeopleSearch = saved.PeopleSearch ?? "";
        pane.SourceFilters = saved.SourceFilters;
        pane.ResearchFilters = saved.ResearchFilters;
        pane.MediaFilters = saved.MediaFilters;
        pane.PlaceFilters = saved.PlaceFilters;
        pane.Panels = saved.Panels ?? new();
        pane.ListPlaces = saved.Lists ?? new();
        pane.ShowRecord(saved.RecordId, TitleOf(saved), NameOf(saved));
    }

    /// <summary>
    /// The name is dropped whenever the title is, so a name never appears without a record id and a
    /// non-blank title.
    /// </summary>
    private static string TitleOf(SavedPane saved) => saved.RecordId != null && !string.IsNullOrWhiteSpace(saved.Title) ? saved.Title : null;
    private static NameParts NameOf(SavedPane saved) => TitleOf(saved) is null ? null : saved.Name?.ToParts();

    /// <summary>
    /// Parsing ignores case. IsDefined rejects numeric strings that TryParse accepts, and anything
    /// invalid falls back to Overview.
    /// </summary>
    private static PersonTab PersonTabOf(string saved)
        => Enum.TryParse(saved, true, out PersonTab tab) && Enum.IsDefined(tab) ? tab : PersonTab.Overview;

    /// <summary>
    /// A key is built only when the couple id or the first parent id is present; a second parent
    /// alone yields null.
    /// </summary>
    private static FamilyKey? FamilyOf(SavedFamily saved)
        => saved is { } family && (family.CoupleId != null || family.Parent1Id != null)
            ? new FamilyKey(family.CoupleId, family.Parent1Id, family.Parent2Id)
            : null;

    /// <summary>Opens a person in a new tab.</summary>
    internal Func<Guid, bool> NewTabOpener { get; set; }
    /// <summary>Whether there is any room for another tab.</summary>
    internal Func<bool> CanOpenNewTab { get; set; }

    private PaneViewModel NewPane(AppSection section, SavedPane saved = null)
    {
        // The lambdas read the tab's properties at call time, so openers assigned later still
        // reach the pane. They return false when the openers are unset.
        var pane = new PaneViewModel(section, Activate, _pageFactory, CollapsedSections, saved is null ? null : p => RestorePane(p, saved))
        {
            NewTabOpener = personId => NewTabOpener?.Invoke(personId) ?? false,
            CanOpenNewTab = () => CanOpenNewTab?.Invoke() ?? false
        };
        pane.PropertyChanged += OnPaneChanged;
        return pane;
    }

    private void OnPaneChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(PaneViewModel.Title))
        {
            OnPropertyChanged(nameof(Title));
        }
        // Copying runs only from the left pane to the right.
        if (sender == Left && IsLinked && Right is not null
            && e.PropertyName is nameof(PaneViewModel.RecordId) or nameof(PaneViewModel.RecordTitle))
        {
            Right.ShowRecord(Left.RecordId, Left.RecordTitle, Left.RecordName);
        }
        // IsActive is not listed here; activation changes raise StateChanged through Activate
        // instead.
        if (e.PropertyName is nameof(PaneViewModel.Section) or nameof(PaneViewModel.RecordId) or nameof(PaneViewModel.TreeView)
            or nameof(PaneViewModel.RecordTitle) or nameof(PaneViewModel.RecordName) or nameof(PaneViewModel.ListPlaces)
            or nameof(PaneViewModel.TreeState) or nameof(PaneViewModel.PersonTab) or nameof(PaneViewModel.Family) or nameof(PaneViewModel.Panels)
            or nameof(PaneViewModel.PeopleFilter) or nameof(PaneViewModel.PeopleSearch) or nameof(PaneViewModel.MediaFilters)
            or nameof(PaneViewModel.PlaceFilters) or nameof(PaneViewModel.SourceFilters) or nameof(PaneViewModel.ResearchFilters))
        {
            Changed();
        }
    }

    private void Changed() => StateChanged?.Invoke(this, EventArgs.Empty);
}
