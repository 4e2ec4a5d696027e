namespace Solnolio.Core.OnlineSearches;

using Solnolio.Core.Localization;

/// <summary>
/// The openable fields a search parameter can hold — the name fields,
/// the year, date and place keys of every birth, death and marriage, the name fields of the person's
/// father/mother/partner, and the year margin.
/// </summary>
public static class OnlineSearchFields
{
	/// <summary>
	/// Events a person can claim facts of — each opens to the same family
	/// of keys, so the model lists them once and repeats them per event.
	/// </summary>
	public static IReadOnlyList<string> Events { get; } = ["birth", "death", "marriage"];

	/// <summary>
	/// The person's own relatives — each gets the full family of name
	/// fields.
	/// </summary>
	public static IReadOnlyList<string> Relatives { get; } = ["father", "mother", "partner"];

	/// <summary>The name fields of a person, of the subject and of relatives.</summary>
	private static readonly string[] NameKeys = ["given", "given1", "surname", "name"];

	/// <summary>
	/// Every openable key — a closed set, so a token can be told apart
	/// from text that is not one.
	/// </summary>
	public static IReadOnlyList<OnlineSearchField> All { get; } =
	[
		.. NameKeys.Select(k => new OnlineSearchField(k, OnlineSearchFieldKind.Text)),
		.. Events.SelectMany(e => new[]
		{
			new OnlineSearchField(e + ".year", OnlineSearchFieldKind.Year),
			new OnlineSearchField(e + ".from", OnlineSearchFieldKind.Year),
			new OnlineSearchField(e + ".to", OnlineSearchFieldKind.Year),
			new OnlineSearchField(e + ".date", OnlineSearchFieldKind.Date),
			new OnlineSearchField(e + ".place", OnlineSearchFieldKind.Place),
		}),
		.. Relatives.SelectMany(r => NameKeys.Select(k => new OnlineSearchField(r + "." + k, OnlineSearchFieldKind.Text))),
		new OnlineSearchField("margin", OnlineSearchFieldKind.Number),
	];

	/// <summary>
	/// Built once from All; ToDictionary throws on a duplicate key, so every key in All has to stay
	/// unique. Lookups are ordinal, so case must match exactly.
	/// </summary>
	private static readonly Dictionary<string, OnlineSearchField> ByKey = All.ToDictionary(
		f => f.Key,
		StringComparer.Ordinal);

	/// <summary>The field a key names, or <c>null</c> when it is not one.</summary>
	public static OnlineSearchField? Find(string key) => ByKey.GetValueOrDefault(key);

	/// <summary>A fact key's kind, or <c>null</c> for a key that is not a fact.</summary>
	public static OnlineSearchFactKind? KindOf(string key)
	{
		// An unknown key is not a fact, even when its prefix would match one of the cases below.
		if (Find(key) is null)
			return null;

		// "margin" is a known field but not a fact of the person, so it has no fact kind despite
		// passing the lookup.
		if (key is "margin")
			return null;

		// A key without a dot is one of the subject's own name fields; otherwise the part before
		// the first dot names the event or relative, e.g. "father.given" gives Father.
		var dot = key.IndexOf('.');
		return dot < 0
			? OnlineSearchFactKind.Name
			: key[..dot] switch
			{
				"birth" => OnlineSearchFactKind.Birth,
				"death" => OnlineSearchFactKind.Death,
				"marriage" => OnlineSearchFactKind.Marriage,
				"father" => OnlineSearchFactKind.Father,
				"mother" => OnlineSearchFactKind.Mother,
				"partner" => OnlineSearchFactKind.Partner,
				_ => null,
			};
	}

	/// <summary>
	/// The closed set of <c>:option</c> suffixes a field of
	/// <paramref name="kind"/> takes. Empty for a kind that takes none.
	/// </summary>
	public static IReadOnlyList<string> OptionsOf(OnlineSearchFieldKind kind) => kind switch
	{
		OnlineSearchFieldKind.Text => ["first", "wild"],
		OnlineSearchFieldKind.Date => ["dmy", "mdy", "iso"],
		OnlineSearchFieldKind.Place => ["part1", "part2", "part3", "country"],
		_ => [],
	};

	/// <summary>
	/// What a key is called when shown, in the app's language.
	/// </summary>
	public static string Name(string key)
	{
		// Splits at the first dot only, so "birth.place" gives ("birth", "place") and "margin"
		// gives (null, "margin").
		var dot = key.IndexOf('.');
		var (of, what) = dot < 0 ? (null, key) : (key[..dot], key[(dot + 1)..]);

		// An unrecognised part falls back to the whole key, not just the part after the dot, so an
		// unknown key is shown as written.
		var field = what switch
		{
			"given" => Texts.OnlineSearches.FieldGiven,
			"given1" => Texts.OnlineSearches.FieldGivenFirst,
			"surname" => Texts.OnlineSearches.FieldSurname,
			"name" => Texts.OnlineSearches.FieldName,
			"year" => Texts.OnlineSearches.FieldYear,
			"from" => Texts.OnlineSearches.FieldFromYear,
			"to" => Texts.OnlineSearches.FieldToYear,
			"date" => Texts.OnlineSearches.FieldDate,
			"place" => Texts.OnlineSearches.FieldPlace,
			"margin" => Texts.OnlineSearches.FieldMargin,
			_ => key,
		};

		// A null or unknown prefix leaves the field name unwrapped.
		return of switch
		{
			"birth" => Texts.OnlineSearches.OfBirth(field),
			"death" => Texts.OnlineSearches.OfDeath(field),
			"marriage" => Texts.OnlineSearches.OfMarriage(field),
			"father" => Texts.OnlineSearches.OfFather(field),
			"mother" => Texts.OnlineSearches.OfMother(field),
			"partner" => Texts.OnlineSearches.OfPartner(field),
			_ => field,
		};
	}

	/// <summary>What a transformation option is called when shown.</summary>
	public static string OptionName(string option) => option switch
	{
		"first" => Texts.OnlineSearches.OptionFirstWord,
		"wild" => Texts.OnlineSearches.OptionWildcard,
		"dmy" => Texts.OnlineSearches.OptionDayMonthYear,
		"mdy" => Texts.OnlineSearches.OptionMonthDayYear,
		"iso" => Texts.OnlineSearches.OptionIso,
		"part1" => Texts.OnlineSearches.OptionPart1,
		"part2" => Texts.OnlineSearches.OptionPart2,
		"part3" => Texts.OnlineSearches.OptionPart3,
		"country" => Texts.OnlineSearches.OptionCountry,
		_ => option,
	};
}
