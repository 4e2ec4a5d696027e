using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Printing;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

public partial class SettingsViewModel : ViewModelBase
{
    private readonly SettingsService _settings;
    private readonly AppearanceService _appearance;
    private readonly ResearchPreferences _research;
    private readonly ShortcutMap _shortcuts;
    private readonly PersonLayout _personLayout;
    private readonly IMapTileCache? _tileCache;

    /// <summary>
    /// Kept ascending. TileCacheOptions follows this order, and the limit's getter falls back to
    /// its first entry.
    /// </summary>
    private static readonly int[] TileCacheChoices = { 100, 250, 500, 1000, 2000, 5000 };

    public SettingsViewModel(SettingsService settings, AppearanceService appearance,
        DatePreferences? dates = null, PlacePreferences? places = null, ResearchPreferences? research = null,
        ShortcutMap? shortcuts = null, PersonLayout? personLayout = null, IMapTileCache? tileCache = null,
        bool canSync = true, PrivacyPreferences? privacy = null)
    {
        Privacy = privacy;
        // An install that can't sync leaves the sync pane out.
        var categories = new List<SettingsCategory>();
        categories.AddRange(AllCategories().Where(c => canSync || c.Id != "sync"));
        Categories = categories;
        _tileCache = tileCache;
        var tileLimits = new List<TileCacheOption>();
        // Choices from 1000 up are named in gigabytes by integer division, so 2000 reads as 2 and
        // 5000 as 5. Each such choice is a whole thousand; one that isn't would lose its
        // remainder, so 1500 would read as 1.
        tileLimits.AddRange(TileCacheChoices.Select(megabytes => new TileCacheOption(
            megabytes,
            megabytes >= 1000
                ? Solnolio.Core.Localization.Texts.SettingsPlaces.TileCacheGigabytes(megabytes / 1000)
                : Solnolio.Core.Localization.Texts.SettingsPlaces.TileCacheMegabytes(megabytes))));
        TileCacheOptions = tileLimits;
        // Each preference object not handed in is built over the section of settings.Current it
        // covers.
        _personLayout = personLayout ?? new PersonLayout(settings.Current.Person);
        _settings = settings;
        _appearance = appearance;
        Language = new LanguagePreferences(settings.Current);
        _shortcuts = shortcuts ?? new ShortcutMap(settings.Current.Shortcuts);
        Shortcuts = new ShortcutsSettingsViewModel(_shortcuts);
        // ScaleHelp and the three scale tooltips take their key text from _shortcuts, so rebinding
        // a key must re-raise them. The handler is never detached here.
        _shortcuts.Changed += (_, _) =>
        {
            OnPropertyChanged(nameof(ScaleHelp));
            OnPropertyChanged(nameof(ScaleUpToolTip));
            OnPropertyChanged(nameof(ScaleDownToolTip));
            OnPropertyChanged(nameof(ResetScaleToolTip));
        };
        Dates = dates ?? new DatePreferences(settings.Current.Dates);
        _research = research ?? new ResearchPreferences(settings.Current.Person);
        Places = places;
        if (places is not null)
        {
            // The picker's choice goes to ChooseCountryAsync and the task is discarded.
            var picker = new CountryPickerViewModel(option => { _ = places.ChooseCountryAsync(option); })
            {
                Selected = places.SelectedCountry
            };
            // Keeps the picker's selection in step whenever SelectedCountry changes on the
            // preferences, whatever changed it.
            places.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(PlacePreferences.SelectedCountry))
                {
                    picker.Selected = places.SelectedCountry;
                }
            };
            CountryPicker = picker;
        }
        // Whatever is out of range or names a theme this install doesn't carry is shown as the
        // default rather than left blank.
        var normalized = Appearance;
        normalized.Scale = DisplayScale.Normalize(normalized.Scale);
        normalized.Theme = AppearanceCatalog.Theme(normalized.Theme).Id;
        normalized.Colors = AppearanceCatalog.Color(normalized.Colors).Id;
        normalized.Contrast = ThemeContrast.Normalize(normalized.Contrast);
        normalized.Dimming = ThemeDimming.Normalize(normalized.Dimming);
        normalized.Corners = AppearanceCatalog.Corner(normalized.Corners).Id;
        normalized.Depth = AppearanceCatalog.Depth(normalized.Depth).Id;
        normalized.TextFont = AppearanceCatalog.TextFont(normalized.TextFont).Id;
        normalized.HeadingFont = AppearanceCatalog.HeadingFont(normalized.HeadingFont).Id;
    }

    /// <summary>The paper sizes to choose from, each with its dimensions in the chosen unit.</summary>
    public IReadOnlyList<PaperOption> Papers { get; } = PaperOption.List(SheetPrinting.CurrentRegion() ?? "");

    /// <summary>How the photos on the person page read: in their own colours or as sepia or black and white.</summary>
    public IReadOnlyList<ToneOption> PictureLooks { get; } = new[]
    {
        new ToneOption(Solnolio.Core.Media.PictureTone.None, Solnolio.Core.Localization.Texts.SettingsMedia.AsTheyAre),
        new ToneOption(Solnolio.Core.Media.PictureTone.Gray, Solnolio.Core.Localization.Texts.SettingsMedia.BlackAndWhite),
        new ToneOption(Solnolio.Core.Media.PictureTone.Sepia, Solnolio.Core.Localization.Texts.SettingsMedia.Sepia),
    };

    /// <summary>
    /// What to show in a person's place before they have a photo. Initials make every picture
    /// slot worth something; leaving it empty is for people who'd rather not guess.
    /// </summary>
    public IReadOnlyList<NoPictureOption> NoPictureOptions { get; } = new[]
    {
        new NoPictureOption("initials", Solnolio.Core.Localization.Texts.SettingsMedia.NoPictureInitials),
        new NoPictureOption("nothing", Solnolio.Core.Localization.Texts.SettingsMedia.NoPictureNothing),
    };

    /// <summary>The categories the page offers, in the order of the names column.</summary>
    public IReadOnlyList<SettingsCategory> Categories { get; }

    /// <summary>
    /// The Is…Page properties and ShowCategory match on these ids. The constructor drops "sync"
    /// where the install can't sync, which shifts every later index down by one.
    /// </summary>
    private static SettingsCategory[] AllCategories() => new[]
    {
        new SettingsCategory("appearance", Solnolio.Core.Localization.Texts.Settings.CategoryAppearance),
        new SettingsCategory("language", Solnolio.Core.Localization.Texts.Language.Category),
        new SettingsCategory("names", Solnolio.Core.Localization.Texts.Settings.CategoryNames),
        new SettingsCategory("dates", Solnolio.Core.Localization.Texts.Settings.CategoryDates),
        new SettingsCategory("places", Solnolio.Core.Localization.Texts.Settings.CategoryPlaces),
        new SettingsCategory("media", Solnolio.Core.Localization.Texts.Settings.CategoryMedia),
        new SettingsCategory("family-lines", Solnolio.Core.Localization.Texts.Settings.CategoryFamilyLines),
        new SettingsCategory("research", Solnolio.Core.Localization.Texts.Settings.CategoryResearch),
        new SettingsCategory("privacy", Solnolio.Core.Localization.Texts.Settings.CategoryPrivacy),
        new SettingsCategory("printing", Solnolio.Core.Localization.Texts.Printing.Category),
        new SettingsCategory("workspaces", Solnolio.Core.Localization.Texts.Settings.CategoryWorkspaces),
        new SettingsCategory("shortcuts", Solnolio.Core.Localization.Texts.Settings.CategoryShortcuts),
        new SettingsCategory("sync", Solnolio.Core.Localization.Texts.Settings.CategorySync),
        new SettingsCategory("databases", Solnolio.Core.Localization.Texts.Settings.CategoryDatabases),
        new SettingsCategory("about", Solnolio.Core.Localization.Texts.Settings.CategoryAbout),
    };

    /// <summary>
    /// Every Is…Page property reads this index through Category, so each must be named here or its
    /// pane won't switch. A new category needs an entry here, an id in AllCategories and a term in
    /// IsEmptyPage.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CategoryName), nameof(IsAppearancePage), nameof(IsLanguagePage),
        nameof(IsDatesPage), nameof(IsWorkspacesPage), nameof(IsDatabasesPage),
        nameof(IsPlacesPage), nameof(IsMediaPage), nameof(IsFamilyLinesPage), nameof(IsResearchPage), nameof(IsNamesPage),
        nameof(IsShortcutsPage), nameof(IsSyncPage), nameof(IsAboutPage), nameof(IsPrintingPage),
        nameof(IsPrivacyPage), nameof(IsEmptyPage))]
    private int selectedCategoryIndex;

    /// <summary>Shows a category by id — the toolbar's settings button opens on its own pane rather than the first.</summary>
    public void ShowCategory(string id) =>
        SelectedCategoryIndex = Math.Max(0, Categories.ToList().FindIndex(c => c.Id == id));

    /// <summary>
    /// The clamp keeps the index inside the list when a list control reports -1 or an index past
    /// the end. Categories always has at least fourteen entries, so the upper bound never drops
    /// below zero, where Math.Clamp would throw.
    /// </summary>
    private SettingsCategory Category =>
        Categories[Math.Clamp(SelectedCategoryIndex, 0, Categories.Count - 1)];

    /// <summary>Heading of the page shown — the names column itself carries the list.</summary>
    public string CategoryName => Category.Name;

    public bool IsLanguagePage => Category.Id == "language";

    /// <summary>
    /// The interface's language, the text that says what the host still can't display, and the
    /// link to the translators' page.
    /// </summary>
    public LanguagePreferences Language { get; }

    /// <summary>
    /// How the host restarts the application, or null where it can't.
    /// </summary>
    [ObservableProperty]
    public partial Func<Task>? Restart { get; set; }

    /// <summary>
    /// Asks for a file — injected by the host window. Without one the "choose a file" button is
    /// inert; the rest of the page works without it.
    /// </summary>
    public Func<IFileDialogs>? FileDialogs { get; set; }

    [ObservableProperty]
    public partial string? LanguageMessage { get; set; }

    [RelayCommand]
    private async Task RestartApp()
    {
        // Saved before asking to restart, so the page's values are written even where Restart is
        // null and nothing else happens.
        Save();
        if (Restart is not null)
        {
            await Restart();
        }
    }

    [RelayCommand]
    private async Task SaveTranslationFile()
    {
        // With no file dialogs the chain yields a finished null task, and nothing is saved or
        // reported.
        var path = await (FileDialogs?.Invoke().SaveTranslationAsync(Language.SuggestedFileName) ?? Task.FromResult<string?>(null));
        if (path is not null)
        {
            Language.SaveTranslationFile(path);
            LanguageMessage = Texts.Language.Saved(System.IO.Path.GetFileName(path));
        }
    }

    [RelayCommand]
    private async Task TryTranslationFile()
    {
        var dialogs = FileDialogs?.Invoke();
        var path = dialogs is null ? null : await dialogs.PickTranslationAsync();
        if (path is not null)
        {
            // Shows the message from trying the file and saves the settings straight away.
            LanguageMessage = Language.TryFile(path);
            Save();
        }
    }

    [RelayCommand]
    private void StopTryingTranslation()
    {
        Language.StopTrying();
        LanguageMessage = null;
        Save();
    }

    public bool IsAppearancePage => Category.Id == "appearance";

    public bool IsWorkspacesPage => Category.Id == "workspaces";

    public bool IsDatesPage => Category.Id == "dates";

    public DatePreferences Dates { get; }

    /// <summary>The order choices for the date picker.</summary>
    public IReadOnlyList<DateOrderOption> DateOrders => DatePreferences.Orders;

    public bool IsDatabasesPage => Category.Id == "databases";

    public bool IsSyncPage => Category.Id == "sync";

    public bool IsPrintingPage => Category.Id == "printing";

    public bool IsPrivacyPage => Category.Id == "privacy";

    public PrivacyPreferences? Privacy { get; }

    /// <summary>The paper chosen, falling back to the first when the setting names none of them.</summary>
    public PaperOption SelectedPaper
    {
        // The stored paper is normalized before matching. An unknown or empty one shows as the
        // first paper without being rewritten.
        get => Papers.FirstOrDefault(p => p.Id == PaperSizes.Normalize(_settings.Current.Printing.Paper))
            ?? Papers[0];
        set
        {
            // A null from a list control is ignored.
            if (value is not null && value.Id != _settings.Current.Printing.Paper)
            {
                _settings.Current.Printing.Paper = value.Id;
                OnPropertyChanged(nameof(SelectedPaper));
            }
        }
    }

    /// <summary>
    /// True only for an id with no page property of its own. Each category's Is…Page must appear
    /// here too, or its pane and the empty pane show together.
    /// </summary>
    public bool IsEmptyPage => !IsAppearancePage && !IsLanguagePage && !IsDatesPage && !IsWorkspacesPage && !IsDatabasesPage && !IsPlacesPage && !IsMediaPage && !IsFamilyLinesPage && !IsResearchPage && !IsNamesPage && !IsShortcutsPage && !IsSyncPage && !IsAboutPage && !IsPrintingPage && !IsPrivacyPage;

    public bool IsShortcutsPage => Category.Id == "shortcuts";

    /// <summary>The shortcuts page's rows and the one key combination being recorded.</summary>
    public ShortcutsSettingsViewModel Shortcuts { get; }

    public bool IsAboutPage => Category.Id == "about";

    /// <summary>
    /// About's figures and contributors, read the first time that page is opened.
    /// </summary>
    [ObservableProperty]
    public partial AboutViewModel? About { get; private set; }

    public bool IsFamilyLinesPage => Category.Id == "family-lines";

    [ObservableProperty]
    public partial KinshipSettingsViewModel? Kinship { get; set; }

    public bool IsPlacesPage => Category.Id == "places";

    public bool IsResearchPage => Category.Id == "research";

    public bool IsNamesPage => Category.Id == "names";

    /// <summary>Whether entering a first name lets the person's sex follow it.</summary>
    public bool GuessSexFromName
    {
        get => _settings.Current.Person.GuessSexFromName;
        set
        {
            if (value != _settings.Current.Person.GuessSexFromName)
            {
                _settings.Current.Person.GuessSexFromName = value;
                OnPropertyChanged(nameof(GuessSexFromName));
            }
        }
    }

    /// <summary>Whether a surname already used in this person's tree is offered while typing.</summary>
    public bool SuggestSurnames
    {
        get => _settings.Current.Person.SuggestSurnames;
        set
        {
            if (value != _settings.Current.Person.SuggestSurnames)
            {
                _settings.Current.Person.SuggestSurnames = value;
                OnPropertyChanged(nameof(SuggestSurnames));
            }
        }
    }

    public bool IsMediaPage => Category.Id == "media";

    /// <summary>Whether a click on an event image opens it in the separate image window.</summary>
    public bool EventImagesInViewer
    {
        get => _settings.Current.Media.EventImagesInViewer;
        set
        {
            if (value != _settings.Current.Media.EventImagesInViewer)
            {
                _settings.Current.Media.EventImagesInViewer = value;
                OnPropertyChanged(nameof(EventImagesInViewer));
            }
        }
    }

    /// <summary>The tone choice as the picker works with it.</summary>
    public ToneOption SelectedPictureLook
    {
        // First throws if the tone isn't among PictureLooks, so every tone FromCode can return
        // needs a row there.
        get => PictureLooks.First(o => o.Tone == PersonPictureLook);
        set
        {
            if (value is not null && value.Tone != PersonPictureLook)
            {
                // Stored as its code, not as the enum. PersonPictureLook is derived from that
                // code, so it is re-raised as well.
                _settings.Current.Media.PersonPictureLook = Solnolio.Core.Media.PictureTones.Code(value.Tone);
                OnPropertyChanged(nameof(SelectedPictureLook));
                OnPropertyChanged(nameof(PersonPictureLook));
            }
        }
    }

    public Solnolio.Core.Media.PictureTone PersonPictureLook =>
        Solnolio.Core.Media.PictureTones.FromCode(_settings.Current.Media.PersonPictureLook);

    /// <summary>Which placeholder the setting names, falling back to initials for anything unrecognised.</summary>
    public NoPictureOption SelectedNoPicture
    {
        get => NoPictureOptions.FirstOrDefault(o => o.Id == _settings.Current.Media.NoPicture)
            ?? NoPictureOptions[0];
        set
        {
            // Compared with what is shown rather than the raw setting. If the setting holds
            // something unrecognised, picking initials writes nothing, since that value already
            // reads as initials.
            if (value is not null && value.Id != SelectedNoPicture.Id)
            {
                _settings.Current.Media.NoPicture = value.Id;
                OnPropertyChanged(nameof(SelectedNoPicture));
                OnPropertyChanged(nameof(HidesInitials));
            }
        }
    }

    /// <summary>
    /// Relies on the order of NoPictureOptions, where entry 1 is "nothing". Reordering that list
    /// changes what this means.
    /// </summary>
    public bool HidesInitials => SelectedNoPicture.Id == NoPictureOptions[1].Id;

    /// <summary>Whether the initials placeholder follows the person's sex.</summary>
    public bool InitialsBySex
    {
        get => _settings.Current.Media.InitialsBySex;
        set
        {
            if (value != _settings.Current.Media.InitialsBySex)
            {
                _settings.Current.Media.InitialsBySex = value;
                OnPropertyChanged(nameof(InitialsBySex));
            }
        }
    }

    /// <summary>Whether the research panel tells you what to do next.</summary>
    public bool SuggestResearch
    {
        get => _research.Suggest;
        set
        {
            if (value != _research.Suggest)
            {
                _research.Suggest = value;
                OnPropertyChanged(nameof(SuggestResearch));
            }
        }
    }

    /// <summary>Whether a suggestion tells you what to do, with a place to open and old wording to spot.</summary>
    public bool FieldResearchTasks
    {
        get => _research.FieldTasks;
        set
        {
            if (value != _research.FieldTasks)
            {
                _research.FieldTasks = value;
                OnPropertyChanged(nameof(FieldResearchTasks));
            }
        }
    }

    /// <summary>Whether the panel keeps and shows its score out of 100.</summary>
    public bool UseResearchScore
    {
        get => _research.Score;
        set
        {
            if (value != _research.Score)
            {
                _research.Score = value;
                OnPropertyChanged(nameof(UseResearchScore));
            }
        }
    }

    /// <summary>Whether the person page is always its compact reading column.</summary>
    public bool AlwaysCompactPersonPage
    {
        get => _personLayout.AlwaysCompact;
        set
        {
            if (value != _personLayout.AlwaysCompact)
            {
                _personLayout.AlwaysCompact = value;
                OnPropertyChanged(nameof(AlwaysCompactPersonPage));
            }
        }
    }

    /// <summary>
    /// Whether the sidebar sticks to the right edge while the page scrolls, ignored in compact.
    /// </summary>
    public bool SidebarStaysInView
    {
        get => _personLayout.SidebarStaysInView;
        set
        {
            if (value != _personLayout.SidebarStaysInView)
            {
                _personLayout.SidebarStaysInView = value;
                OnPropertyChanged(nameof(SidebarStaysInView));
            }
        }
    }

    /// <summary>Whether the person page shows ages.</summary>
    public bool ShowAgeOnPersonPage
    {
        get => _personLayout.ShowsAge;
        set
        {
            if (value != _personLayout.ShowsAge)
            {
                _personLayout.ShowsAge = value;
                OnPropertyChanged(nameof(ShowAgeOnPersonPage));
            }
        }
    }

    /// <summary>The place-name choices, or null where this host has none.</summary>
    public PlacePreferences? Places { get; }

    public bool HasPlaces => Places is not null;

    public IReadOnlyList<PlaceFormOption> PlaceForms => PlacePreferences.Forms;
    public IReadOnlyList<PlaceLanguageOption> PlaceLanguages => PlacePreferences.Languages;
    public IReadOnlyList<PlaceFormOption> PlaceFallbacks => PlacePreferences.Fallbacks;
    public IReadOnlyList<PlaceFormOption> PlaceSecondLines => PlacePreferences.SecondLines;

    /// <summary>The country picker for place names, or null without place choices.</summary>
    public CountryPickerViewModel? CountryPicker { get; }

    /// <summary>The address of the map tile server. An empty one means the default server.</summary>
    public string TileUrl
    {
        get => _settings.Current.Maps.TileUrl;
        set
        {
            // Null becomes empty and surrounding spaces are trimmed before comparing, so padding
            // the same address changes nothing. An empty address is never reported as a problem.
            var trimmed = (value ?? "").Trim();
            if (trimmed != _settings.Current.Maps.TileUrl)
            {
                _settings.Current.Maps.TileUrl = trimmed;
                OnPropertyChanged(nameof(TileUrl));
                OnPropertyChanged(nameof(TileUrlProblem));
                OnPropertyChanged(nameof(HasTileUrlProblem));
            }
        }
    }

    /// <summary>Why what has been typed isn't a usable tile address, or null when it is.</summary>
    public string? TileUrlProblem =>
        TileUrl.Length > 0 && !MapTiles.IsValidTemplate(TileUrl)
            ? Solnolio.Core.Localization.Texts.SettingsPlaces.TileUrlProblem("{z}", "{x}", "{y}")
            : null;

    /// <summary>What the map-tile-server settings sentence shows.</summary>
    public string TileServerHelp => Solnolio.Core.Localization.Texts.SettingsPlaces.TileServerHelp("{z}", "{x}", "{y}");

    public bool HasTileUrlProblem => TileUrlProblem is not null;

    /// <summary>The credit shown on the map. An empty one means the default credit.</summary>
    public string TileAttribution
    {
        get => _settings.Current.Maps.TileAttribution;
        set
        {
            var trimmed = (value ?? "").Trim();
            if (trimmed != _settings.Current.Maps.TileAttribution)
            {
                _settings.Current.Maps.TileAttribution = trimmed;
                OnPropertyChanged(nameof(TileAttribution));
            }
        }
    }

    /// <summary>
    /// Downloading the maps for a region, one country at a time. Null where the host offers none.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasMapDownloads))]
    public partial MapDownloadsViewModel? MapDownloads { get; set; }

    public bool HasMapDownloads => MapDownloads is not null;

    /// <summary>Whether this install keeps a tile cache at all.</summary>
    public bool HasTileCache => _tileCache is not null;

    /// <summary>The ceilings to offer, in megabytes, smallest first.</summary>
    public IReadOnlyList<TileCacheOption> TileCacheOptions { get; }

    /// <summary>
    /// The largest the cache is allowed to grow, displayed as a number of megabytes. Lowering
    /// it removes the least-recently-used tiles until the cache fits.
    /// </summary>
    public TileCacheOption TileCacheLimit
    {
        get
        {
            var megabytes = _settings.Current.Maps.TileCacheMegabytes;
            // Shows the choice nearest the stored number without rewriting it. A stored 700 shows
            // as 500 (200 away, against 300 for 1000). A stored 375 is 125 from both 250 and 500,
            // and MinBy keeps the first, so it shows as 250.
            return TileCacheOptions.MinBy(o => Math.Abs(o.Megabytes - megabytes)) ?? TileCacheOptions[0];
        }
        set
        {
            // A null, as a list control may send while its items change, is ignored. Picking the
            // stored value again neither writes nor prunes.
            if (value is null || value.Megabytes == _settings.Current.Maps.TileCacheMegabytes)
            {
                return;
            }
            _settings.Current.Maps.TileCacheMegabytes = value.Megabytes;
            OnPropertyChanged(nameof(TileCacheLimit));
            // Not awaited, so the setter returns at once. The size line changes only when the
            // prune and the re-read after it finish.
            _ = PruneTileCacheAsync(value.Megabytes);
        }
    }

    /// <summary>How much the cache holds now, or that it holds nothing.</summary>
    [ObservableProperty]
    public partial string TileCacheSize { get; private set; } = "";

    /// <summary>A megabyte limit in bytes. A round million, since that is how far sizes are read here.</summary>
    public static long TileCacheBytes(int megabytes) => Math.Max(megabytes, 1) * 1_000_000L;

    [RelayCommand]
    private async Task DeleteTileCacheAsync()
    {
        // Without a cache, every tile-cache action returns at once.
        if (_tileCache is null)
        {
            return;
        }
        await _tileCache.ClearAsync();
        // Re-read after clearing, so the size line reports the cache as it now stands.
        await RefreshTileCacheSizeAsync();
    }

    private async Task PruneTileCacheAsync(int megabytes)
    {
        if (_tileCache is null)
        {
            return;
        }
        // TileCacheBytes counts a megabyte as 1,000,000 bytes and never less than one: 250 gives
        // 250,000,000 bytes, and 0 gives 1,000,000.
        await _tileCache.PruneAsync(TileCacheBytes(megabytes), CancellationToken.None);
        await RefreshTileCacheSizeAsync();
    }

    private async Task RefreshTileCacheSizeAsync()
    {
        if (_tileCache is null)
        {
            return;
        }
        var bytes = await _tileCache.SizeAsync(CancellationToken.None);
        // Zero bytes has its own wording rather than a formatted size.
        TileCacheSize = bytes == 0
            ? Solnolio.Core.Localization.Texts.SettingsPlaces.TileCacheEmpty
            : Solnolio.Core.Localization.Texts.SettingsPlaces.TileCacheSize(DatabasesViewModel.FormatSize(bytes));
    }

    public bool RememberTabs
    {
        get => _settings.Current.Workspaces.RememberTabs;
        set
        {
            // Turning this off empties the saved workspaces at once, and turning it back on
            // doesn't bring them back.
            if (value == _settings.Current.Workspaces.RememberTabs)
            {
                return;
            }
            _settings.Current.Workspaces.RememberTabs = value;
            if (!value)
            {
                _settings.Current.Workspaces.Saved.Clear();
            }
            OnPropertyChanged(nameof(RememberTabs));
        }
    }

    public bool ShowWorkspaceBar
    {
        get => _settings.Current.Workspaces.ShowBar;
        set
        {
            if (value != _settings.Current.Workspaces.ShowBar)
            {
                _settings.Current.Workspaces.ShowBar = value;
                OnPropertyChanged(nameof(ShowWorkspaceBar));
            }
        }
    }

    /// <summary>The named themes to choose from.</summary>
    public IReadOnlyList<AppearanceOption> ThemeOptions => AppearanceCatalog.Themes;

    /// <summary>The colour families a theme takes.</summary>
    public IReadOnlyList<ColorOption> ColorOptions => AppearanceCatalog.Colors;

    /// <summary>Corner roundness options.</summary>
    public IReadOnlyList<AppearanceOption> CornerOptions => AppearanceCatalog.Corners;

    /// <summary>Depth (shadow) options.</summary>
    public IReadOnlyList<AppearanceOption> DepthOptions => AppearanceCatalog.Depths;

    /// <summary>Text font options. The first is the platform's own default (empty name).</summary>
    public IReadOnlyList<FontOption> TextFontOptions => AppearanceCatalog.TextFonts;

    /// <summary>Heading font options; the first follows the text font.</summary>
    public IReadOnlyList<FontOption> HeadingFontOptions => AppearanceCatalog.HeadingFonts;

    public AppearanceOption Theme
    {
        get => AppearanceCatalog.Theme(Appearance.Theme);
        set => SetAppearance(value?.Id, Appearance.Theme, id => Appearance.Theme = id);
    }

    public ColorOption Colors
    {
        get => AppearanceCatalog.Color(Appearance.Colors);
        set => SetAppearance(value?.Id, Appearance.Colors, id => Appearance.Colors = id);
    }

    public AppearanceOption Corners
    {
        get => AppearanceCatalog.Corner(Appearance.Corners);
        set => SetAppearance(value?.Id, Appearance.Corners, id => Appearance.Corners = id);
    }

    public AppearanceOption Depth
    {
        get => AppearanceCatalog.Depth(Appearance.Depth);
        set => SetAppearance(value?.Id, Appearance.Depth, id => Appearance.Depth = id);
    }

    public FontOption TextFont
    {
        get => AppearanceCatalog.TextFont(Appearance.TextFont);
        set => SetAppearance(value?.Id, Appearance.TextFont, id => Appearance.TextFont = id);
    }

    public FontOption HeadingFont
    {
        get => AppearanceCatalog.HeadingFont(Appearance.HeadingFont);
        set => SetAppearance(value?.Id, Appearance.HeadingFont, id => Appearance.HeadingFont = id);
    }

    /// <summary>The slider's softest end, zero sitting between the ends.</summary>
    public int SoftestContrast => -2;

    /// <summary>The slider's strongest end.</summary>
    public int StrongestContrast => 4;

    /// <summary>The contrast as the slider reads it, a number from soft negative to strong positive.</summary>
    public double Contrast
    {
        get => Appearance.Contrast;
        set
        {
            // The slider's double is rounded away from zero, 1.5 to 2 and −1.5 to −2, and then
            // normalized. A move that rounds to the current level changes nothing and doesn't
            // reapply.
            var next = ThemeContrast.Normalize((int)Math.Round(value, MidpointRounding.AwayFromZero));
            if (next == Appearance.Contrast)
            {
                return;
            }
            Appearance.Contrast = next;
            // Laid onto the running application at once. The reset command's enabled state follows
            // the new level.
            ApplyAppearance();
            OnPropertyChanged(nameof(Contrast));
            OnPropertyChanged(nameof(ContrastText));
            ResetContrastCommand.NotifyCanExecuteChanged();
        }
    }

    /// <summary>The contrast's number as text, signed, with what it means at zero.</summary>
    public string ContrastText => Appearance.Contrast switch
    {
        0 => Solnolio.Core.Localization.Texts.Appearance.ContrastNormal,
        > 0 => "+" + Appearance.Contrast.ToString(CultureInfo.CurrentCulture),
        var level => "−" + (-level).ToString(CultureInfo.CurrentCulture),
    };

    /// <summary>The slider's strongest end.</summary>
    public int MostDimming => 5;

    /// <summary>The dimming as the slider reads it.</summary>
    public double Dimming
    {
        get => Appearance.Dimming;
        set
        {
            // Uses the same rounding as contrast, so 2.5 becomes 3 before ThemeDimming.Normalize.
            var next = ThemeDimming.Normalize((int)Math.Round(value, MidpointRounding.AwayFromZero));
            if (next == Appearance.Dimming)
            {
                return;
            }
            Appearance.Dimming = next;
            ApplyAppearance();
            OnPropertyChanged(nameof(Dimming));
            OnPropertyChanged(nameof(DimmingText));
            ResetDimmingCommand.NotifyCanExecuteChanged();
        }
    }

    /// <summary>The dimming's number, with what it means when there's none.</summary>
    public string DimmingText => Appearance.Dimming == 0
        ? Solnolio.Core.Localization.Texts.Appearance.DimmingNormal
        : Appearance.Dimming.ToString(CultureInfo.CurrentCulture);

    /// <summary>Whether the app keeps motion to a minimum.</summary>
    public bool ReduceMotion
    {
        get => Appearance.ReduceMotion;
        set
        {
            if (value != Appearance.ReduceMotion)
            {
                Appearance.ReduceMotion = value;
                OnPropertyChanged(nameof(ReduceMotion));
            }
        }
    }

    /// <summary>The interface size as a multiple; 1.0 is the default.</summary>
    public double Scale
    {
        get => Appearance.Scale;
        private set
        {
            // Compared after normalizing, so a value that normalizes to the current scale raises
            // nothing. Each real change re-checks all three scale commands.
            var normalized = DisplayScale.Normalize(value);
            if (normalized == Appearance.Scale)
            {
                return;
            }
            Appearance.Scale = normalized;
            OnPropertyChanged(nameof(Scale));
            OnPropertyChanged(nameof(ScaleText));
            ScaleUpCommand.NotifyCanExecuteChanged();
            ScaleDownCommand.NotifyCanExecuteChanged();
            ResetScaleCommand.NotifyCanExecuteChanged();
        }
    }

    /// <summary>What the scale row says, with its keys when there are any to say.</summary>
    public string ScaleHelp
    {
        get
        {
            var up = _shortcuts.Text("scale-up");
            var down = _shortcuts.Text("scale-down");
            var reset = _shortcuts.Text("scale-reset");
            // An empty text means no key is bound for that action. The seven cases name only the
            // bound keys. With none bound, the row keeps just the plain help.
            var keys = (up.Length > 0, down.Length > 0, reset.Length > 0) switch
            {
                (true, true, true) => Solnolio.Core.Localization.Texts.Appearance.ScaleKeysAll(up, down, reset),
                (true, false, true) => Solnolio.Core.Localization.Texts.Appearance.ScaleKeysUpReset(up, reset),
                (false, true, true) => Solnolio.Core.Localization.Texts.Appearance.ScaleKeysDownReset(down, reset),
                (true, true, false) => Solnolio.Core.Localization.Texts.Appearance.ScaleKeysUpDown(up, down),
                (true, false, false) => Solnolio.Core.Localization.Texts.Appearance.ScaleKeysUp(up),
                (false, true, false) => Solnolio.Core.Localization.Texts.Appearance.ScaleKeysDown(down),
                (false, false, true) => Solnolio.Core.Localization.Texts.Appearance.ScaleKeysReset(reset),
                _ => null,
            };
            return keys is null ? Solnolio.Core.Localization.Texts.Appearance.ScaleHelp : Solnolio.Core.Localization.Texts.Appearance.ScaleHelp + " " + keys;
        }
    }

    public string ScaleUpToolTip => Solnolio.Core.Localization.Texts.Appearance.Larger + _shortcuts.Hint("scale-up");

    public string ScaleDownToolTip => Solnolio.Core.Localization.Texts.Appearance.Smaller + _shortcuts.Hint("scale-down");

    public string ResetScaleToolTip => Solnolio.Core.Localization.Texts.Appearance.BackTo100 + _shortcuts.Hint("scale-reset");

    /// <summary>The scale as written for a person, 100 percent at the default.</summary>
    public string ScaleText => (Scale * 100).ToString("0", CultureInfo.CurrentCulture) + " %";

    /// <summary>
    /// Read afresh from _settings.Current on every access rather than held.
    /// </summary>
    private AppearanceSettings Appearance => _settings.Current.Appearance;

    /// <summary>Lays the page's appearance onto the running application.</summary>
    public void ApplyAppearance() => _appearance.Apply(Appearance);

    public void Save() => _settings.Save();

    [RelayCommand(CanExecute = nameof(CanScaleUp))]
    private void ScaleUp() => Scale = DisplayScale.Larger(Scale);

    [RelayCommand(CanExecute = nameof(CanScaleDown))]
    private void ScaleDown() => Scale = DisplayScale.Smaller(Scale);

    [RelayCommand(CanExecute = nameof(CanResetScale))]
    private void ResetScale() => Scale = 1.0;

    /// <summary>
    /// Goes through the Contrast setter, so the reset is applied and announced, and it disables its
    /// own command.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanResetContrast))]
    private void ResetContrast() => Contrast = 0;

    private bool CanResetContrast() => Appearance.Contrast != 0;

    [RelayCommand(CanExecute = nameof(CanResetDimming))]
    private void ResetDimming() => Dimming = 0;

    private bool CanResetDimming() => Appearance.Dimming != 0;

    private bool CanScaleUp() => Scale < DisplayScale.Largest;

    private bool CanScaleDown() => Scale > DisplayScale.Smallest;

    private bool CanResetScale() => Scale != 1.0;

    // Writes through the whole appearance, not the one property, so changing the font
    // doesn't reset the theme and vice versa.
    private void SetAppearance(string? id, string current, Action<string> store,
        [System.Runtime.CompilerServices.CallerMemberName] string property = "")
    {
        // A null id, as a cleared picker sends, changes nothing. The compiler fills property with
        // the calling member's name, such as "Theme" when called from the Theme setter, so each
        // setter raises its own property.
        if (id is null || id == current)
        {
            return;
        }
        store(id);
        ApplyAppearance();
        OnPropertyChanged(property);
    }

    /// <summary>
    /// Runs on every change of pane. Leaving any pane stops a key capture, so no recording carries
    /// on past the shortcuts page.
    /// </summary>
    partial void OnSelectedCategoryIndexChanged(int value)
    {
        Shortcuts.StopRecording();
        // The places page re-reads its packs, its cache size and its downloads each time it is
        // opened. None of these calls is awaited.
        if (IsPlacesPage && Places is not null)
        {
            _ = Places.ReadPacksAsync();
        }
        if (IsPlacesPage)
        {
            _ = RefreshTileCacheSizeAsync();
            MapDownloads?.RefreshAsync();
        }
        if (IsAboutPage)
        {
            // About is built the first time its page opens and then kept.
            About ??= new AboutViewModel();
        }
    }
}
