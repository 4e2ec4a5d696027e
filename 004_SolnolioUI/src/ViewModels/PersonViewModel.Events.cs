using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel: ViewModelBase, IDisposable, IPagePanels {
	[ObservableProperty]
	[NotifyCanExecuteChangedFor(nameof(ShowDefaultOverviewEventsCommand))]
	public partial bool ShowsDefaultOverviewEvents { get; private set; }

	//	How many of the person's events the overview's type choice hides.
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(HasHiddenEvents))]
	[NotifyPropertyChangedFor(nameof(HiddenEventsText))]
	public partial int HiddenEventCount { get; private set; }

	public bool HasHiddenEvents => HiddenEventCount > 0;
	public string HiddenEventsText => Texts.Person.MoreEventsOnTab(HiddenEventCount);

	[ObservableProperty]
	public partial string EventCountText { get; private set; } = string.Empty;

	[ObservableProperty]
	public partial string EventsEmptyText { get; private set; } = string.Empty;

	private async Task<IReadOnlyList<RoleTypeRecord>> RolesAsync()
	{
		// The task is cached, not its result, so callers that arrive while the read is running
		// share that one read.
		var rolesTask = _roles ??= _database.ReadRolesAsync();
		try
		{
			return await rolesTask;
		}
		catch
		{
			//	Not kept if reading failed: next time retries.
			_roles = null;
			throw;
		}
	}

	/// <summary>A citations viewer, editable when a nested dialog can
	/// open.</summary>
	private async Task<FactCitationsViewModel> CitationsAsync(
		string entityType, Guid? factId)
	{
		var citations = factId is { } id
						? await _database.ReadFactCitationsAsync(entityType, id)
						: [];
		// Without a nested dialog the viewer is read-only.
		return _showNestedDialog is not {} showNested
			   ? new(citations, null)
			   : new(citations, await CitationEditingAsync(showNested));
	}

	/// <summary>A media editor for the citation sub-editor, when a nested
	/// dialog can open.</summary>
	private Func<EditorMediaViewModel>? CitationMedia()
		=> _showNestedDialog is {} nested
		   ? () => new(
				   _database, _thumbnails, _onUiThread,
				   nested, _fileDialogs, _dates)
		   : null;

	/// <summary>Edits the citation the row refers to, refetched from the
	/// database first.</summary>
	[RelayCommand]
	private async Task EditCitation(PersonSourceRow? row)
	{
		// Rows that are not editable, and views with no dialog to show, do nothing.
		if (row is null or { IsEditable: false } || _showDialog is null)
			return;

		CitationRecord? citation;
		CitationEditing editing;
		try
		{
			// The citation is read again here rather than taken from the row, so the edit starts
			// from the stored data; a null result means it is no longer there.
			citation = await _database.ReadCitationAsync(row.CitationId);
			editing  = await CitationEditingAsync(_showDialog);
		}
		catch (Exception ex) when (ex is InvalidOperationException or IOException)
		{
			await ShowErrorAsync(Texts.Person.CitationNotOpened, ex.Message);
			return;
		}

		if (citation is null)
		{
			await ShowErrorAsync(
				Texts.Person.CitationNotOpened, Texts.Person.CitationMissing);
			return;
		}

		await CitationEdits.EditAsync(
			_database, _showDialog, citation, editing);
	}

	private async Task<IReadOnlyList<EventTypeRecord>> EventTypesAsync()
	{
		// Same caching as RolesAsync: a shared task, dropped when it fails so a later call reads
		// again.
		var typesTask = _eventTypes ??= _database.ReadEventTypesAsync();
		try
		{
			return await typesTask;
		}
		catch
		{
			_eventTypes = null;
			throw;
		}
	}

	private Task ShowErrorAsync(string title, string message)
		=> _showDialog?.Invoke(new MessageDialogViewModel
		{
			Title       = title,
			Message     = message,
			ConfirmText = Texts.Common.Ok,
			CancelText  = ""
		})
		   ?? Task.CompletedTask;

	//	The word for an event type: a generic type's descriptor where it
	//	has one, else the type's name.
	private static string EventWord(string code, string typeName, string descriptor)
	{
		if (code is "EVEN" or "FACT"
			&& !string.IsNullOrWhiteSpace(descriptor))
			return descriptor.Trim();
		// Custom types starting with '_' get a lower-case first letter to fit inside a sentence,
		// except _MILT. typeName must not be empty here, or typeName[0] throws.
		return code.StartsWith('_') && code != "_MILT"
			   ? char.ToLowerInvariant(typeName[0]) + typeName[1..]
			   : typeName;
	}

	private void ApplyEventImages()
	{
		foreach (var row in _ownEvents.Concat(_familyEvents.Select(f => f.Row)))
		{
			if (row.Images is {} images)
				images.IsShown = ShowEventImages;
		}
	}

	private void ApplyEventDescriptions()
	{
		foreach (var row in _ownEvents.Concat(_familyEvents.Select(f => f.Row)))
		{
			if (row.Description is {} description)
				description.IsShown = ShowEventDescriptions;
		}
	}

	/// <summary>The overview's type choices: one per recorded type, the
	/// two generic kinds last (EVEN before FACT), then by name.</summary>
	[ObservableProperty]
	public partial IReadOnlyList<OverviewEventChoice> OverviewEventChoices { get; private set; } = [];

	/// <summary>Whether OTHERS events show on the overview too.</summary>
	[ObservableProperty]
	public partial bool ShowOthersEventsOnOverview { get; set; }

	/// <summary>Whether any of the listed events is an OTHERS one.</summary>
	[ObservableProperty]
	public partial bool HasOthersEvents { get; private set; }

	private void RefreshEvents()
	{
		// While the tab is being set the lists can be half-filled, so nothing is rebuilt until it
		// is done.
		if (_settingTab)
			return;

		// The extra kinds are added in the order of their toggles and then sorted by their int, so
		// the order of the toggles never decides the order of the rows.
		var ordered = Array.Empty<(PersonEventRow, int)>().AsEnumerable();
		if (ShowFamilyEvents)
			ordered = ordered.Concat(_familyEvents);
		if (ShowNationalEvents)
			ordered = ordered.Concat(_nationalEvents);
		if (ShowGlobalEvents)
			ordered = ordered.Concat(_globalEvents);
		if (ShowOwnHistoricalEvents)
			ordered = ordered.Concat(_ownHistory);
		AllEvents = _record is null
					?	_ownEvents
						: WithExtraEvents(
							_record,
							[.._ownEvents],
							[.. ordered.OrderBy(e => e.Item2)]);
		var all	= AllEvents;

		var chosen = Solnolio.Core.Records.OverviewEvents
						   .Chosen(_settings.OverviewEventTypes);
		HasOthersEvents  = all.Any(r => r.IsOthers);
		EventImageCount  = all.Sum(r => r.Images?.Count ?? 0);
		EventDescriptionCount
						 = all.Count(r => r.Description is not null);
		// Choices come from the rows the overview can show: historical rows never get one, and
		// OTHERS rows only when they are shown. For example, 3 BIRT rows and 1 EVEN row give two
		// choices with counts 3 and 1, EVEN last.
		OverviewEventChoices = [.. all
				.Where(r => !r.IsHistorical
							&& (!r.IsOthers || ShowOthersEventsOnOverview))
				.GroupBy(r => r.Type)
				.Select(g => new OverviewEventChoice(
						g.Key, ChoiceName(g.Key, g.First().TypeName),
						g.Count(), chosen.Contains(g.Key),
						OnEventChoiceChanged))
				.OrderBy(c => c.Type is "EVEN" or "FACT")
				.ThenBy(c => c.Type == "FACT")
				.ThenBy(c => c.Name, StringComparer.CurrentCulture)];
		ApplyEventFilter();
	}

	//	The two generic kinds go by a name of their own.
	private static string ChoiceName(string type, string typeName) => type switch
	{
		"EVEN" => Texts.Person.OtherEvents,
		"FACT" => Texts.Person.OtherFacts,
		_      => typeName
	};

	private void ApplyEventFilter()
	{
		var all = AllEvents;
		var chosen = Solnolio.Core.Records.OverviewEvents
						   .Chosen(_settings.OverviewEventTypes);
		// Historical rows always pass on the overview; others pass only when their type is ticked,
		// and OTHERS rows need ShowOthersEventsOnOverview besides. The && binds tighter than the
		// ||, which is what keeps historical rows out of the type check.
		Events = IsOverview
					 ? [.. all.Where(r => r.IsHistorical
										  || (!r.IsOthers || ShowOthersEventsOnOverview)
										  && chosen.Contains(r.Type))]
					 : all;
		ShowsDefaultOverviewEvents
						 = Solnolio.Core.Records.OverviewEvents
									.IsDefault(_settings.OverviewEventTypes);
		// Everything AllEvents holds but the filter left out of Events, historical rows included
		// when they are shown; on the Events tab this is always zero, since there Events is the
		// whole list.
		HiddenEventCount = all.Count - Events.Count;
		EventCountText = HiddenEventCount > 0
						 ? Texts.Person.EventCountOf(Events.Count, all.Count)
						 : $"({all.Count})";
		EventsEmptyText = all.Count == 0
						  ? Texts.Person.NoEventsRecorded
						  : Texts.Person.NoEventsOfChosenTypes;

		// The map takes only shown events that happened and are not historical, so it always
		// matches the overview's filter.
		Map.SetEvents([..Events
			.Where(r => r is { DidNotHappen: false, IsHistorical: false })
			.Select(MapEventOf)]);
	}

	/// <summary>A shown event as a map marker: the title followed by its
	/// lead persons, marked as another's when it is not the person's own,
	/// its date counting only for own dated events, and editable when the
	/// row is and editing is on.</summary>
	private MapEvent MapEventOf(PersonEventRow row)
	{
		var title = row.Title;
		if (row.HasLead)
		{
			var lead = string.Join(" ", row.Lead
				.Select(l => l.HasBefore ? $"{l.Before} {l.Name}" : l.Name));
			title   = row.HasLeadPrefix
						  ?	$"{title} {row.LeadPrefix} {lead}"
						  : $"{title} {lead}";
		}
		return new(row.Id, title,
				   row.Date ?? row.DateWords, row.Place,
				   !row.IsOwn,
				   row.IsOwn && row.HasDate,
				   row.IsEditable && CanEdit,
				   row, false);
	}

	//	A choice changed: flip that type among the ticked ones; saved at
	//	once.
	private void OnEventChoiceChanged(OverviewEventChoice choice)
	{
		if (_settingChoices)
			return;

		// Starts from the saved choice, not from the listed types, so ticked types this person has
		// no events of stay ticked.
		var set = new HashSet<string>(
			Solnolio.Core.Records.OverviewEvents
				.Chosen(_settings.OverviewEventTypes),
			StringComparer.Ordinal);
		if (choice.IsChecked)
			set.Add(choice.Type);
		else
			set.Remove(choice.Type);
		SaveEventChoice(set);
	}

	private void SaveEventChoice(IReadOnlySet<string> chosen)
	{
		// A choice equal to the default is stored as null, so the settings follow the default
		// rather than freezing a copy of it; any other choice is sorted ordinally to keep the
		// saved list stable.
		_settings.OverviewEventTypes = Solnolio.Core.Records.OverviewEvents.IsDefault(chosen)
										   ? null
										   : [..chosen.Order(StringComparer.Ordinal)];
		// Setting IsChecked raises OnEventChoiceChanged for each choice; the flag keeps those
		// calls from saving again halfway through this loop.
		_settingChoices = true;
		foreach (var choice in OverviewEventChoices)
			choice.IsChecked = chosen.Contains(choice.Type);
		_settingChoices = false;
		ApplyEventFilter();
	}

	[RelayCommand(CanExecute = nameof(CanShowDefaultOverviewEvents))]
	private void ShowDefaultOverviewEvents()
		=> SaveEventChoice(Solnolio.Core.Records.OverviewEvents.Chosen(null));

	private bool CanShowDefaultOverviewEvents()
		=> !ShowsDefaultOverviewEvents;

	/// <summary>Ticks every listed type besides the chosen ones.</summary>
	[RelayCommand]
	private void ShowAllOverviewEvents()
		=> SaveEventChoice(new HashSet<string>(
			[.. Solnolio.Core.Records.OverviewEvents
					 .Chosen(_settings.OverviewEventTypes),
			   ..OverviewEventChoices.Select(c => c.Type)],
			StringComparer.Ordinal));

	//	Switches to the Events tab.
	[RelayCommand]
	private void ShowEventsTab() => Tab = Tabs.First(t => t.Value == PersonTab.Events);
}
