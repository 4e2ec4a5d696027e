using Solnolio.Core.Names;
using System.Text;
using System.Globalization;

namespace Solnolio.Core.Search;

// Naive structured search towards finding a person by name in a particular year.
// A person's doc holds the words of their names, the variant keys of those words, the years of their events and the words of their places.
// The query is parsed into terms that are compared with the doc's words by prefix.

public sealed record PersonSearchDoc(string Names, string Variants, string Years, string Places);

// A query term: the folded word, its name-variant key, and whether it is a year.
public sealed record PersonSearchTerm(string Word, string Variant, bool IsYear);

public static partial class PersonSearchTerms
{
	/// <summary>
	/// Lowercases first, so a doubled "AA" or "Aa" also folds to "å"; query words and doc words go
	/// through the same fold and so still meet by prefix.
	/// </summary>
	public static string Fold(string word) => word.ToLowerInvariant().Replace("aa", "å", StringComparison.Ordinal);

	public static IEnumerable<string> Words(string? text)
	{
		if (string.IsNullOrWhiteSpace(text)) yield break;
		StringBuilder word = new();
		// Composing first makes a precomposed letter and its letter-plus-mark spelling turn into
		// the same word.
		string normal = text.Normalize(NormalizationForm.FormC);
		for (var i = 0; i < normal.Length; i++)
		{
			char c = normal[i];
			// Combining marks stay inside the word, so a letter and an accent left uncomposed by
			// normalization never split the word in two.
			if (char.IsLetterOrDigit(c) || CharUnicodeInfo.GetUnicodeCategory(c) is UnicodeCategory.NonSpacingMark or UnicodeCategory.SpacingCombiningMark)
				word.Append(c);
			else if (word.Length > 0) { yield return Fold(word.ToString()); word.Clear(); }
		}
		if (word.Length > 0) yield return Fold(word.ToString());
	}

	public static PersonSearchDoc Doc(
		IEnumerable<string> names, IEnumerable<int> years, IEnumerable<string> places)
	{
		List<string> nameWords = [.. names.SelectMany(Words).Distinct(StringComparer.Ordinal)];
		// Names whose key comes back empty give no variant entry, and several words that share one
		// key are stored once.
		IEnumerable<string> keys = nameWords.Select(NameMatcher.Key).Where(k => k.Length > 0).Distinct(StringComparer.Ordinal);
		return new(
			string.Join(' ', nameWords),
			string.Join(' ', keys), // person match vairants/keys
			string.Join(' ', years.Distinct().Order().Select(y => y.ToString(CultureInfo.InvariantCulture))),
			string.Join(' ', places.SelectMany(Words).Distinct(StringComparer.Ordinal)));
	}


	/// <summary>A name's parts in one list.</summary>
	public static IEnumerable<string> NameTexts(NameParts name) =>
		[name.Given, name.Nickname, name.SurnamePrefix, name.Surname];

	public static IReadOnlyList<PersonSearchTerm> Parse(string? text)
	{
		List<PersonSearchTerm> terms = [];

		// Repeated words count once, and at most six terms are kept, so a long query can't make
		// scoring cost more.
		terms.AddRange(Words(text).Distinct(StringComparer.Ordinal).Take(6)
			.Select(word => YearPattern().IsMatch(word)
				? new PersonSearchTerm(word, "", true)
				: new PersonSearchTerm(word, NameMatcher.Key(word), false)));
		
		return terms.AsReadOnly();
	}

	/// <summary>How well a person's doc matches the query terms: per term 4 points for a name or year, 2 for a place, 1 for a name variant.
	/// Higher is better, and zero disqualifies.</summary>
	public static int Score(IReadOnlyList<PersonSearchTerm> terms, PersonSearchDoc doc)
	{
		string[] names = Split(doc.Names);
		string[] variants = Split(doc.Variants);
		string[] years = Split(doc.Years);
		string[] places = Split(doc.Places);
		var score = 0;
		foreach (PersonSearchTerm term in terms)
		{
			var points = (
				term.IsYear ? (StartsAny(years, term.Word) || StartsAny(names, term.Word) ? 4 : 0) :
				StartsAny(names, term.Word) ? 4 :
				StartsAny(places, term.Word) ? 2 :
				term.Variant.Length > 0 && StartsAny(variants, term.Variant) ? 1 : 0);
			// Every term has to match something, so one unmatched term sets the whole score to
			// zero rather than lowering it.
			if (points == 0) return 0;
			score += points;
		}
		return score;
	}

	// Splits the doc's columns back into words to compare each piece with query term
	private static string[] Split(string words) => words.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	/// <summary>
	/// Ordinal prefix match: "188" matches the year "1885", and "an" matches "anna".
	/// </summary>
	private static bool StartsAny(string[] words, string start) => words.Any(w => w.StartsWith(start, StringComparison.Ordinal));

	/// <summary>A word of three or four digits is taken for a year, or the start of one.</summary>
	[System.Text.RegularExpressions.GeneratedRegex("^[0-9]{3,4}$")]
	private static partial System.Text.RegularExpressions.Regex YearPattern();
}
