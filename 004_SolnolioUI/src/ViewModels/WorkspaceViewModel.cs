using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Settings;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
namespace Solnolio.UI.ViewModels;
/// <summary>
/// The open tabs (<see cref="WorkspaceTabViewModel"/>s) and which one is active, plus the
/// commands that work on them. One instance covers the whole main window.
/// <para>
/// This is the one place that knows about persistence and the heap of settings.
/// It saves a snapshot whenever anything that would be worth keeping changes, and keys that
/// snapshot by <see cref="_databaseKey"/> so each database reopens where it was left. Tabs
/// themselves know none of this.
/// </para>
/// </summary>
public partial class WorkspaceViewModel : ViewModelBase
{
    private readonly WorkspaceSettings _settings;
    private readonly PageFactory? _pageFactory;
    /// <summary>
    /// While true, opening tabs or marking one active does not rewrite the saved snapshot.
    /// Without it, clearing and refilling the tabs would overwrite the snapshot that is being
    /// restored before it has been read back in full.
    /// </summary>
    private bool _restoring;
    public ObservableCollection<WorkspaceTabViewModel> Tabs { get; } = new();
    public WorkspaceViewModel(WorkspaceSettings settings, PageFactory? pageFactory = null)
    {
        _settings = settings;
        _pageFactory = pageFactory;
        Templates = SplitTemplates.Choices(settings);
        // Any add, remove or move of a tab rewrites the snapshot. This is subscribed before the
        // call to Open below, so Open relies on `_restoring` to hold those writes back until the
        // restore is complete.
        Tabs.CollectionChanged += (_, _) => Store();
        // Open always sets ActiveTab, which is what gives the non-nullable property its value
        // before the constructor returns.
        Open(_databaseKey);
    }
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ActiveSectionIndex), nameof(ShowsTool))]
    public partial WorkspaceTabViewModel ActiveTab { get; set; }
    /// <summary>
    /// Which rail entry the panel shows, as an index you can bind to a list's selection.
    /// Negative while the active page is a tool: a tool is an app surface, not a record's page,
    /// so it does not select a rail entry.
    /// </summary>
    public int ActiveSectionIndex
    {
        // The -1 here pairs with the setter ignoring negatives. A list clearing its selection for
        // a tool therefore never changes the section.
        get => AppSections.IsTool(ActiveTab.ActivePane.Section) ? -1 : (int)ActiveTab.ActivePane.Section;
        set
        {
            if (value < 0) return; // A tool highlights no rail entry
            // Indices above the last rail entry are mapped to Statistics, the last section before
            // the tools, rather than passed through as a tool or an undefined enum value.
            var section = (AppSection)Math.Clamp(value, 0, (int)AppSection.Statistics);
            if (ActiveTab.ActivePane.Section != section)
                ActiveTab.ActivePane.Section = section;
            // Fires even when the entry is already the right one, so the menu still closes
            // when a tool is open and the list's selection has not changed.
            PagePicked?.Invoke(this, EventArgs.Empty);
        }
    }
    /// <summary>Raised when the user picks a page from the rail, so mobile can show it.</summary>
    public event EventHandler? PagePicked;
    public AppSection ActiveSection => ActiveTab.ActivePane.Section;
    /// <summary>Whether a tool has taken over from the record's pages.</summary>
    public bool ShowsTool => AppSections.IsTool(ActiveSection);
    /// <summary>The tools listed in the tool menu, in order.</summary>
    public IReadOnlyList<AppTool> Tools => AppTools.All;
    [RelayCommand]
    private void OpenTool(AppSection section)
    {
        ActiveTab.ActivePane.Section = section; // The other side is untouched, so it comes back with the tool
        PagePicked?.Invoke(this, EventArgs.Empty);
    }
    /// <summary>Restores a database's tabs, or a single empty one, and makes a tab active.</summary>
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(ActiveTab))]
    public void Open(string databaseKey)
    {
        _restoring = true;
        _databaseKey = databaseKey;
        // Old tabs are detached before the key changes above takes effect on anything they raise.
        // Otherwise a late event from a tab of the previous database would be stored under the new
        // key.
        foreach (var tab in Tabs) Detach(tab);
        Tabs.Clear();
        var snapshot = _settings.RememberTabs ? _settings.Saved.GetValueOrDefault(databaseKey) : null;
        if (snapshot is not null)
            foreach (var saved in snapshot.Tabs)
                Tabs.Add(Attach(WorkspaceTabViewModel.Restore(saved, _pageFactory)));
        // Tabs is never left empty, because ActiveTab and the index arithmetic in the tab commands
        // both depend on at least one tab.
        if (Tabs.Count == 0) Tabs.Add(Attach(new WorkspaceTabViewModel(AppSection.Person, _pageFactory)));
        // A saved index can point past the tabs that were restored. For example, index 5 with 3
        // restored tabs gives the third tab, and a missing snapshot gives the first.
        ActiveTab = Tabs[Math.Clamp(snapshot?.ActiveTab ?? 0, 0, Tabs.Count - 1)];
        _restoring = false;
        Store(); // One write, covering everything that changed while `_restoring` was true
    }
    /// <summary>The key the open tabs are saved under.</summary>
    private string _databaseKey = "none";
    /// <summary>Whether the tab bar is drawn.</summary>
    public bool ShowsBar => _settings.ShowBar;
    /// <summary>
    /// Settings changed while the app is running. <c>CanExecute</c> is only asked when the menu
    /// opens, so turning the bar on from Settings would otherwise leave the menu grayed until the
    /// next window opens — the values it checks live in Core, where there is no notification, so
    /// the settings view model calls this instead.
    /// </summary>
    public void BarVisibilityChanged()
    {
        OnPropertyChanged(nameof(ShowsBar));
        NewTabCommand.NotifyCanExecuteChanged();
        CloseTabCommand.NotifyCanExecuteChanged();
        CloseOtherTabsCommand.NotifyCanExecuteChanged();
        NextTabCommand.NotifyCanExecuteChanged();
        PreviousTabCommand.NotifyCanExecuteChanged();
    }
    [RelayCommand(CanExecute = nameof(ShowsBar))]
    private void NewTab()
    {
        var tab = Attach(new WorkspaceTabViewModel(ActiveSection, _pageFactory));
        // The new tab goes directly to the right of the active one, not at the end of the list.
        Tabs.Insert(Tabs.IndexOf(ActiveTab) + 1, tab);
        ActiveTab = tab;
    }
    /// <summary>
    /// Opens <paramref name="personId"/> in a new tab after the active one: cmd click on a link.
    /// Returns false where there is no bar (mobile), so the caller opens it in place instead —
    /// never two screens where there could only have ever been one.
    /// </summary>
    public bool OpenPersonInNewTab(Guid personId)
    {
        if (!ShowsBar) return false;
        var tab = Attach(new WorkspaceTabViewModel(AppSection.Person, _pageFactory));
        tab.Left.ShowRecord(personId);
        Tabs.Insert(Tabs.IndexOf(ActiveTab) + 1, tab);
        ActiveTab = tab;
        return true;
    }
    /// <summary>
    /// Closes <paramref name="tab"/>, or the active one when the menu has none — Ctrl+W. Closing
    /// the last tab opens a fresh empty one rather than leaving nothing to show.
    /// </summary>
    [RelayCommand(CanExecute = nameof(ShowsBar))]
    private void CloseTab(WorkspaceTabViewModel? tab)
    {
        tab ??= ActiveTab;
        var index = Tabs.IndexOf(tab);
        if (index < 0) return;
        // The replacement is added before the last tab is removed. That way Tabs never drops to
        // zero, and ActiveTab never points at a removed tab.
        if (Tabs.Count == 1)
        {
            var replacement = Attach(new WorkspaceTabViewModel(AppSection.Person, _pageFactory));
            Tabs.Add(replacement);
            ActiveTab = replacement;
        }
        else if (ReferenceEquals(tab, ActiveTab))
            ActiveTab = Tabs[index + 1 < Tabs.Count ? index + 1 : index - 1];
        // The tab is detached before it leaves the list, so nothing it raises afterwards can reach
        // Store or the rail.
        Detach(tab);
        Tabs.Remove(tab);
    }
    [RelayCommand(CanExecute = nameof(ShowsBar))]
    private void CloseOtherTabs(WorkspaceTabViewModel? tab)
    {
        tab ??= ActiveTab;
        if (!Tabs.Contains(tab)) return;
        // The kept tab is made active first, so ActiveTab is never one of the tabs about to be
        // removed.
        ActiveTab = tab;
        // ToList takes a copy, because removing from Tabs while enumerating it directly would
        // throw.
        foreach (var other in Tabs.Where(t => !ReferenceEquals(t, tab)).ToList())
        {
            Detach(other);
            Tabs.Remove(other);
        }
    }
    [RelayCommand(CanExecute = nameof(ShowsBar))]
    private void NextTab() => ActiveTab = Tabs[(Tabs.IndexOf(ActiveTab) + 1) % Tabs.Count];

    [RelayCommand(CanExecute = nameof(ShowsBar))]
    private void PreviousTab()
        => ActiveTab = Tabs[(Tabs.IndexOf(ActiveTab) - 1 + Tabs.Count) % Tabs.Count];
    [RelayCommand]
    private void Split() => ActiveTab.Split();
    [RelayCommand]
    private void CloseSplit() => ActiveTab.CloseSplit();
    [RelayCommand]
    private void ToggleLink() => ActiveTab.SetLinked(!ActiveTab.IsLinked);
    /// <summary>
    /// Asks the window to show a dialog and reports whether the user confirmed it. Injected rather
    /// than referenced — a view model has no business knowing what window it is in.
    /// </summary>
    public Func<DialogViewModel, Task<bool>>? ShowDialog { get; init; }
    /// <summary>The save icon's menu: templates of yours first, then the ones that ship with the app.</summary>
    [ObservableProperty] public partial IReadOnlyList<SplitTemplateChoice> Templates { get; private set; }
    [RelayCommand]
    private void ApplyTemplate(SplitTemplateChoice? choice)
    {
        if (choice is not null)
            ActiveTab.Apply(choice.Template);
    }
    [RelayCommand]
    private async Task SaveTemplate()
    {
        // Without ShowDialog there is no way to ask for a name, so nothing is saved.
        if (!ActiveTab.IsSplit || ShowDialog is null) return; // Nothing to save without a split
        var naming = new TextDialogViewModel
        {
            Title = Texts.Workspace.SaveTemplateTitle,
            Label = Texts.Common.Name,
            Help = Texts.Workspace.SaveTemplateHelp,
            ConfirmText = Texts.Common.Save,
        };
        if (!await ShowDialog(naming)) return;
        // The replacement is confirmed here, but SaveTemplate(string) looks the name up again
        // itself. That lets direct callers replace a template without any dialog.
        var existing = SplitTemplates.OwnNamed(_settings, naming.Text);
        if (existing is not null
            && !await ShowDialog(new MessageDialogViewModel
            {
                Title = Texts.Workspace.ReplaceTemplateTitle,
                Message = Texts.Workspace.ReplaceTemplateMessage(existing.Name),
                ConfirmText = Texts.Workspace.Replace,
                IsDestructive = true,
            })) return;
        SaveTemplate(naming.Text);
    }
    /// <summary>
    /// Saves the open split as a template under <paramref name="name"/>, replacing one of yours
    /// that already carries it. Returns null without doing anything while there is no split.
    /// </summary>
    public SplitTemplate? SaveTemplate(string name)
    {
        var template = ActiveTab.ToTemplate(name);
        if (template is null) return null;
        // A replaced template keeps its position in the list, so your own templates keep their
        // order in the menu.
        var index = SplitTemplates.OwnNamed(_settings, name) is { } existing
            ? _settings.Templates.IndexOf(existing)
            : -1;
        if (index >= 0) _settings.Templates[index] = template;
        else _settings.Templates.Add(template);
        // The list is reassigned rather than edited, so the property change fires and the menu
        // rebuilds.
        Templates = SplitTemplates.Choices(_settings);
        return template;
    }
    [RelayCommand]
    private async Task DeleteTemplate(SplitTemplateChoice? choice)
    {
        if (choice is not { IsOwn: true }) return; // The built-in ones cannot be deleted
        if (ShowDialog is not null
            && !await ShowDialog(new MessageDialogViewModel
            {
                Title = Texts.Workspace.DeleteTemplateTitle,
                Message = Texts.Workspace.DeleteTemplateMessage(choice.Name),
                ConfirmText = Texts.Common.Delete,
                IsDestructive = true,
            })) return;
        // Templates are matched by Id, not by name, so a template with the same name but a
        // different Id survives.
        _settings.Templates.RemoveAll(t => t.Id == choice.Template.Id);
        Templates = SplitTemplates.Choices(_settings);
    }
    /// <summary>Brings a tab to the front when its header is clicked.</summary>
    [RelayCommand]
    private void SelectTab(WorkspaceTabViewModel? tab)
    {
        if (tab is not null && Tabs.Contains(tab))
            ActiveTab = tab;
    }
    /// <summary>
    /// Hands a tab the means to open a new tab beside itself, and watches it for changes that
    /// move the rail or are worth saving.
    /// </summary>
    private WorkspaceTabViewModel Attach(WorkspaceTabViewModel tab)
    {
        tab.StateChanged += OnTabStateChanged;
        tab.PropertyChanged += OnTabPropertyChanged;
        // A tab opening a link in a new tab gets false back while the bar is hidden, and then
        // opens the link in place.
        tab.NewTabOpener = OpenPersonInNewTab;
        tab.CanOpenNewTab = () => ShowsBar;
        return tab;
    }
    /// <summary>Stops a removed tab from reaching back into this workspace, and from being kept alive here.</summary>
    private void Detach(WorkspaceTabViewModel tab)
    {
        tab.NewTabOpener = null;
        tab.CanOpenNewTab = null;
        tab.StateChanged -= OnTabStateChanged;
        tab.PropertyChanged -= OnTabPropertyChanged;
    }
    /// <summary>
    /// The open tabs as they are now, saved under the current database.
    /// </summary>
    public void Remember() => Store();
    partial void OnActiveTabChanged(WorkspaceTabViewModel? oldValue, WorkspaceTabViewModel newValue)
    {
        if (oldValue is not null)
            oldValue.IsSelected = false;
        // The selection flags are updated before the store, and both run on every change of
        // ActiveTab, including during Open.
        newValue.IsSelected = true;
        Store();
    }
    private void OnTabStateChanged(object? sender, EventArgs e)
    {
        // Only the active tab moves the rail, but a change in any tab is worth saving.
        if (sender == ActiveTab)
        {
            OnPropertyChanged(nameof(ActiveSectionIndex));
            OnPropertyChanged(nameof(ActiveSection));
            OnPropertyChanged(nameof(ShowsTool));
        }
        Store();
    }
    /// <summary>
    /// Only the active tab's <see cref="WorkspaceTabViewModel.ActivePane"/> moves the rail and
    /// decides whether a tool has taken over.
    /// </summary>
    private void OnTabPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Events from tabs in the background are ignored here, because they do not affect what the
        // rail shows.
        if (sender != ActiveTab) return;
        switch (e.PropertyName)
        {
            case nameof(WorkspaceTabViewModel.ActivePane):
                OnPropertyChanged(nameof(ActiveSectionIndex));
                OnPropertyChanged(nameof(ShowsTool));
                break;
        }
    }
    /// <summary>
    /// Writes the open tabs and which one is active into the settings under the current
    /// database. With memory off, what is stored is dropped instead, so switching it on again
    /// never resurrects a snapshot that that database has outgrown.
    /// </summary>
    private void Store()
    {
        if (_restoring) return; // One write afterwards, covering everything that fired in between
        if (!_settings.RememberTabs)
        {
            // With memory off, the entry is removed rather than left stale. Other databases'
            // snapshots are untouched.
            _settings.Saved.Remove(_databaseKey);
            return;
        }
        _settings.Saved[_databaseKey] = new SavedWorkspace
        {
            Tabs = Tabs.Select(t => t.Save()).ToList(),
            ActiveTab = Math.Max(0, Tabs.IndexOf(ActiveTab)),
        };
    }
}
