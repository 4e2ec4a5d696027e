namespace Solnolio.Core.OnlineSearches;

/// <summary>
/// A saved search site — one entry of a tree's search list.
/// </summary>
public sealed record OnlineSearchDefinition(
	string Id,
	string Name,
	string Template,
	int YearMargin,
	string? Encoding,
	string? Checked)
{
}

/// <summary>
/// The built-in starting set of search sites.
/// </summary>
public static class OnlineSearchList
{
	/// <summary>The seed set, in its order.</summary>
	public static IReadOnlyList<OnlineSearchDefinition> All { get; } =
	[
		new(
			"digitalarkivet-persons",
			"Digitalarkivet",
			"https://www.digitalarkivet.no/search/persons/advanced?from=&to=&firstname={given}&lastname={surname}&birth_year_from={birth.from}&birth_year_to={birth.to}&birth_date=&birth_place={birth.place:part1}&domicile=&position=&event_year_from=&event_year_to=&event_date=&related_first_name=&related_last_name=&related_birth_year=",
			2,
			"utf-8",
			null),
		new(
			"familysearch-records",
			"FamilySearch",
			"https://www.familysearch.org/search/record/results?q.givenName={given}&q.surname={surname}&q.birthLikeDate.from={birth.from}&q.birthLikeDate.to={birth.to}&q.birthLikePlace={birth.place}&q.deathLikeDate.from={death.from}&q.deathLikeDate.to={death.to}&q.fatherGivenName={father.given}&q.fatherSurname={father.surname}&q.motherGivenName={mother.given}&q.motherSurname={mother.surname}&q.spouseGivenName={partner.given}&q.spouseSurname={partner.surname}",
			2,
			"utf-8",
			null),
		new(
			"findagrave",
			"Find a Grave",
			"https://www.findagrave.com/memorial/search?firstname={given1}&lastname={surname}&birthyear={birth.year}&birthyearfilter={margin}&deathyear={death.year}&deathyearfilter={margin}",
			5,
			"utf-8",
			null),
		new(
			"geni",
			"Geni",
			"https://www.geni.com/search?search_type=people&names={name}",
			2,
			"utf-8",
			null),
		new(
			"wikitree",
			"WikiTree",
			"https://www.wikitree.com/index.php?title=Special:SearchPerson&wpFirst={given1}&wpLast={surname}",
			2,
			"utf-8",
			null),
		new(
			"riksarkivet",
			"Riksarkivet",
			"https://sok.riksarkivet.se/?Sokord={name}",
			2,
			"utf-8",
			null),
	];

	/// <summary>The default entry with the given id, or <c>null</c>.</summary>
	public static OnlineSearchDefinition? Find(string id) =>
		All.FirstOrDefault(s => s.Id == id);
}
