using System;
using System.Collections.Generic;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A row in a person's events list. Each Has flag is derived from its value, so a row built with a
/// null or empty value hides that part without further setup.
/// </summary>
public sealed record PersonEventRow(
	Guid Id,
	string Title,
	string? Detail,
	string? Date,
	string? Place,
	string Citations,
	bool IsUncited,
	bool DidNotHappen,
	bool IsOwn,
	bool IsEditable = false,
	bool IsFamily = false,
	Guid? RelativeId = null)
{
	/// <summary>
	/// Redeclared as a get-only property, so a with-expression cannot change the relative.
	/// </summary>
	public Guid? RelativeId { get; } = RelativeId;

	/// <summary>
	/// The detail, date and place flags test only for null, so an empty string still shows.
	/// </summary>
	public bool HasDetail => Detail is not null;

	// Tooltip for the events-tab cite cell: an uncited event invites the
	// user to add a citation, a cited one offers the source aggregation.
	public string CiteTip => IsUncited
		? Solnolio.Core.Localization.Texts.Person.CiteEventTip
		: Solnolio.Core.Localization.Texts.Person.ShowCitationsTip;

	public bool HasDate => Date is not null;

	// The flowing prose rendering of the date; null for an empty date.
	public string? DateWords { get; init; }

	public bool HasDateWords => DateWords is not null;

	public bool HasPlace => Place is not null;

	// The second half of the place, with the label that names its role;
	// null when there is none. The note belongs to the place.
	public string? PlaceSecond { get; init; }

	public bool HasPlaceSecond => PlaceSecond is not null;

	public string? PlaceSecondLabel { get; init; }

	public string? PlaceNote { get; init; }

	public bool HasPlaceNote => PlaceNote is not null;

	// Non-null when the place belongs to further groups that the second
	// half cannot show.
	public string? PlaceUnion { get; init; }

	public bool HasPlaceUnion => PlaceUnion is not null;

	// The word shown before the fixed persons. Empty shows nothing.
	public string LeadPrefix { get; init; } = "";

	/// <summary>
	/// Tests length rather than null, because the prefix defaults to an empty string.
	/// </summary>
	public bool HasLeadPrefix => LeadPrefix.Length > 0;

	// The fixed persons of the event. Empty shows nothing.
	public IReadOnlyList<EventPersonLink> Lead { get; init; } = [];

	public bool HasLead => Lead.Count > 0;

	// The further persons of the event. Empty shows nothing.
	public IReadOnlyList<EventPersonLink> Others { get; init; } = [];

	public bool HasOthers => Others.Count > 0;

	// The rendered further persons; null to show nothing.
	public string? OthersText { get; init; }

	public bool HasOthersText => OthersText is not null;

	// The person's age at the event, e.g. "18y 5m"; null to show
	// nothing.
	public string? AgeText { get; init; }

	public bool HasAge => AgeText is not null;

	public string Type { get; init; } = "";

	public string TypeName { get; init; } = "";

	public bool IsNational { get; init; }

	public bool IsGlobal { get; init; }

	/// <summary>
	/// Either scope makes the event historical.
	/// </summary>
	public bool IsHistorical => IsNational || IsGlobal;

	public string? ScopeText { get; init; }

	/// <summary>
	/// True only when the event is none of own, family or historical; a historical event is never
	/// counted as another's.
	/// </summary>
	public bool IsOthers => !IsOwn && !IsFamily && !IsHistorical;

	// The event's images; null when the event has none, which hides the
	// indicator.
	public EventImages? Images { get; init; }

	public bool HasImages => Images is not null;

	// The event's description; null when it has none.
	public EventDescription? Description { get; init; }
}
