/*
 * Turns a family graph and tree details into the partner cards, child rows, links, note rows and
 * event rows of a family page, and applies the result of an asynchronous page load. Finish and
 * Fail check the load's version against _version, so only the newest load changes _load, the view
 * and IsLoading. Relatives gathers the families that PartnerLinks and ChildRow turn into
 * FamilyLink lists. Event rows are tuples of a row, a sort key and a group. AddEventRow and
 * HistoryRow build them, and KeptVital and IsMarriage filter records against the partners'
 * lifespans taken from Lifespan.
 */
using System.Globalization;
using Solnolio.Core.History;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

public sealed partial class FamilyViewModel : ViewModelBase, IDisposable, IPagePanels
{
	/// <summary>Shows a finished load's page, or its notice when there is none. A load that
	/// the reader has since moved past is ignored.</summary>
	private void Finish(int version, Page? page, string? notice)
	{
		// A newer load has since raised _version, so this result is dropped without touching
		// _load, the view or IsLoading.
		if (version != _version) return;
		_load = null;
		if (page is null) Clear(notice);
		else Show(page);
		IsLoading = false;
	}

	/// <summary>Shows a failed load's message, unless the reader has moved on.</summary>
	private void Fail(int version, Exception ex)
	{
		// A stale failure is ignored just like a stale success, so it cannot clear the page or
		// loading state of the load that replaced it.
		if (version == _version)
		{
			_load = null;
			Clear(ex.Message);
			IsLoading = false;
		}
	}

	/// <summary>Each partner's other families, and each child's own families.</summary>
	private static (Dictionary<Guid, List<FamilyUnit>> Related, Dictionary<Guid, IReadOnlyList<FamilyUnit>> ChildFamilies) Relatives(FamilyGraph graph, FamilyUnit family)
		=> (family.Partners.ToDictionary(p => p, p => graph.FamiliesOf(p).Where(f => f.Key != family.Key).ToList()),
			family.Children.ToDictionary(c => c.PersonId, c => graph.FamiliesOf(c.PersonId)));

	/// <summary>An event row with the images stored for its event.</summary>
	private static (FamilyEventRow Row, int Sort, int Group) WithImages((FamilyEventRow Row, int Sort, int Group) e, Dictionary<Guid, EventImages> imagesOf)
		=> (e.Row with { Images = imagesOf.GetValueOrDefault(e.Row.EventId) }, e.Sort, e.Group);

	private static string PersonName(TreeDetails details, Guid id) => PersonText.Name(details.Person(id).Name);

	/// <summary>A partner's sex; an unknown partner is taken as the opposite of the other.</summary>
	private static Sex PartnerSex(FamilyGraph graph, Guid? id, Guid? other)
		=> id is { } a ? graph.SexOf(a) : Opposite(other is { } b ? graph.SexOf(b) : Sex.Unknown);

	private FamilyPartnerCard PartnerCard(FamilyGraph graph, TreeDetails details, FamilyUnit family, bool married, CoupleState state, Guid? id, Guid? other)
	{
		// Each partner's sex is computed with the arguments swapped, so both sides use the same
		// fallback and Role always sees a consistent pair.
		var role = Role(family, PartnerSex(graph, id, other), PartnerSex(graph, other, id), married, state.IsFormer);
		// Without a person id the card is a placeholder: the unknown-partner name, no life text,
		// "?" initials, and a "?" avatar of size 104 with unknown sex.
		if (id is not { } person)
			return new FamilyPartnerCard(null, role, Texts.Family.UnknownPartnerName, null, "?",
				new PersonAvatar("?", null, null, _onUiThread, 104, Sex.Unknown));
		return new FamilyPartnerCard(person, role, PersonName(details, person), _text.Life(details.Person(person)),
			PersonText.Initials(details.Person(person).Name), Avatar(details, person, 104));
	}

	/// <summary>A partner's other families, in order, as links.</summary>
	private static IEnumerable<FamilyLink> PartnerLinks(TreeDetails details, FamilyUnit family, Dictionary<Guid, List<FamilyUnit>> related, Guid p)
		=> Ordered([family, .. related[p]], p, details)
			.Where(f => f.Key != family.Key)
			.Select(f =>
			{
				// The current family goes into Ordered together with p's other families and is
				// filtered out only afterwards, so it takes part in the ordering but never appears
				// as a link. When f has no other partner, the link text falls back to the
				// unknown-partner wording.
				var other = f.OtherPartner(p);
				var text = other is { } o
					? Texts.Family.PartnerFamilyWith(PersonName(details, p), PersonName(details, o))
					: Texts.Family.PartnerFamilyWithUnknown(PersonName(details, p));
				// The title is built from both partners' name parts, and partner links carry no
				// child count.
				return new FamilyLink(f.Key, p,
					FamilyText.Title(Parts(details, f.Partner1Id), Parts(details, f.Partner2Id)),
					null, text, null);
			});

	/// <summary>A link to one of a child's own families.</summary>
	private static FamilyLink ChildFamilyLink(TreeDetails details, FamilyUnitChild c, FamilyUnit f)
	{
		var other = f.OtherPartner(c.PersonId);
		// The count is shown only when positive and is formatted in the current culture, so a
		// family with 3 children shows "3" and one with none shows nothing.
		var count = f.Children.Count;
		var partner = other is { } o ? PersonName(details, o) : Texts.Family.UnknownPartner;
		var open = other is { } p
			? Texts.Family.OpenChildFamily(PersonName(details, c.PersonId), PersonName(details, p))
			: Texts.Family.OpenChildFamilyUnknown(PersonName(details, c.PersonId));
		// This is the partner's raw name record for the link, or null when the partner is unknown.
		var name = other is { } q ? details.Person(q).Name : null;
		return new FamilyLink(f.Key, c.PersonId, partner,
			count <= 0 ? null : count.ToString(CultureInfo.CurrentCulture),
			open, name);
	}

	private FamilyChildRow ChildRow(TreeDetails details, FamilyUnit family, Dictionary<Guid, IReadOnlyList<FamilyUnit>> childFamilies, ChildOrderList? order, FamilyUnitChild c)
	{
		// The indexer expects childFamilies to come from Relatives for this same family, which
		// adds a key for every child. If a child is missing, it throws KeyNotFoundException.
		var families = Ordered(childFamilies[c.PersonId], c.PersonId, details)
			.Select(f => ChildFamilyLink(details, c, f))
			.ToList();
		var (label, emphasized) = ChildLabel(family, c, details);
		return new FamilyChildRow(c.PersonId, PersonName(details, c.PersonId),
			PersonText.Initials(details.Person(c.PersonId).Name), _text.Life(details.Person(c.PersonId)),
			label, emphasized, families, details.Person(c.PersonId).Name, Avatar(details, c.PersonId, 64), order);
	}

	/// <summary>
	/// A note of type "general" gets no type label, and a SharedWith of 0 gets no sharing text. The
	/// note is editable only when a dialog service exists and the record is not locked.
	/// </summary>
	private PersonNoteRow NoteRow(FamilyRecord record, NoteRecord n)
		=> new(n.Id, n.Text,
			n.Type == "general" ? null : NoteTypes.Name(n.Type),
			n.SharedWith == 0 ? null : Texts.Family.SharedWith(n.SharedWith),
			_showDialog != null && !record.Locked, null, false);

	/// <summary>One historical event, with every scope it was lived in.</summary>
	private (FamilyEventRow Row, int Sort, int Group) HistoryRow(IGrouping<string, LivedHistoricalEvent> g, PlaceLanguage language)
	{
		// Every item in the group is taken to describe the same event, so the first item supplies
		// the title, date, description and sort key.
		var e = g.First().Event;
		// Scopes are de-duplicated with ordinal comparison and joined, so scopes A, B, A give "A,
		// B".
		var scopes = string.Join(", ", g.Select(h => HistoricalText.Scope(h, language)).Distinct(StringComparer.Ordinal));
		var date = DateParts(e.Date.Value, null).Item1;
		// History rows list no people, are neither own nor marked as not having happened, and
		// always fall in group 3.
		return (new FamilyEventRow(HistoricalText.RowId(e), e.Title, Array.Empty<EventPersonLink>(), date, null, null, false, false)
		{
			IsNational = e.Scope == HistoricalScope.National,
			IsGlobal = e.Scope == HistoricalScope.Global,
			ScopeText = scopes,
			HistoryText = e.Description
		}, e.Sort, 3);
	}

	private static EventPersonLink PersonLink(TreeDetails details, Guid id, string? before = null)
		=> new(id, PersonText.Name(details.Person(id).Name), before);

	/// <summary>A person's first non-death record and their death record.</summary>
	private static (VitalEventRecord, VitalEventRecord) Lifespan(ILookup<Guid, VitalEventRecord> byPerson, Guid p)
		=> (byPerson[p].FirstOrDefault(v => !v.IsDeath)!, byPerson[p].FirstOrDefault(v => v.IsDeath)!);

	private void AddEventRow(List<(FamilyEventRow, int, int)> rows, string? secondLabel, Guid eventId, string title,
		IReadOnlyList<EventPersonLink> people, string? value, string? phrase, int? sort, string? place, string? placeRecorded,
		bool own, bool didNotHappen, int group, (string? Second, string? Note, string? Union) shown, string? description)
	{
		// DateParts splits the value and phrase into the displayed date and a detail line.
		var (date, detail) = DateParts(value, phrase);
		// A missing place falls back to the place as recorded. A missing sort key becomes
		// int.MaxValue, so undated events sort after every dated one in the same group.
		rows.Add((new FamilyEventRow(eventId, title, people, date, detail, place ?? placeRecorded, own, didNotHappen)
		{
			PlaceSecond = shown.Second,
			PlaceSecondLabel = secondLabel,
			PlaceNote = shown.Note,
			PlaceUnion = shown.Union,
			Description = EventDescription.Of(description)
		}, sort ?? int.MaxValue, group));
	}

	/// <summary>Keeps every vital record but a death that fell outside both partners' lives.</summary>
	private static bool KeptVital(VitalEventRecord e, List<(VitalEventRecord, VitalEventRecord)> lives)
		=> !e.IsDeath || FamilyEvents.WhileAPartnerLived(e.DateSort, e.DateMin, e.DateMax, lives);

	/// <summary>This couple's marriage, while a partner lived.</summary>
	private static bool IsMarriage(CoupleEventRecord e, FamilyUnit own, List<(VitalEventRecord, VitalEventRecord)> lives)
		=> e.CoupleId == own.CoupleId && e.Type == "MARR"
			&& FamilyEvents.WhileAPartnerLived(e.DateSort, e.DateMin, e.DateMax, lives);
}
