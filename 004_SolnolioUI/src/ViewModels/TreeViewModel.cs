/*
 * Shows the family graph around the pane's current record as a chart, a fan or an outline, and
 * keeps every option in TreeSettings. The constructor copies the stored settings into observable
 * properties while _loading is set. After that, each property's change handler writes its setting
 * back and calls Rebuild. Rebuild does nothing while detached. Otherwise it bumps a version
 * counter, cancels the previous build and starts BuildAsync. BuildAsync collects people on the
 * thread pool, reads their details from the database, lays them out and posts the result back
 * through the UI-thread callback, where a stale version is dropped. Branches opened or hidden by
 * hand live in two sets that are saved on the pane, keyed to the focus they were chosen on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Names;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using Solnolio.UI.Util;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>Shows an indexed database as a pedigree tree.</summary>
public partial class TreeViewModel : ViewModelBase, IDisposable, IPagePanels
{
	/// <summary>Generation choices offered by the tree options.</summary>
	public static IReadOnlyList<int> GenerationChoices { get; } = Enumerable.Range(0, 11).ToList();
	/// <summary>
	/// Each choice pairs an enum value with its display text. The constructor finds the stored
	/// direction by enum name, ignoring case, and falls back to the first entry, Both.
	/// </summary>
	public IReadOnlyList<TreeChoice<TreeDirection>> Directions { get; } =
		[
			new(TreeDirection.Both, Texts.Tree.DirectionBoth),
			new(TreeDirection.Ancestors, Texts.Tree.DirectionAncestors),
			new(TreeDirection.Descendants, Texts.Tree.DirectionDescendants)
		];
	public IReadOnlyList<TreeChoice<TreeSpacing>> Spacings { get; } =
		[
			new(TreeSpacing.Compact, Texts.Tree.SpacingCompact),
			new(TreeSpacing.Symmetrical, Texts.Tree.SpacingSpacious)
		];
	public IReadOnlyList<TreeChoice<TreePictureSize>> PictureSizes { get; } =
		[
			new(TreePictureSize.Small, Texts.Tree.PictureSmall),
			new(TreePictureSize.Large, Texts.Tree.PictureLarge)
		];
	public IReadOnlyList<TreeChoice<TreeViewMode>> ViewModes { get; } =
		[
			new(TreeViewMode.Chart, Texts.Tree.ViewChart),
			new(TreeViewMode.Fan, Texts.Tree.ViewFan, Texts.Tree.ViewFanTip),
			new(TreeViewMode.Outline, Texts.Tree.ViewOutline)
		];
	/// <summary>
	/// When the stored angle matches none of these, the constructor falls back to FanAngles[1], the
	/// 240 entry.
	/// </summary>
	public IReadOnlyList<TreeChoice<int>> FanAngles { get; } =
		[new(180, Texts.Tree.FanHalf), new(240, "240°"), new(360, Texts.Tree.FanFull)];
	public IReadOnlyList<TreeChoice<TreeOrientation>> Orientations { get; } =
		[
			new(TreeOrientation.Vertical, Texts.Tree.OrientationVertical),
			new(TreeOrientation.Horizontal, Texts.Tree.OrientationHorizontal)
		];
	/// <summary>
	/// Formats life dates, life lines and couple dates for cards and outline rows.
	/// </summary>
	private readonly PersonText _text = new();
	/// <summary>
	/// Debounce window used by OnDataChanged to fold a burst of database changes into one rebuild.
	/// </summary>
	private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(150);
	/// <summary>
	/// Per-person choice of which parents to follow. A copy goes into every layout request, and
	/// entries are loaded from and written to the settings.
	/// </summary>
	private readonly Dictionary<Guid, Pedigree> _parentLines = [];
	/// <summary>
	/// Per-person partner overrides. A key holding null is a stored choice of its own, distinct
	/// from a missing key, which means the default partner.
	/// </summary>
	private readonly Dictionary<Guid, Guid?> _partnerChoices = [];
	/// <summary>
	/// Branches hidden by hand. TreeBranchToggles.Apply edits this set together with _expanded, and
	/// both are copied into each layout request and saved on the pane.
	/// </summary>
	private readonly HashSet<TreeBranchKey> _collapsed = [];
	private readonly HashSet<TreeBranchKey> _expanded = [];
	private readonly PaneViewModel _pane;
	private readonly IDatabaseService _database;
	private readonly TreeSettings _settings;
	private readonly Action<Action> _onUiThread;
	private readonly Func<DialogViewModel, Task<bool>>? _showDialog;
	private readonly DatePreferences _datePreferences;
	private readonly PlacePreferences? _places;
	private readonly PeopleDirectory _people;
	private readonly Func<DateOnly> _today;
	/// <summary>
	/// Shared task for the event-type load; it is cleared on failure so the next caller starts a
	/// fresh load.
	/// </summary>
	private Task<IReadOnlyList<EventTypeRecord>>? _eventTypes;
	/// <summary>
	/// True only while the constructor assigns properties from settings. OptionChanged then skips
	/// Rebuild, and OnShowOptionsChanged skips writing back.
	/// </summary>
	private readonly bool _loading;
	/// <summary>
	/// _build cancels an in-flight layout; _changeDelay cancels a pending debounced rebuild.
	/// </summary>
	private CancellationTokenSource? _build, _changeDelay;
	/// <summary>
	/// _stale starts true so the first Attach builds the tree even though the constructor never
	/// calls Rebuild.
	/// </summary>
	private bool _attached, _stale = true;
	/// <summary>
	/// Incremented by every attached Rebuild; results posted back from BuildAsync are applied only
	/// while their version still matches.
	/// </summary>
	private int _version;

	public TreeViewModel(PaneViewModel pane, IDatabaseService database, TreeSettings settings,
		Action<Action> onUiThread, MediaThumbnails? thumbnails = null,
		Func<DialogViewModel, Task<bool>>? showDialog = null,
		DatePreferences? dates = null, PeopleDirectory? people = null, Func<DateOnly>? today = null,
		PlacePreferences? places = null)
	{
		_places = places;
		_pane = pane;
		_database = database;
		_settings = settings;
		_onUiThread = onUiThread;
		_showDialog = showDialog;
		_datePreferences = dates ?? new DatePreferences(new DateSettings());
		_people = people ?? new PeopleDirectory(database, new PersonPageSettings(), onUiThread);
		_today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
		// The generated On*Changed handlers fire during the assignments below, so this flag must
		// be set first.
		_loading = true;
		Direction = Directions.FirstOrDefault(d => d.Value.ToString().Equals(settings.Direction,
			StringComparison.OrdinalIgnoreCase)) ?? Directions[0];
		// Stored counts are kept within GenerationChoices' 0 to 10 range; for example, a stored 15
		// becomes 10 and -2 becomes 0.
		Ancestors = Math.Clamp(settings.Ancestors, 0, 10);
		Descendants = Math.Clamp(settings.Descendants, 0, 10);
		ShowPartners = settings.ShowPartners;
		//the settings file stores a text choice; the view talks in terms of a boolean
		OnePartner = settings.Partners == "one";
		ShowChildrenOfHiddenPartners = settings.ShowChildrenOfHiddenPartners;
		ShowSiblings = settings.ShowSiblings;
		ShowPartnersOtherChildren = settings.ShowPartnersOtherChildren;
		ShowParentsOtherPartners = settings.ShowParentsOtherPartners;
		ShowMissingParents = settings.ShowMissingParents;
		ShowDates = settings.ShowDates;
		ShowPictures = settings.ShowPictures;
		// Any stored text other than "small" selects the large size.
		PictureSize = settings.PictureSize == "small" ? PictureSizes[0] : PictureSizes[1];
		Pictures = thumbnails is null ? null : new TreePictures(thumbnails, onUiThread);
		ShowOptions = pane.PanelOpen(PagePanel.Left, settings.ShowOptions);
		// Any stored text other than "spacious" selects compact spacing.
		Spacing = settings.Spacing == "spacious" ? Spacings[1] : Spacings[0];
		Orientation = settings.Orientation == "horizontal" ? Orientations[1] : Orientations[0];
		// Single succeeds because each view mode appears exactly once in ViewModes; an unknown
		// stored view maps to Chart.
		ViewMode = ViewModes.Single(v => v.Value == settings.View switch
		{
			"outline" => TreeViewMode.Outline,
			"fan" => TreeViewMode.Fan,
			_ => TreeViewMode.Chart
		});
		// A stored angle such as 300, which is not offered, falls back to 240.
		FanAngle = FanAngles.FirstOrDefault(a => a.Value == settings.FanAngle) ?? FanAngles[1];
		// From here on, option changes trigger rebuilds; no rebuild is requested yet, since _stale
		// already defers the first build to Attach.
		_loading = false;
		foreach (var line in settings.ParentLines)
		{
			// Parsing ignores case; lines that name no Pedigree value are dropped silently.
			if (Enum.TryParse<Pedigree>(line.Line, true, out var parsed)) _parentLines[line.PersonId] = parsed;
		}
		foreach (var choice in settings.PartnerChoices) _partnerChoices[choice.PersonId] = choice.PartnerId;
		// Restores hand-made branch choices only if the pane's saved state belongs to its current
		// record.
		LoadBranches();
		// Lets a change of the pane's record refocus the tree; Dispose removes this handler.
		_pane.PropertyChanged += OnPaneChanged;
		// The search's pick goes through Refocus, the same path as clicking a card.
		Search = new PersonSearchViewModel(database, onUiThread, Refocus);
	}
	/// <summary>
	/// Changing the direction changes which generation and missing-parent options are enabled, so
	/// those bindings are refreshed.
	/// </summary>
	[ObservableProperty, NotifyPropertyChangedFor(nameof(AncestorsEnabled), nameof(DescendantsEnabled),
		nameof(MissingParentsEnabled), nameof(MissingParentsShown), nameof(DirectionShown))]
	public partial TreeChoice<TreeDirection> Direction { get; set; }
	public bool DirectionEnabled => !IsFan;
	public TreeChoice<TreeDirection> DirectionShown
	{
		// The fan always shows ancestors, so it reports Ancestors and ignores writes; the stored
		// Direction is left untouched and comes back when the chart is shown again.
		get => IsFan ? Directions.Single(d => d.Value == TreeDirection.Ancestors) : Direction;
		set { if (!IsFan && value is not null) Direction = value; }
	}
	[ObservableProperty] public partial int Ancestors { get; set; }
	[ObservableProperty] public partial int Descendants { get; set; }
	[ObservableProperty, NotifyPropertyChangedFor(nameof(ChildrenOfHiddenPartnersEnabled),
		nameof(PartnersShown), nameof(PartnerSubOptionsEnabled))] public partial bool ShowPartners { get; set; }
	public bool PartnerOptionsEnabled => !IsFan;
	public bool PartnerSubOptionsEnabled => ShowPartners && PartnerOptionsEnabled;
	/// <summary>
	/// Reads false in the fan even when ShowPartners is on, while writes always go through, so the
	/// user's choice survives a mode switch; the other *Shown properties follow the same pattern.
	/// </summary>
	public bool PartnersShown
	{
		get => ShowPartners && PartnerOptionsEnabled;
		set => ShowPartners = value;
	}
	[ObservableProperty, NotifyPropertyChangedFor(nameof(ChildrenOfHiddenPartnersEnabled))]
	public partial bool OnePartner { get; set; }
	public bool ChildrenOfHiddenPartnersEnabled => ShowPartners && OnePartner && PartnerOptionsEnabled;
	[ObservableProperty] public partial bool ShowChildrenOfHiddenPartners { get; set; }
	[ObservableProperty, NotifyPropertyChangedFor(nameof(SiblingsShown))]
	public partial bool ShowSiblings { get; set; }
	/// <summary>
	/// Sibling options are off for a horizontal chart and for the fan.
	/// </summary>
	public bool SiblingOptionsEnabled => !IsHorizontalChart && !IsFan;
	public bool SiblingsShown
	{
		get => ShowSiblings && SiblingOptionsEnabled;
		set => ShowSiblings = value;
	}
	[ObservableProperty, NotifyPropertyChangedFor(nameof(PartnersOtherChildrenShown))]
	public partial bool ShowPartnersOtherChildren { get; set; }

	public bool ParentsOtherPartnersShown
	{
		get => ShowParentsOtherPartners && SiblingOptionsEnabled;
		set => ShowParentsOtherPartners = value;
	}
	[ObservableProperty, NotifyPropertyChangedFor(nameof(ParentsOtherPartnersShown))]
	public partial bool ShowParentsOtherPartners { get; set; }

	public bool PartnersOtherChildrenShown
	{
		get => ShowPartnersOtherChildren && PartnerOptionsEnabled;
		set => ShowPartnersOtherChildren = value;
	}

	[ObservableProperty, NotifyPropertyChangedFor(nameof(MissingParentsShown))]
	public partial bool ShowMissingParents { get; set; }
	/// <summary>
	/// False in the outline, and false outside the fan when the direction is Descendants only.
	/// </summary>
	public bool MissingParentsEnabled => (IsChart || IsFan) && AncestorsEnabled;
	public bool MissingParentsShown
	{
		get => ShowMissingParents && MissingParentsEnabled;
		set => ShowMissingParents = value;
	}

	[ObservableProperty] public partial bool ShowDates { get; set; }
	[ObservableProperty, NotifyPropertyChangedFor(nameof(PicturesShown))] public partial bool ShowPictures { get; set; }

	/// <summary>Only the chart has a card to put a picture in.</summary>
	public bool PicturesEnabled => IsChart;
	public bool PicturesShown
	{
		get => ShowPictures && PicturesEnabled;
		set => ShowPictures = value;
	}
	public ITreePictureSource? Pictures { get; }
	[ObservableProperty] public partial TreeChoice<TreePictureSize> PictureSize { get; set; }

	/// <summary>The picture size the drawn chart should use: nothing when pictures are off or none could load.</summary>
	private TreePictureSize CardPictures
		=> ShowPictures && Pictures is not null ? PictureSize.Value : TreePictureSize.None;
	[ObservableProperty] public partial TreeChoice<TreeSpacing> Spacing { get; set; }
	[ObservableProperty, NotifyPropertyChangedFor(nameof(IsChart), nameof(IsOutline), nameof(IsFan),
		nameof(HasCanvas))] public partial TreeChoice<TreeViewMode> ViewMode { get; set; }
	[ObservableProperty] public partial TreeChoice<int> FanAngle { get; set; }
	[ObservableProperty] public partial TreeChoice<TreeOrientation> Orientation { get; set; }
	public bool IsChart => ViewMode.Value == TreeViewMode.Chart;
	public bool IsFan => ViewMode.Value == TreeViewMode.Fan;
	public bool HasCanvas => IsChart || IsFan;
	public bool IsHorizontalChart => IsChart && Orientation.Value == TreeOrientation.Horizontal;
	public bool IsOutline => ViewMode.Value == TreeViewMode.Outline;
	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasTree), nameof(ShowsStart))]
	public partial IReadOnlyList<OutlineRowViewModel> OutlineRows { get; private set; } = [];
	[ObservableProperty] public partial OutlineRowViewModel? SelectedRow { get; set; }
	[ObservableProperty] public partial bool ShowOptions { get; set; }
	/// <summary>
	/// The fan always draws ancestors; otherwise only a Descendants direction turns them off.
	/// </summary>
	public bool AncestorsEnabled => IsFan || Direction.Value != TreeDirection.Descendants;
	public bool DescendantsEnabled => !IsFan && Direction.Value != TreeDirection.Ancestors;
	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasTree), nameof(ShowsStart))]
	public partial TreeLayout? Layout { get; private set; }
	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasTree), nameof(ShowsStart))]
	public partial FanLayout? Fan { get; private set; }
	[ObservableProperty] public partial IReadOnlyDictionary<Guid, TreeCardContent> Contents { get; private set; }
		= new Dictionary<Guid, TreeCardContent>();
	[ObservableProperty, NotifyCanExecuteChangedFor(nameof(OpenSelectedCommand))] public partial Guid? SelectedPersonId { get; set; }
	[ObservableProperty] public partial string? FocusName { get; private set; }
	[ObservableProperty] public partial NameParts? FocusParts { get; private set; }
	[ObservableProperty] public partial string? FocusLife { get; private set; }
	[ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsStart))] public partial bool IsBuilding { get; private set; }
	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasNotice))] public partial string? Notice { get; private set; }
	public bool HasNotice => Notice is not null;
	public bool HasBranchChoices => _collapsed.Count > 0 || _expanded.Count > 0;
	/// <summary>
	/// Only one of the three results is filled at a time, because Show, ShowOutline and ShowFan
	/// each clear the other two.
	/// </summary>
	public bool HasTree => Layout is { Cards.Count: > 0 } || OutlineRows.Count > 0
		|| Fan?.Segments is { Count: > 0 };
	public bool ShowsStart => !HasTree && !IsBuilding;
	/// <summary>Whether a database is open at all.</summary>
	public bool IsDatabaseOpen => _database.Graph is not null;
	/// <summary>Whether the database is open but no person exists yet.</summary>
	public bool IsTreeEmpty => _database.Graph?.PersonCount == 0;
	/// <summary>The inline search this screen offers.</summary>
	public PersonSearchViewModel Search { get; }
	/// <summary>Whether the start search should be offered right now.</summary>
	public bool ShowsStartSearch => IsDatabaseOpen && !IsTreeEmpty;
	/// <summary>Whether the app-wide side panel this screen offers should be open right now.</summary>
	bool? IPagePanels.LeftPanelOpen => ShowOptions;
	/// <summary>
	/// These values are read from the database service, not from generated properties, so nothing
	/// else raises their change; this runs on attach and after data or database changes.
	/// </summary>
	private void NotifyDatabaseState()
	{
		OnPropertyChanged(nameof(IsDatabaseOpen));
		OnPropertyChanged(nameof(IsTreeEmpty));
		OnPropertyChanged(nameof(ShowsStartSearch));
	}
	/// <summary>Watches the index for changes while this screen is open.</summary>
	public void Attach()
	{
		// Repeated calls would subscribe the handlers twice, so a second Attach is a no-op.
		if (_attached) return;
		_attached = true;
		_database.DataChanged += OnDataChanged;
		_database.CurrentChanged += OnDatabaseChanged;
		_people.Changed += OnPeopleChanged;
		NotifyDatabaseState();
		// Called once directly so HomeId catches up with changes made while this screen was
		// detached.
		OnPeopleChanged(null, EventArgs.Empty);
		// Rebuilds only when something was requested while detached, or when this is the first
		// attach.
		if (_stale) Rebuild();
	}
	/// <summary>Stops watching the index, e.g. while another screen is shown.</summary>
	public void Detach()
	{
		if (!_attached) return;
		_attached = false;
		_database.DataChanged -= OnDataChanged;
		_database.CurrentChanged -= OnDatabaseChanged;
		_people.Changed -= OnPeopleChanged;
		// A build interrupted here must be redone on the next Attach. The check comes before
		// Cancel, because Cancel sets _build to null.
		if (_build is not null) _stale = true;
		Cancel(ref _build);
		Search.Cancel();
		Cancel(ref _changeDelay);
	}
	public void Dispose()
	{
		// Detaches first, then drops the pane handler that only the constructor adds.
		Detach();
		_pane.PropertyChanged -= OnPaneChanged;
	}
	[RelayCommand]
	private void Refocus(Guid personId)
	{
		// Always selects the person. When the pane already shows them, no navigation follows;
		// otherwise the pane's record change reaches OnPaneChanged, which rebuilds.
		SelectedPersonId = personId;
		if (_pane.RecordId == personId) return;
		ShowPerson(personId);
	}
	[ObservableProperty, NotifyCanExecuteChangedFor(nameof(GoHomeCommand))]
	public partial Guid? HomeId { get; private set; }
	/// <summary>
	/// The generated setter notifies GoHomeCommand, so the Home button enables itself once a home
	/// person exists.
	/// </summary>
	private void OnPeopleChanged(object? sender, EventArgs e) => HomeId = _people.Home;
	private bool HasHome() => HomeId is not null;
	[RelayCommand(CanExecute = nameof(HasHome))]
	private void GoHome()
	{
		if (HomeId is not { } id) return;
		SelectedPersonId = id;
		// Selects home and navigates only when the pane is on another record.
		if (_pane.RecordId != id) ShowPerson(id);
	}
	/// <summary>Remembers how a person's parents should be read; only here, never in the record.</summary>
	public void ShowParentLine(Guid personId, Pedigree line)
	{
		// Birth is kept in the dictionary but saved as null, so the settings hold only departures
		// from the default.
		_parentLines[personId] = line;
	_settings.SetParentLine(personId, line == Pedigree.Birth ? null : line.ToString().ToLowerInvariant());
		Rebuild();
	}

	/// <summary>Remembers an explicit extra-partner choice and redraws that person's chart.</summary>
	public void ShowPartner(Guid personId, Guid? partnerId, TreePartnerChoice choice)
	{
		// Picking the partner the layout already shows by default removes the override. For
		// example, if OptionShown is A, choosing A removes the key; choosing B stores B; choosing
		// none stores null and passes true as the last argument.
		if (partnerId == choice.OptionShown)
		{
			_partnerChoices.Remove(personId);
			_settings.SetPartnerChoice(personId, null, false);
		}
		else
		{
			_partnerChoices[personId] = partnerId;
			_settings.SetPartnerChoice(personId, partnerId, partnerId is null);
		}
		Rebuild();
	}

	/// <summary>Display name for picker menus, with the life dates when known.</summary>
	public string PartnerLabel(Guid personId)
	{
		// Reads the drawn card's name and falls back to NoName for a person not currently drawn;
		// life dates are appended only when the card has them.
		var name = NameOf(personId) ?? Texts.Common.NoName;
		var life = Contents.GetValueOrDefault(personId)?.Life;
		return life is null ? name : Texts.Tree.NameWithLife(name, life);
	}

	[RelayCommand] private void OpenPerson(Guid personId)
	{
		// Every shown card already carries its name, so the tab gets it straight away
		ShowPerson(personId);
		// Switches the pane to the person section after pointing it at the person.
		_pane.Section = AppSection.Person;
	}

	/// <summary>Whether the pane can open a person in a new tab.</summary>
	public bool CanOpenInNewTab => _pane.CanOpenInNewTab;

	[RelayCommand] private void OpenPersonInNewTab(Guid personId) => _pane.OpenInNewTab(personId);

	/// <summary>Whether this screen can show the dialog that adds a person.</summary>
	public bool CanAddParents => _showDialog is not null;

	/// <summary>Adds a parent for a child that has none: the shell's model-driven add-person panel, prefilled.</summary>
	[RelayCommand(CanExecute = nameof(CanAddParents))]
	private async Task AddParent(TreePlaceholder? missing)
	{
		// Does nothing without a placeholder or without a dialog host.
		if (missing is null || _showDialog is null) return;
		var childId = missing.ChildId;
		var name = NameOf(childId) ?? Texts.Common.NoName;
		try
		{
			// A locked child gets an explanatory dialog instead of the add panel. Only
			// invalid-operation and IO errors from the read become an error dialog; other
			// exceptions propagate.
			if (await _database.ReadPersonAsync(childId) is { Locked: true })
			{
				await ShowErrorAsync(Texts.Tree.ChildLocked(name), Texts.Tree.UnlockToAddParents);
				return;
			}
		}
		catch (Exception ex) when (ex is InvalidOperationException or System.IO.IOException)
		{
			await ShowErrorAsync(Texts.Tree.ParentNotAdded, ex.Message);
			return;
		}
		var content = Contents.GetValueOrDefault(childId);
		// The child is described from its drawn card where possible, with the sex code taken from
		// the graph.
		var selected = new PersonOption(childId, name, content?.Life,
			PersonText.SexCode(_database.Graph?.SexOf(childId)), content?.Name, null);
		// The placeholder's role picks the title and the prefilled sex: Father gives "M", Mother
		// gives "F", and any other role leaves the sex open.
		var (titleText, sex) = missing.Role switch
		{
			TreeParentRole.Father => (Texts.Tree.AddFatherOf(name), (string?)"M"),
			TreeParentRole.Mother => (Texts.Tree.AddMotherOf(name), "F"),
			_ => (Texts.Tree.AddParentOf(name), null)
		};
		// The prefill links the new person to the child with RelationKind.Child; the event types
		// come through the shared cached load.
		var outcome = await new PersonAdder(_database, _people, _datePreferences, _onUiThread, _today,
			_showDialog, EventTypesAsync, _places).AddAsync(new AddPrefill(titleText, sex,
			[(selected, RelationKind.Child)]));
		// When the adder points to an existing person instead, that person is opened as if their
		// card had been clicked.
		if (outcome.OpenInstead is { } existing) OpenPerson(existing);
	}

	/// <summary>Asks for the tree's very first person and selects the new card.</summary>
	[RelayCommand]
	private async Task AddFirstPerson()
	{
		if (_showDialog is null) return;
		var outcome = await new PersonAdder(_database, _people, _datePreferences, _onUiThread, _today,
			_showDialog, EventTypesAsync, _places).AddAsync();
		// A newly added person is preferred over one offered instead; either way the tree
		// refocuses on them.
		if ((outcome.Added ?? outcome.OpenInstead) is { } id) Refocus(id);
	}

	/// <summary>The missing-parent placeholders drawn for this person.</summary>
	public IReadOnlyList<TreePlaceholder> MissingParentsOf(Guid personId)
	{
		// Placeholders exist only on chart cards and fan segments; the outline yields none.
		IEnumerable<TreeCard>? cards = IsFan ? Fan?.Segments.Select(s => s.Card)
			: IsChart ? Layout?.Cards : null;
		// Returns an empty list when no dialog can be shown, because the placeholders could not be
		// acted on.
		return CanAddParents && cards is not null
			? [.. cards.Where(c => c.Placeholder is { } p && p.ChildId == personId).Select(c => c.Placeholder!)]
			: [];
	}

	/// <summary>The service's load, started once so the tree page and the panel share its outcome.</summary>
	private async Task<IReadOnlyList<EventTypeRecord>> EventTypesAsync()
	{
		// ??= starts the load only once, so concurrent callers await the same task.
		var load = _eventTypes ??= _database.ReadEventTypesAsync();

		try { return await load; }
		// A failed load is tried again on the next ask
		catch { _eventTypes = null; throw; }
	}

	/// <summary>
	/// Resolves at once when no dialog host was given, so callers can always await it.
	/// </summary>
	private Task ShowErrorAsync(string title, string message)
		=> _showDialog?.Invoke(new MessageDialogViewModel { Title = title, Message = message,
			ConfirmText = Texts.Common.Ok, CancelText = "" }) ?? Task.CompletedTask;
	/// <summary>
	/// Enabled when either a card is selected or the pane has a record.
	/// </summary>
	private bool CanOpenSelected() => SelectedPersonId is not null || _pane.RecordId is not null;
	[RelayCommand(CanExecute = nameof(CanOpenSelected))]
	private void OpenSelected()
	{
		// The selected card wins over the pane's record.
		OpenPerson(SelectedPersonId ?? _pane.RecordId ?? Guid.Empty);
	}

	[RelayCommand]
	private void ToggleOptions() => ShowOptions = !ShowOptions;

	/// <summary>The Options key, through the app-wide shortcut that found the right screen.</summary>
	bool IPagePanels.ToggleLeftPanel()
	{
		// Always reports true after toggling the panel.
		ToggleOptions();
		return true;
	}

	[RelayCommand]
	private void ToggleBranch(TreeBranchRequest? request)
	{
		if (request is null) return;
		// Apply is told the branch's default state so it can change the right set; notify, save
		// and rebuild follow in that order, so the pane's saved state matches what is drawn.
		TreeBranchToggles.Apply(_collapsed, _expanded, request, HiddenByDefault(request.Branch));
		OnPropertyChanged(nameof(HasBranchChoices));
		SaveBranches();
		Rebuild();
	}

	/// <summary>The state a branch is drawn in before anyone has touched a toggle on it.</summary>
	private bool HiddenByDefault(TreeBranchKey branch)
	{
		// The chart's own rule is checked first; the outline case below makes descendant branches
		// of sibling rows hidden by default.
		if (TreeBranchToggles.HiddenOnChart(branch, Layout, _pane.RecordId, ShowSiblings)) return true;
		//The outline has no layout to read siblings from, only these rows
		return branch.Branch == TreeBranch.Descendants && OutlineRows.Any(r => r.PersonId == branch.PersonId
			&& r.Row.Kind is OutlineRowKind.Sibling or OutlineRowKind.AncestorSibling);
	}

	/// <summary>Whether any sibling branch is drawn open and can be hidden.</summary>
	public bool HasOpenSiblings
		=> (Layout?.Cards.Any(c => c.SiblingToggle == TreeToggle.Collapse) ?? false)
		|| OutlineRows.Any(r => r.Row.SiblingToggle == TreeToggle.Collapse);

	/// <summary>Hides the focus's siblings again and drops every sibling branch opened by hand.</summary>
	[RelayCommand]
	private void HideAllSiblings()
	{
		// Drops every sibling branch opened by hand. The focus's own siblings are shown by
		// default, so hiding them needs an explicit collapse key, added only when they are drawn
		// open and ShowSiblings is on.
		_expanded.RemoveWhere(b => b.Branch == TreeBranch.Siblings);
		bool found = Layout?.Cards.Any(c => c.Role == TreeCardRole.Focus
			&& c.SiblingToggle == TreeToggle.Collapse) == true
			|| OutlineRows.Any(r => r.IsFocus && r.Row.SiblingToggle == TreeToggle.Collapse);
		if (found && ShowSiblings
			&& _pane.RecordId is { } id) _collapsed.Add(new TreeBranchKey(id, TreeBranch.Siblings));
		OnPropertyChanged(nameof(HasBranchChoices));
		SaveBranches();
		Rebuild();
	}

	[RelayCommand] private void ResetBranches()
	{
		// Clearing also saves, which removes the pane's saved tree state.
		ClearBranches();
		Rebuild();
	}

	private void ClearBranches()
	{
		_collapsed.Clear();
		_expanded.Clear();
		OnPropertyChanged(nameof(HasBranchChoices));
		SaveBranches();
	}

	/// <summary>Saved on the pane together with the focus they were chosen on.</summary>
	private void SaveBranches()
	{
		// Without a record or without any choices, the pane's saved state is cleared rather than
		// saved empty.
		if (_pane.RecordId is not { } focus || !HasBranchChoices)
		{
			_pane.TreeState = null;
			return;
		}
		// Collapsed keys are saved with Hidden true and expanded keys with Hidden false;
		// LoadBranches uses the same flag to put each key back in its set.
		_pane.TreeState = new SavedTreeState
		{
			FocusId = focus,
			Branches = [.. _collapsed.Select(b => new SavedBranch
			{
				PersonId = b.PersonId, Direction = DirectionText(b.Branch), Hidden = true
			}), .. _expanded.Select(b => new SavedBranch
			{
				PersonId = b.PersonId, Direction = DirectionText(b.Branch), Hidden = false
			})]
		};
	}

	/// <summary>
	/// The saved view lives on the pane, so it follows the pane rather than this view model.
	/// </summary>
	public SavedTreeView? SavedView => _pane.TreeView;

	public void RememberView(SavedTreeView view) => _pane.TreeView = view;

	/// <summary>
	/// Must stay the reverse of the switch in LoadBranches. Both map anything unknown to
	/// Descendants, so a branch saved under an unknown name loads as a descendant branch.
	/// </summary>
	internal static string DirectionText(TreeBranch branch) => branch switch
	{
		TreeBranch.Ancestors => "ancestors",
		TreeBranch.Siblings => "siblings",
		TreeBranch.Partners => "partners",
		_ => "descendants"
	};

	/// <summary>
	/// Starts from empty sets, so a state saved for a different focus leaves no choices behind.
	/// </summary>
	private void LoadBranches()
	{
		_collapsed.Clear();
		_expanded.Clear();
		//Branches belong to the record they were chosen on, not to the window, so each person keeps their own
		var saved = _pane.TreeState;
		// A saved state is only used when its FocusId matches the pane's current record.
		if (saved is not null && saved.FocusId == _pane.RecordId)
		{
			foreach (var branch in saved.Branches)
			{
				var id = branch.PersonId;
				var key = new TreeBranchKey(id, branch.Direction switch
				{
					"ancestors" => TreeBranch.Ancestors,
					"siblings" => TreeBranch.Siblings,
					"partners" => TreeBranch.Partners,
					_ => TreeBranch.Descendants
				});
				(branch.Hidden ? _collapsed : _expanded).Add(key);
			}
		}
		// HasBranchChoices is computed from the sets, so its change has to be raised here by hand.
		OnPropertyChanged(nameof(HasBranchChoices));
	}

	/// <summary>Where a person's parents come from, shown in person lists and lineage info.</summary>
	public static string ParentLineLabel(Pedigree line) => line switch
	{
		Pedigree.Birth => Texts.Tree.ParentsBirth,
		Pedigree.Adopted => Texts.Tree.ParentsAdopted,
		Pedigree.Foster => Texts.Tree.ParentsFoster,
		Pedigree.Step => Texts.Tree.ParentsStep,
		Pedigree.Guardian => Texts.Tree.ParentsGuardian,
		Pedigree.Sealing => Texts.Tree.ParentsSealing,
		_ => Texts.Tree.ParentsOther
	};
	/// <summary>
	/// Falls back to the plain record open when the person has no drawn card to take the name from.
	/// </summary>
	private void ShowPerson(Guid personId)
	{
		// The tree has the name already; handing it over shows it
		// while the full record is still opening
		if (Contents.TryGetValue(personId, out var content))
			_pane.ShowPerson(personId, content.Name);
		else
			_pane.ShowRecord(personId);
	}

	/// <summary>
	/// Null for anyone not among the drawn contents.
	/// </summary>
	public string? NameOf(Guid personId) => Contents.TryGetValue(personId, out var content)
		? DisplayName(content.Name) : null;

	/// <summary>Properties whose value depends on the view mode or orientation.</summary>
	private static readonly string[] ViewDependents =
		["IsHorizontalChart", "SiblingOptionsEnabled", "SiblingsShown", "ParentsOtherPartnersShown",
		 "MissingParentsEnabled", "MissingParentsShown",
		 "DirectionEnabled", "DirectionShown", "AncestorsEnabled", "DescendantsEnabled",
		 "PartnerOptionsEnabled", "PartnerSubOptionsEnabled", "PartnersShown",
		 "ChildrenOfHiddenPartnersEnabled", "PartnersOtherChildrenShown",
		 "PicturesEnabled", "PicturesShown"];

	/// <summary>
	/// These properties read ViewMode or Orientation but are not all listed in their
	/// NotifyPropertyChangedFor, so they are raised here; a new dependent property needs adding to
	/// ViewDependents or its binding goes stale.
	/// </summary>
	private void NotifyViewChanged()
	{
		foreach (var name in ViewDependents) OnPropertyChanged(name);
	}
	/// <summary>Saves an option, then asks the right layout again.</summary>
	private void OptionChanged(Action save)
	{
		// Saving happens even while loading, so the constructor writes back normalized values; for
		// example, a stored direction "BOTH" is rewritten as "both" and a stored Ancestors of 15
		// as 10.
		save();
		if (!_loading) Rebuild();
	}

	partial void OnDirectionChanged(TreeChoice<TreeDirection> value)
		=> OptionChanged(() => _settings.Direction = value.Value.ToString().ToLowerInvariant());

	partial void OnAncestorsChanged(int value) => OptionChanged(() => _settings.Ancestors = value);

	partial void OnDescendantsChanged(int value) => OptionChanged(() => _settings.Descendants = value);

	partial void OnShowPartnersChanged(bool value) => OptionChanged(() => _settings.ShowPartners = value);

	partial void OnOnePartnerChanged(bool value) => OptionChanged(() => _settings.Partners = value ? "one" : "all");

	partial void OnShowChildrenOfHiddenPartnersChanged(bool value)
		=> OptionChanged(() => _settings.ShowChildrenOfHiddenPartners = value);

	partial void OnShowSiblingsChanged(bool value) => OptionChanged(() => _settings.ShowSiblings = value);

	partial void OnShowPartnersOtherChildrenChanged(bool value)
		=> OptionChanged(() => _settings.ShowPartnersOtherChildren = value);

	partial void OnShowParentsOtherPartnersChanged(bool value)
		=> OptionChanged(() => _settings.ShowParentsOtherPartners = value);

	partial void OnShowMissingParentsChanged(bool value) => OptionChanged(() => _settings.ShowMissingParents = value);

	/// <summary>
	/// Only saves the setting; unlike the other options it does not request a rebuild.
	/// </summary>
	partial void OnShowDatesChanged(bool value) => _settings.ShowDates = value;

	partial void OnShowPicturesChanged(bool value) => OptionChanged(() => _settings.ShowPictures = value);

	partial void OnPictureSizeChanged(TreeChoice<TreePictureSize> value)
		=> OptionChanged(() => _settings.PictureSize = value.Value == TreePictureSize.Small ? "small" : "large");

	partial void OnSpacingChanged(TreeChoice<TreeSpacing> value)
		=> OptionChanged(() => _settings.Spacing = value.Value == TreeSpacing.Symmetrical ? "spacious" : "compact");

	partial void OnViewModeChanged(TreeChoice<TreeViewMode> value)
	{
		// Enabled states are refreshed before the rebuild starts, so the options panel matches the
		// new mode at once.
		NotifyViewChanged();
		OptionChanged(() => _settings.View = value.Value switch
		{
			TreeViewMode.Outline => "outline",
			TreeViewMode.Fan => "fan",
			_ => "chart"
		});
	}

	partial void OnFanAngleChanged(TreeChoice<int> value) => OptionChanged(() => _settings.FanAngle = value.Value);

	partial void OnOrientationChanged(TreeChoice<TreeOrientation> value)
	{
		// Orientation changes whether sibling options are enabled, so the dependents are refreshed
		// before the rebuild.
		NotifyViewChanged();
		OptionChanged(() => _settings.Orientation =
			value.Value == TreeOrientation.Horizontal ? "horizontal" : "vertical");
	}

	partial void OnSelectedRowChanged(OutlineRowViewModel? value)
	{
		// Header rows carry no person and leave the selection unchanged.
		if (value is { IsPerson: true }) SelectedPersonId = value.PersonId;
	}

	partial void OnShowOptionsChanged(bool value)
	{
		// Skipped during construction, so loading neither rewrites the setting nor overrides the
		// pane's remembered panel state.
		if (_loading) return;
		_settings.ShowOptions = value;
		_pane.RememberPanel(PagePanel.Left, value);
	}

	private void OnPaneChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		// Rebuilds only when the record differs from the drawn focus. Layout is null in the fan
		// and the outline, so in those modes every record change rebuilds.
		if (e.PropertyName == nameof(PaneViewModel.RecordId) && Layout?.FocusId != _pane.RecordId)
		{
			//A person with a saved state returns to their own markers; any other focus starts from the defaults
			if (_pane.TreeState?.FocusId == _pane.RecordId) LoadBranches(); else ClearBranches();
			Rebuild();
		}
	}
	private void OnDataChanged(object? sender, DataChangedEventArgs e)
	{
		// Changes often arrive in bursts; waiting a moment folds them into one rebuild
		var delay = Replace(ref _changeDelay);
		Task.Delay(DataChangeDelay, delay.Token).ContinueWith(_ => _onUiThread(() => { NotifyDatabaseState(); Rebuild(); }), delay.Token,
			TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
	}

	private void OnDatabaseChanged(object? sender, EventArgs e)
	{
		// Switching databases is not debounced; it is marshalled straight to the UI thread.
		_onUiThread(() => { NotifyDatabaseState(); Rebuild(); });
	}
	/// <summary>Recollects and lays out the shown records, or clears the view when they no longer exist.</summary>
	public void Rebuild()
	{
		// Nothing is computed while detached; the flag makes the next Attach rebuild.
		if (!_attached)
		{
			// Don't compute while detached; rebuild once attached again
			_stale = true;
			return;
		}
		_stale = false;

		// The version is bumped before the early exit too, so a build still in flight has its
		// result dropped.
		var version = ++_version;
		var graph = _database.Graph;
		// With no graph, no record, or a record missing from the graph, every result and focus
		// field is cleared and no build starts.
		if (graph is null || _pane.RecordId is not { } focus || !graph.Contains(focus))
		{
			Cancel(ref _build);
			Layout = null;
			OutlineRows = [];
			Fan = null;
			Contents = new Dictionary<Guid, TreeCardContent>();
			IsBuilding = false;
			Notice = null;
			FocusName = null;
			FocusParts = null;
			FocusLife = null;
			return;
		}
		// Cancels the previous build's token before starting a new one.
		var build = Replace(ref _build);
		IsBuilding = true;
		// Not awaited; BuildAsync catches its own failures and reports them through Notice.
		_ = BuildAsync(graph, focus, Options(), ViewMode.Value, version, build.Token);
	}

	/// <summary>This tree's options as a layout request.</summary>
	public TreeLayoutOptions Options()
	{
		// The fan request is derived from the chart options by the layout builder.
		var options = ChartOptions();
		return IsFan ? TreeLayoutBuilder.ForFan(options) : options;
	}

	private TreeLayoutOptions ChartOptions()
	{
		// The dictionaries and sets are copied, so UI-thread edits made during a background build
		// do not change that build's input.
		return new TreeLayoutOptions
		{
			//Ascending is kept while the fan is showing so it comes back unchanged on the chart
			Ancestors = Direction.Value == TreeDirection.Descendants && !IsFan ? 0 : Ancestors,
			//Descendants 0 means just the focus
			Descendants = Direction.Value == TreeDirection.Ancestors ? 0 : Descendants,
			ShowPartners = ShowPartners,
			OnePartner = OnePartner,
			ShowChildrenOfHiddenPartners = ShowChildrenOfHiddenPartners,
			PartnerChoices = new Dictionary<Guid, Guid?>(_partnerChoices),
			ShowSiblings = ShowSiblings,
			ShowPartnersOtherChildren = ShowPartnersOtherChildren,
			ShowParentsOtherPartners = ShowParentsOtherPartners,
			ShowMissingParents = ShowMissingParents,
			Spacing = Spacing.Value,
			PictureSize = IsChart ? CardPictures : TreePictureSize.None,
			Orientation = IsChart ? Orientation.Value : TreeOrientation.Vertical,
			ParentLines = new Dictionary<Guid, Pedigree>(_parentLines),
		Collapsed = new HashSet<TreeBranchKey>(_collapsed),
		Expanded = new HashSet<TreeBranchKey>(_expanded),
		FanAngle = FanAngle.Value,
			// The full generation counts include every connected person, which splits, pedigree collapse,
			// and step-family networks can make much larger than the useful start view
			MaxCards = 4000
		};
	}

	/// <summary>
	/// Collects on the thread pool, reads details from the database, then lays out the chosen view
	/// off the UI thread. Because of ConfigureAwait(false), every property write goes through
	/// _onUiThread.
	/// </summary>
	private async Task BuildAsync(FamilyGraph graph, Guid focus, TreeLayoutOptions options, TreeViewMode view,
		int version, CancellationToken cancellationToken)
	{
		try
		{
			var request = await Task.Run(
				() => TreeLayoutBuilder.Collect(graph, focus, options),
				cancellationToken).ConfigureAwait(false);
			// The database reads details only for the people the collect step selected.
			var details = await _database.ReadTreeDetailsAsync(request, cancellationToken).ConfigureAwait(false);
			if (view == TreeViewMode.Fan)
			{
				var (fan, fanContents) = await Task.Run(() =>
				{
					var laidOut = TreeLayoutBuilder.BuildFan(graph, focus, options, details, cancellationToken);
					// Placeholders stand for missing parents and have no record, so they are left
					// out of the contents.
					var shown = laidOut.Segments.Where(s => !s.Card.IsPlaceholder).Select(s => s.PersonId);
					return (laidOut, ContentsFor(shown, details, graph));
				}, cancellationToken).ConfigureAwait(false);
				_onUiThread(() => { if (version == _version) ShowFan(fan, fanContents); });
				return;
			}
			if (view == TreeViewMode.Outline)
			{
				var (outline, rows, outlineContents) = await Task.Run(() =>
				{
					var laidOut = TreeLayoutBuilder.BuildOutline(graph, focus, options, details, cancellationToken);
					// Partners listed on outline rows need contents too, so they are added to the
					// row persons.
					var shown = laidOut.Rows.Select(r => r.PersonId).Concat(laidOut.Rows
						.SelectMany(r => r.Partners?.Partners ?? []));
					var found = ContentsFor(shown, details, graph);
					return (laidOut, RowsFor(laidOut, details, found), found);
				}, cancellationToken).ConfigureAwait(false);
				_onUiThread(() => { if (version == _version) ShowOutline(outline, rows, outlineContents); });
				return;
			}
			var (layout, contents) = await Task.Run(() =>
			{
				var laidOut = TreeLayoutBuilder.Build(graph, focus, options, details, cancellationToken);
				var shown = laidOut.Cards.Where(c => !c.IsPlaceholder).Select(c => c.PersonId);
				// Partners listed on chart cards are included as well, so their names and dates
				// can be shown.
				return (laidOut, ContentsFor(shown.Concat(laidOut.Cards.SelectMany(c => c.Partners?.Partners ?? [])),
					details, graph));
			}, cancellationToken).ConfigureAwait(false);
			// A newer Rebuild changes _version, and this result is then discarded.
			_onUiThread(() => { if (version == _version) Show(layout, contents); });
		}
		catch (Exception ex) when (ex is not OperationCanceledException)
		{
			_onUiThread(() =>
			{
				if (version != _version) return;
				IsBuilding = false;
				Notice = ex.Message;
			});
		}
	}
	private void Show(TreeLayout layout, Dictionary<Guid, TreeCardContent> contents)
	{
		// Contents is replaced before the other views are cleared and the layout is set, so
		// bindings reacting to Layout find the matching card contents.
		Contents = contents;
		OutlineRows = [];
		Fan = null;
		Layout = layout;
		Shown(layout.FocusId, layout.Truncated, layout.Cards.Select(c => c.PersonId));
	}

	private void ShowOutline(TreeOutline outline, IReadOnlyList<OutlineRowViewModel> rows,
		Dictionary<Guid, TreeCardContent> contents)
	{
		Contents = contents;
		Layout = null;
		Fan = null;
		OutlineRows = rows;
		// The outline selection moves to the first non-duplicate row of the selected person, or to
		// none.
		SelectedRow = SelectedPersonId is { } person
			? rows.FirstOrDefault(r => r.IsPerson && r.PersonId == person && !r.IsDuplicate) : null;
		Shown(outline.FocusId, outline.Truncated,
			rows.Where(r => r.IsPerson).Select(r => r.PersonId));
	}

	private void ShowFan(FanLayout fan, Dictionary<Guid, TreeCardContent> contents)
	{
		Contents = contents;
		Layout = null;
		OutlineRows = [];
		Fan = fan;
		Shown(fan.FocusId, fan.Truncated, fan.Segments.Where(s => !s.Card.IsPlaceholder).Select(s => s.PersonId));
	}

	private void Shown(Guid focusId, bool truncated, IEnumerable<Guid> persons)
	{
		IsBuilding = false;
		// The 4000 matches the MaxCards cap in ChartOptions; a complete build also clears an
		// earlier error notice.
		Notice = truncated ? Texts.Tree.TooMany(4000) : null;
		// A selection that is no longer drawn is dropped
		if (SelectedPersonId is { } selected && !persons.Contains(selected)) SelectedPersonId = null;
		// The focus header is updated only when the focus has contents.
		if (Contents.TryGetValue(focusId, out var content))
		{
			FocusName = DisplayName(content.Name);
			FocusParts = content.Name;
			FocusLife = content.Life;
			// The record may have been opened before its name was readable yet
			if (_pane.RecordId == focusId && (_pane.RecordTitle != FocusName || _pane.RecordName != content.Name))
				_pane.ShowRecord(focusId, FocusName, content.Name);
		}
		// CanOpenSelected also reads the pane's record, which the generated notifications do not
		// track.
		OpenSelectedCommand.NotifyCanExecuteChanged();
	}

	/// <summary>
	/// A person drawn more than once, for example as a partner and as a card, gets a single entry.
	/// </summary>
	private Dictionary<Guid, TreeCardContent> ContentsFor(IEnumerable<Guid> persons, TreeDetails details,
		FamilyGraph graph)
	{
		var result = new Dictionary<Guid, TreeCardContent>();
		foreach (var personId in persons)
		{
			if (result.ContainsKey(personId)) continue;
			var info = details.Person(personId);
			var picture = details.Picture(personId);
			result[personId] = new TreeCardContent(info.Name, LifeText(info), LifeLines(info), picture,
				graph.SexOf(personId));
		}
		return result;
	}

	private List<OutlineRowViewModel> RowsFor(TreeOutline outline, TreeDetails details,
		Dictionary<Guid, TreeCardContent> contents)
	{
		// Prefers the drawn contents, falls back to the raw details, and gives an empty string for
		// a null id.
		string NameOf(Guid? id) => id is { } value && contents.TryGetValue(value, out var content)
			? DisplayName(content.Name) : (id is { } shown ? DisplayName(details.Person(shown).Name) : "");
		var rows = new List<OutlineRowViewModel>(outline.Rows.Count);
		foreach (var row in outline.Rows)
		{
			// Header rows carry no person; the section picks either the ancestors or the siblings
			// heading.
			if (row.Kind == OutlineRowKind.Header)
			{
				rows.Add(new OutlineRowViewModel(row, null, null, null,
					row.Section == OutlineSection.Ancestors ? Texts.Outline.HeadingAncestors : Texts.Outline.HeadingSiblings));
				continue;
			}
			// Notes collected here are joined with " · " into one detail line, or left null when
			// there are none.
			var details_ = new List<string>();
			switch (row.Kind)
			{
				case OutlineRowKind.Partner:
					// A partner row shows the couple's date when the details have one.
					if (CoupleDate(row.CoupleId, details) is { } marriage) details_.Add(marriage);
					break;
				case OutlineRowKind.OtherPartner:
					details_.Add(Texts.Outline.PartnerOf(NameOf(row.RelatedPersonId)));
					if (CoupleDate(row.CoupleId, details) is { } span) details_.Add(span);
					break;
				case OutlineRowKind.AncestorSibling:
					details_.Add(Texts.Outline.SiblingOf(NameOf(row.RelatedPersonId)));
					break;
				case OutlineRowKind.Sibling:
					// A sibling with a related person is a half-sibling, named through one parent,
					// or through two when OtherPersonId is set.
					if (row.RelatedPersonId is not null)
						details_.Add(row.OtherPersonId is null ? Texts.Outline.HalfSiblingThrough(NameOf(row.RelatedPersonId))
							: Texts.Outline.HalfSiblingThroughOther(NameOf(row.RelatedPersonId), NameOf(row.OtherPersonId)));
					break;
			}
			// Birth links go without a label
			if (row.Pedigree != Pedigree.Birth
				&& row.Kind is OutlineRowKind.Ancestor or OutlineRowKind.Descendant or OutlineRowKind.AncestorSibling or OutlineRowKind.Sibling)
				details_.Add(LinkLabel(row.Pedigree, row.Kind == OutlineRowKind.Ancestor));
			if (row.IsUncertain) details_.Add(Texts.Outline.ChallengedLink);
			// A repeated person points to its row number when known, otherwise to an earlier row.
			if (row.IsDuplicate) details_.Add(row.SeeNumber is { } number ? Texts.Outline.See(number) : Texts.Outline.ShownAbove);
			// A row whose person has no contents is labelled NoName.
			contents.TryGetValue(row.PersonId, out var content);
			rows.Add(new OutlineRowViewModel(row, content is null ? Texts.Common.NoName : DisplayName(content.Name),
				content?.Life, details_.Count > 0 ? string.Join(" · ", details_) : null));
		}
		return rows;
	}

	/// <summary>
	/// Null without a couple id; otherwise the formatter gets the couple's details, or null when
	/// the details lack that couple.
	/// </summary>
	private string? CoupleDate(Guid? coupleId, TreeDetails details)
		=> coupleId is { } id ? _text.CoupleDate(details.Couples.GetValueOrDefault(id)) : null;

	private static string LinkLabel(Pedigree pedigree, bool parent) => PersonText.LinkLabel(pedigree, parent);

	/// <summary>A person's dates as one line.</summary>
	public string? LifeText(TreePersonInfo person) => _text.Life(person);

	public IReadOnlyList<string> LifeLines(TreePersonInfo person) => _text.LifeLines(person);

	private static string DisplayName(NameParts name) => PersonText.Name(name);
	/// <summary>
	/// Cancels the old source and stores the new one in the same field, so a later Replace or
	/// Cancel reaches it.
	/// </summary>
	private static CancellationTokenSource Replace(ref CancellationTokenSource? current)
	{
		Cancel(ref current);
		return current = new CancellationTokenSource();
	}

	/// <summary>
	/// Also clears the field, which Detach relies on when checking _build for null.
	/// </summary>
	private static void Cancel(ref CancellationTokenSource? current)
	{
		current?.Cancel();
		current = null;
	}
}
