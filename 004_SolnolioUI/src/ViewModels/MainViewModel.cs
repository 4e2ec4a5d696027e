/*
 * Builds and runs the app's main window state. The constructor turns the stored settings into
 * shared preference and lookup objects and hands them to a page factory that makes a page for each
 * pane's section. It also wires events so that a database change reopens the workspace, undo-state
 * and shortcut changes refresh tooltips, and closing settings saves them. Dialogs go through one
 * shared Dialog slot: ShowDialogAsync queues behind whatever is showing, and ShowNestedDialogAsync
 * covers it temporarily. Undo and redo are run by RevertAsync and are disabled while a dialog is
 * open or a revert is under way. StartAsync is meant to run after construction, once the window
 * exists.
 */
using System.Windows.Input;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public partial class MainViewModel : ViewModelBase
{
    /// <summary>
    /// Kept for undo, redo and adding the first person. It is assigned near the end of the
    /// constructor, before the first RefreshUndo reads it.
    /// </summary>
    readonly IDatabaseService _databases;
    readonly PeopleDirectory _people;
    readonly PlacePreferences _places;
    /// <summary>
    /// The same UI-thread callback the pages get; AddFirstPersonAsync uses it to change the active
    /// pane after its awaits.
    /// </summary>
    readonly Action<Action> _uiThread;
    readonly AppearanceSettings _appearanceSettings;

    /// <summary>
    /// True while an undo or redo is in flight. CanUndoNow and CanRedoNow read it, so pressing the
    /// key again cannot start a second revert over the first.
    /// </summary>
    bool _reverting;
    /// <summary>
    /// Null means there is nothing to undo, so CanUndo is derived from it and must be re-announced
    /// whenever it changes.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanUndo))]
    public partial string? UndoToolTip { get; private set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanRedo))]
    public partial string? RedoToolTip { get; private set; }

    /// <summary>
    /// Uses in-memory settings, a fresh appearance service and a database service that reports
    /// itself unavailable; every optional service is left null, so printing, media copies, map
    /// downloads and updates are absent.
    /// </summary>
    public MainViewModel() : this(
        SettingsService.InMemory(), new AppearanceService(), new UnavailableDatabaseService())
    {
    }

    public string AppVersionText { get; } = Credits.VersionText;

    public MainViewModel(SettingsService settings, AppearanceService appearance, IDatabaseService databases,
        Action<Action>? onUiThread = null, IMediaDecoder? mediaDecoder = null, IMapTileCache? mapTileCache = null,
        IOfflineMaps? offlineMaps = null, ISyncService? sync = null, ISheetPrinter? printer = null,
        string? mediaCopiesFolder = null, IAppUpdater? updater = null)
    {
        // These preference objects are created once here and shared by every page the factory
        // makes, so a change made in settings is seen by all open panes.
        var dates = new DatePreferences(settings.Current.Dates);
        var personLayout = new PersonLayout(settings.Current.Person);
        // Without a callback, work is posted to Avalonia's UI dispatcher, which queues it rather
        // than running it inline.
        var uiThread = onUiThread ?? (a => Avalonia.Threading.Dispatcher.UIThread.Post(a));
        var places = new PlacePreferences(settings.Current.Places, databases, uiThread);
        // CoordinateLookup.Shared is static, so this assignment points every user of it at this
        // instance's place settings.
        CoordinateLookup.Shared.Places = settings.Current.Places;
        var research = new ResearchPreferences(settings.Current.Person);
        var shortcuts = new ShortcutMap(settings.Current.Shortcuts);
        Shortcuts = shortcuts;
        var privacy = new PrivacyPreferences(settings.Current.Privacy, databases, uiThread);
        Settings = new SettingsViewModel(settings, appearance, dates, places, research, shortcuts, personLayout,
            mapTileCache, sync?.IsAvailable ?? false, privacy);
        // Appearance is applied here, before the pages and workspace are built.
        Settings.ApplyAppearance();
        Characters = new CharacterInputViewModel(settings, shortcuts);
        _people = new PeopleDirectory(databases, settings.Current.Person, uiThread);
        var scores = new PeopleScores(databases, research, settings.Current.Person, uiThread);
        _places = places;
        _uiThread = uiThread;
        var families = new FamilyDirectory(databases, _people, uiThread);
        HomeLines = new HomeLinesService(databases, _people, settings.Current.Kinship, uiThread);
        // Each change copies the current marks and rebuilds the legend from them; both are
        // observable, so bound views redraw.
        HomeLines.Changed += (_, _) => { HomeMarks = HomeLines.Current; HomeLegend = HomeLegend.From(HomeMarks); };
        Settings.Kinship = new KinshipSettingsViewModel(HomeLines);
        var thumbnails = new MediaThumbnails(databases, mediaDecoder);
        // Media copies exist only when a folder is given; otherwise every page receives null for
        // them.
        var copies = mediaCopiesFolder == null ? null : new MediaCopies(databases, mediaCopiesFolder, mediaDecoder);
        var maps = settings.Current.Maps;
        // The tile cache is trimmed to its limit at startup.
        mapTileCache?.PruneAsync(SettingsViewModel.TileCacheBytes(maps.TileCacheMegabytes), default)
            .ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
        // The URL is read through a lambda on each use, so a later change to the setting takes
        // effect; a null or empty setting falls back to the built-in template.
        var vectorTiles = new VectorTiles(offlineMaps, uiThread,
            () => maps.VectorTileUrl is { Length: > 0 } url ? url : "https://vector-tiles.example/tiles/{z}/{x}/{y}.mvt",
            mapTileCache);
        var mapTiles = new MapTiles(maps, uiThread, mapTileCache, vector: vectorTiles);
        // The downloads page exists only with offline maps, and an empty download site is passed
        // as null.
        if (offlineMaps != null)
            Settings.MapDownloads = new MapDownloadsViewModel(offlineMaps, vectorTiles,
                site: maps.DownloadUrl is { Length: > 0 } site ? site : null);
        // Printing is null without a printer, and pages given null offer no printing through it.
        var printing = printer == null ? null :
            new SheetPrinting(databases, printer, settings.Current.Printing, dates, ShowDialogAsync,
                () => Databases?.FileDialogs, mediaDecoder, privacy: settings.Current.Privacy);
        // Each pane asks the factory for a page by its section; an unlisted section yields null.
        // The `() => Databases?.FileDialogs` lambdas read Databases when called, since Databases
        // is assigned only after the workspace is built, and the null check covers that gap.
        Workspace = new WorkspaceViewModel(settings.Current.Workspaces,
            new PageFactory(pane => pane.Section switch
            {
                AppSection.Person => new PersonViewModel(pane, databases,
                    settings.Current.Person, uiThread, null, ShowDialogAsync,
                    dates, personLayout, _people, ShowNestedDialogAsync, thumbnails, () => Databases?.FileDialogs,
                    mapTiles, places, research, settings.Current.Media, printing, copies, scores),
                AppSection.Family => new FamilyViewModel(pane, databases, settings.Current.Family, uiThread,
                    ShowDialogAsync, dates, _people, families, null, thumbnails, mapTiles, places,
                    settings.Current.Media, () => Databases?.FileDialogs, ShowNestedDialogAsync, printing, copies),
                AppSection.Tree => new TreeViewModel(pane, databases, settings.Current.Tree, uiThread,
                    thumbnails, ShowDialogAsync, dates, _people, places: places),
                AppSection.Research => new ResearchViewModel(pane, databases, settings.Current.Research,
                    uiThread, ShowDialogAsync),
                AppSection.Sources => new SourcesViewModel(pane, databases, settings.Current.Sources, uiThread,
                    ShowDialogAsync, dates, _people, thumbnails, () => Databases?.FileDialogs, shortcuts,
                    ShowNestedDialogAsync),
                AppSection.Places => new PlacesViewModel(pane, databases, settings.Current.PlacePage, uiThread,
                    ShowDialogAsync, places, _people, dates, mapTiles, ShowNestedDialogAsync),
                AppSection.Media => new MediaViewModel(pane, databases, settings.Current.Media, uiThread,
                    ShowDialogAsync, dates, thumbnails, places, copies),
                AppSection.Statistics => new StatisticsViewModel(pane, databases, uiThread, places),
                AppSection.Duplicates => new DuplicatesViewModel(pane, databases, uiThread, dates, _people),
                AppSection.RelationshipCalculator => new RelationshipCalculatorViewModel(pane, databases, uiThread, _people),
                AppSection.BrickWalls => new BrickWallsViewModel(pane, databases, uiThread, _people, research: research),
                AppSection.LivingStatus => new LivingCheckViewModel(pane, databases, uiThread, ShowDialogAsync),
                AppSection.Problems => new ProblemsViewModel(pane, databases, uiThread, ShowDialogAsync, dates),
                AppSection.UnusedRecords => new UnusedRecordsViewModel(databases, uiThread, ShowDialogAsync, shortcuts),
                AppSection.CheckDatabase => new CheckDatabaseViewModel(databases, uiThread, ShowDialogAsync,
                    () => Databases?.FileDialogs, () => settings.Current.Databases.BackupsToKeep),
                AppSection.PedigreeCollapse => new PedigreeCollapseViewModel(pane, databases, uiThread, _people),
                AppSection.CensusGrid => new CensusGridViewModel(pane, databases, uiThread, _people),
                AppSection.DateCalculator => new DateCalculatorViewModel(dates),
                AppSection.SurnameVariants => new SurnameVariantsViewModel(pane, databases, uiThread),
                AppSection.HistoricalEvents => new HistoricalEventsViewModel(databases, uiThread, ShowDialogAsync, dates, places),
                AppSection.Tags => new TagsViewModel(databases, uiThread, ShowDialogAsync, pane),
                AppSection.OnlineSearches => new OnlineSearchesViewModel(databases, uiThread, ShowDialogAsync),
                AppSection.CleanUpStorage => new CleanUpStorageViewModel(databases, ShowDialogAsync,
                    () => settings.Current.Databases.BackupsToKeep),
                AppSection.Islands => new IslandsViewModel(pane, databases, uiThread, _people, ShowDialogAsync),
                _ => null
            }))
        { ShowDialog = ShowDialogAsync };

        // Me, Home and Dates are delegates, so the databases view always reads the current person,
        // home and date formatter rather than values captured now.
        Databases = new DatabasesViewModel(databases, settings.Current.Databases, ShowDialogAsync, uiThread)
        {
            Privacy = settings.Current.Privacy,
            Me = () => _people.Me,
            Home = () => _people.Home,
            Dates = () => dates.Formatter,
            Sync = sync
        };
        Settings.FileDialogs = () => Databases.FileDialogs;
        _appearanceSettings = settings.Current.Appearance;
        // The stored style is passed through AppNameStyles.Known before use.
        AppName = AppNameStyles.Known(_appearanceSettings.AppName);
        // A missing sync service is replaced by an unavailable one, so Sync is never null.
        Sync = new SyncSettingsViewModel(sync ?? new UnavailableSyncService(), databases, ShowDialogAsync, uiThread)
        {
            Dates = () => dates.Formatter
        };
        Updates = updater == null ? null : new AppUpdatesViewModel(updater, settings, ShowDialogAsync);
        // Each database change opens the workspace saved under the current tree id formatted with
        // "D", or under "none" when no database is current.
        Databases.DatabaseChanged += (_, _) =>
            Workspace.Open(Databases.Current?.TreeId.ToString("D") ?? "none");
        // Picking a page closes the settings so the page is not hidden behind them.
        Workspace.PagePicked += (_, _) => IsSettingsOpen = false;
        Settings.PropertyChanged += (_, e) =>
        {
            // Only these three settings need the shell to act; other property changes are ignored
            // here.
            if (e.PropertyName == nameof(SettingsViewModel.RememberTabs))
                Workspace.Remember();
            else if (e.PropertyName == nameof(SettingsViewModel.ShowWorkspaceBar))
                Workspace.BarVisibilityChanged();
            else if (e.PropertyName == nameof(SettingsViewModel.IsSyncPage) && Settings.IsSyncPage)
                _ = Sync.ShowAsync();
        };
        _databases = databases;
        // Undo changes are routed through the UI callback before tooltips and command states are
        // updated.
        databases.UndoStateChanged += (_, _) => uiThread(RefreshUndo);
        // Sets the initial tooltips and command states without waiting for a first change.
        RefreshUndo();
        // Every tooltip here embeds a shortcut hint, so a rebinding must re-raise them all;
        // RefreshUndo rebuilds the undo and redo tips with the new keys.
        shortcuts.Changed += (_, _) =>
        {
            RefreshUndo();
            OnPropertyChanged(nameof(SettingsToolTip));
            OnPropertyChanged(nameof(NewTabToolTip));
            OnPropertyChanged(nameof(CloseTabToolTip));
            OnPropertyChanged(nameof(PictureDoneToolTip));
            OnPropertyChanged(nameof(SectionToolTips));
        };
    }

    /// <summary>
    /// Runs once the window is open: starts the databases, welcomes a new user
    /// when there is one, then checks for updates.
    /// </summary>
    public async Task StartAsync()
    {
        // The databases start first, because welcoming reads ShouldWelcome and the update check
        // runs only after any welcome is done.
        await Databases.StartAsync();
        if (Databases.ShouldWelcome) await WelcomeAsync();
        if (Updates != null) await Updates.CheckAtStartAsync();
    }

    /// <summary>
    /// Shows the welcome dialog until the user skips it or a database is open. If the user picks
    /// "open existing" and then cancels the file dialog, IsOpen stays false and a new welcome
    /// appears that keeps the earlier entries through KeepFrom.
    /// </summary>
    async Task WelcomeAsync()
    {
        WelcomeDialogViewModel? previous = null;
        WelcomeDialogViewModel welcome;
        do
        {
            welcome = Databases.NewWelcome();
            welcome.KeepFrom(previous);
            previous = welcome;
            await ShowDialogAsync(welcome);
            switch (welcome.Choice)
            {
                case WelcomeChoice.Create:
                    // The country and the first person are set only when the database was actually
                    // created.
                    if (await Databases.CreateAsync(welcome.DatabaseName, welcome.Folder))
                    {
                        await _places.ChooseCountryAsync(welcome.Country.Selected);
                        await AddFirstPersonAsync(welcome);
                    }
                    break;
                case WelcomeChoice.ImportGedcom:
                    await Databases.ImportGedcomCommand.ExecuteAsync(null);
                    break;
                case WelcomeChoice.OpenExisting:
                    await Databases.OpenDatabaseCommand.ExecuteAsync(null);
                    break;
                case WelcomeChoice.OpenTreePackage:
                    await Databases.OpenTreePackageCommand.ExecuteAsync(null);
                    break;
            }
        }
        while (welcome.Choice != WelcomeChoice.Skip && !Databases.IsOpen);
        // The welcome is marked done and the settings are saved once, after the loop, whichever
        // way it ended.
        Databases.WelcomeDone();
        Settings.Save();
    }

    /// <summary>
    /// Records the person the user described on the welcome page, under the name
    /// they were given, and shows their page in the active pane.
    /// </summary>
    async Task AddFirstPersonAsync(WelcomeDialogViewModel welcome)
    {
        // A null input means the person entry was left unfilled, so nothing is added and no error
        // is shown.
        var input = welcome.ToPersonInput();
        if (input == null) return;
        var name = PersonText.Name(input.Name.Parts);
        try
        {
            // The history text names the person, so the undo entry reads with their name.
            var id = await _databases.AddPersonAsync(input, Texts.ShellHistory.AddedPerson(name));
            // The person becomes "me" when the user described themselves, otherwise they become
            // the home person; only the "me" case creates the personal source.
            if (welcome.IsMe)
            {
                _people.SetMe(id);
                // A new tree starts citing the user themselves for the facts they know.
                await CitationEdits.EnsurePersonalSourceAsync(_databases, id);
            }
            else _people.SetHome(id);
            // Switching the pane is posted through the UI callback because it follows awaited
            // database work.
            _uiThread(() =>
            {
                var pane = Workspace.ActiveTab.ActivePane;
                pane.Section = AppSection.Person;
                pane.ShowRecord(id, name, input.Name.Parts);
            });
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowDialogAsync(new MessageDialogViewModel
            {
                Title = Texts.Welcome.CouldNotAdd(name),
                Message = ex.Message, CancelText = ""
            });
        }
    }

    public SettingsViewModel Settings { get; }
    public CharacterInputViewModel Characters { get; }
    public HomeLinesService HomeLines { get; }
    [ObservableProperty] public partial HomeMarks HomeMarks { get; private set; } = HomeMarks.None;
    [ObservableProperty] public partial HomeLegend HomeLegend { get; private set; } = HomeLegend.None;
    public ShortcutMap Shortcuts { get; }
    /// <summary>
    /// The style the app's name is drawn in, remembered with the appearance settings.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(AppNameText), nameof(AppNameIsRune))]
    public partial string AppName { get; private set; } = "ash";

    /// <summary>
    /// The current style as wording.
    /// </summary>
    public string AppNameText => AppNameStyles.Text(AppName);

    /// <summary>Whether the rune style is chosen.</summary>
    public bool AppNameIsRune => AppName == "rune";

    /// <summary>
    /// Moves to the next name style and saves it at once, without waiting for settings to close.
    /// </summary>
    [RelayCommand]
    void NextAppName()
    {
        AppName = AppNameStyles.Next(AppName);
        _appearanceSettings.AppName = AppName;
        Settings.Save();
    }

    /// <summary>
    /// Each tooltip is its label followed by whatever hint the shortcut map gives for that id.
    /// </summary>
    public string SettingsToolTip => Texts.Shell.Settings + Shortcuts.Hint("settings");
    public string NewTabToolTip => Texts.Workspace.NewTab + Shortcuts.Hint("new-tab");
    public string CloseTabToolTip => Texts.Workspace.CloseTab + Shortcuts.Hint("close-tab");

    /// <summary>
    /// The status bar's note, naming the undo key when one is bound.
    /// </summary>
    public string PictureDoneToolTip
    {
        get
        {
            // An unbound or empty undo key falls back to the status-bar wording.
            var key = Shortcuts.Text("undo");
            return key is { Length: > 0 } ? Texts.Shell.PictureDoneWithKey(key) : Texts.Shell.PictureDoneStatusBar;
        }
    }

    /// <summary>The undo note, naming the undo key when one is bound.</summary>
    public string UndoNote =>
        Shortcuts.Text("undo") is { Length: > 0 } key ? Texts.Shell.UndoNoteWithKey(key) : Texts.Shell.UndoNoteStatusBar;

    /// <summary>
    /// Called by both dialog methods just before a dialog becomes current. Only undoable messages
    /// and parent-link removals get the undo note, so it names the key bound at that moment.
    /// </summary>
    void Prepare(DialogViewModel dialog)
    {
        switch (dialog)
        {
            case MessageDialogViewModel message when message.IsUndoable:
                message.UndoNote = UndoNote;
                break;
            case RemoveParentLinkDialogViewModel remove:
                remove.UndoNote = UndoNote;
                break;
        }
    }

    /// <summary>
    /// The command a shortcut id stands for, or nothing when it has none.
    /// </summary>
    public ICommand? CommandFor(string id) => id switch
    {
        "settings" => ToggleSettingsCommand,
        "undo" => UndoCommand,
        "redo" => RedoCommand,
        "scale-up" => Settings.ScaleUpCommand,
        "scale-down" => Settings.ScaleDownCommand,
        "scale-reset" => Settings.ResetScaleCommand,
        "new-tab" => Workspace.NewTabCommand,
        "close-tab" => Workspace.CloseTabCommand,
        "next-tab" => Workspace.NextTabCommand,
        "previous-tab" => Workspace.PreviousTabCommand,
        "find" => FindOnPageCommand,
        "left-panel" => ToggleLeftPanelCommand,
        "right-panel" => ToggleRightPanelCommand,
        _ => ShortcutIds.SectionOf(id) is { } section ? GoToCommand(section) : null
    };

    /// <summary>
    /// One command per section, made once and kept.
    /// </summary>
    readonly Dictionary<AppSection, RelayCommand> _goTo = [];

    /// <summary>
    /// Caches the command per section, so repeated lookups for the same section return the same
    /// RelayCommand instead of a new one each time.
    /// </summary>
    RelayCommand GoToCommand(AppSection section) => _goTo.TryGetValue(section, out var command)
        ? command : _goTo[section] = new RelayCommand(() => GoTo(section));

    /// <summary>Moves the active pane to a main section; a no-op for a tool.</summary>
    public void GoTo(AppSection section)
    {
        // Ignored while a dialog is showing; the section's enum value is used directly as the
        // index.
        if (Dialog == null && !AppSections.IsTool(section))
            Workspace.ActiveSectionIndex = (int)section;
    }

    /// <summary>
    /// One tooltip per main section, in section order.
    /// </summary>
    public IReadOnlyList<string> SectionToolTips => Enum.GetValues<AppSection>()
        .Where(section => !AppSections.IsTool(section))
        .Select(section => AppSections.Label(section) + Shortcuts.Hint(ShortcutIds.GoTo(section)))
        .ToList();

    /// <summary>
    /// The page on show over the settings and any dialog, since neither has a panel of
    /// its own and a command reaching for one would find the page underneath.
    /// </summary>
    IPagePanels? PageInUse => Dialog == null && !IsSettingsOpen
        ? Workspace.ActiveTab.ActivePane.Page as IPagePanels : null;

    /// <summary>Raised when Find reveals the page's search, so its search box can gain the focus.</summary>
    public event EventHandler? SearchRequested;

    [RelayCommand]
    void FindOnPage()
    {
        // The event fires only when a page is in use and actually revealed its search.
        if (PageInUse?.RevealSearch() == true) SearchRequested?.Invoke(this, EventArgs.Empty);
    }

    [RelayCommand]
    void ToggleLeftPanel() => PageInUse?.ToggleLeftPanel();

    [RelayCommand]
    void ToggleRightPanel() => PageInUse?.ToggleRightPanel();

    /// <summary>Whether there is something to undo or redo.</summary>
    public bool CanUndo => UndoToolTip != null;
    public bool CanRedo => RedoToolTip != null;

    /// <summary>
    /// CanUndoNow also checks the dialog and revert state, so the key does nothing while a dialog
    /// is open.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanUndoNow))]
    Task Undo() => RevertAsync(true);

    [RelayCommand(CanExecute = nameof(CanRedoNow))]
    Task Redo() => RevertAsync(false);

    bool CanUndoNow() => CanUndo && Dialog == null && !_reverting;
    bool CanRedoNow() => CanRedo && Dialog == null && !_reverting;

    /// <summary>
    /// Retried once when another action intervened, once the user has agreed
    /// to step past it.
    /// </summary>
    async Task RevertAsync(bool undo)
    {
        // The description is taken before reverting because it names the action in the conflict
        // message; null means nothing to revert, and the method returns before setting the flag.
        var description = undo ? _databases.UndoDescription : _databases.RedoDescription;
        if (description == null) return;
        // The flag is set before the first await and cleared in finally, so the commands stay
        // disabled even when the revert throws.
        SetReverting(true);
        try
        {
            var outcome = undo ? await _databases.UndoAsync() : await _databases.RedoAsync();
            // Asks the user only when the revert was refused because of conflicts. Confirming
            // retries with force; declining leaves the history unchanged.
            if (!outcome.Applied && outcome.Conflicts > 0 &&
                await ShowDialogAsync(new MessageDialogViewModel
                {
                    Title = undo ? Texts.Shell.UndoAnywayTitle : Texts.Shell.RedoAnywayTitle,
                    Message = undo ? Texts.Shell.UndoConflict(description) : Texts.Shell.RedoConflict(description),
                    ConfirmText = undo ? Texts.Shell.UndoAnyway : Texts.Shell.RedoAnyway,
                    IsDestructive = true
                }))
            {
                if (undo) await _databases.UndoAsync(force: true);
                else await _databases.RedoAsync(force: true);
            }
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // Failures of either the first or the forced attempt end up here, as a message with
            // only an OK button.
            await ShowDialogAsync(new MessageDialogViewModel
            {
                Title = undo ? Texts.Shell.CouldNotUndo : Texts.Shell.CouldNotRedo,
                Message = ex.Message,
                ConfirmText = Texts.Common.Ok, CancelText = ""
            });
        }
        finally { SetReverting(false); }
    }

    /// <summary>
    /// Both commands are notified because the flag blocks undo and redo alike.
    /// </summary>
    void SetReverting(bool value)
    {
        _reverting = value;
        UndoCommand.NotifyCanExecuteChanged();
        RedoCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Rebuilds both tooltips from the current descriptions plus their key hints; a null
    /// description clears the tip, which also makes CanUndo or CanRedo false.
    /// </summary>
    void RefreshUndo()
    {
        var undo = _databases.UndoDescription;
        UndoToolTip = undo == null ? null : Texts.Shell.UndoTip(undo) + Shortcuts.Hint("undo");
        var redo = _databases.RedoDescription;
        RedoToolTip = redo == null ? null : Texts.Shell.RedoTip(redo) + Shortcuts.Hint("redo");
        UndoCommand.NotifyCanExecuteChanged();
        RedoCommand.NotifyCanExecuteChanged();
    }

    /// <summary>The tabs and their panes.</summary>
    public WorkspaceViewModel Workspace { get; }

    public DatabasesViewModel Databases { get; }
    public SyncSettingsViewModel Sync { get; }
    public AppUpdatesViewModel? Updates { get; }

    /// <summary>
    /// The generator creates IsSettingsOpen from this field and calls OnIsSettingsOpenChanged
    /// whenever it changes.
    /// </summary>
    [ObservableProperty] bool isSettingsOpen;

    /// <summary>
    /// The dialog on show, if any.
    /// </summary>
    [ObservableProperty] public partial DialogViewModel? Dialog { get; private set; }

    [RelayCommand]
    void ToggleSettings() => IsSettingsOpen = !IsSettingsOpen;

    /// <summary>
    /// When a dialog is open, the close key cancels that dialog instead of closing the settings
    /// beneath it.
    /// </summary>
    [RelayCommand]
    void CloseSettings()
    {
        if (Dialog != null) Dialog.CancelCommand.Execute(null);
        else IsSettingsOpen = false;
    }

    [RelayCommand]
    void ManageDatabases()
    {
        // The category is chosen before the settings open, so they open on the databases page.
        Settings.ShowCategory("databases");
        IsSettingsOpen = true;
    }

    [RelayCommand]
    void OpenSyncSettings()
    {
        Settings.ShowCategory("sync");
        IsSettingsOpen = true;
    }

    /// <summary>
    /// Tells the user about a crash, with its report when there is one.
    /// </summary>
    public Task ShowCrashAsync(string? report) => ShowNestedDialogAsync(new MessageDialogViewModel
    {
        Title = Texts.Shell.CrashTitle,
        Message = report == null ? Texts.Shell.CrashWithoutReport : Texts.Shell.CrashWithReport(report),
        ConfirmText = Texts.Shell.CrashClose,
        CancelText = ""
    });

    /// <summary>
    /// A dialog that may be raised while another is showing. What it interrupted
    /// waits on the stack, to be put back when it closes.
    /// </summary>
    async Task<bool> ShowNestedDialogAsync(DialogViewModel dialog)
    {
        // With nothing showing, this behaves like ShowDialogAsync. Otherwise, if A is showing and
        // B is raised, A goes on the stack and Dialog becomes B; when B closes, Dialog goes back
        // to A.
        if (Dialog == null) return await ShowDialogAsync(dialog);
        Prepare(dialog);
        _covered.Push(Dialog);
        Dialog = dialog;
        try { return await dialog.Result; }
        finally { Dialog = _covered.Pop(); }
    }

    /// <summary>The dialogs each nested dialog interrupted, waiting for it to close.</summary>
    readonly Stack<DialogViewModel> _covered = new();

    /// <summary>
    /// Waits for each current dialog's result in turn, so several callers end up showing one dialog
    /// after another.
    /// </summary>
    async Task<bool> ShowDialogAsync(DialogViewModel dialog)
    {
        // One dialog at a time: a dialog raised over another, or while one already
        // awaits its answer, waits its turn rather than silently overwriting it.
        while (Dialog is { } busy) await busy.Result;
        Prepare(dialog);
        Dialog = dialog;
        try { return await dialog.Result; }
        finally { Dialog = null; }
    }

    /// <summary>
    /// Closing the settings ends any shortcut recording still in progress and saves, so settings
    /// edits are written when the panel closes.
    /// </summary>
    partial void OnIsSettingsOpenChanged(bool value)
    {
        if (!value)
        {
            Settings.Shortcuts.StopRecording();
            Settings.Save();
        }
    }

    partial void OnDialogChanged(DialogViewModel? value)
    {
        // Undo and redo wait while a dialog is open.
        UndoCommand.NotifyCanExecuteChanged();
        RedoCommand.NotifyCanExecuteChanged();
    }
}
