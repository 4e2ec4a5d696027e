using Solnolio.Core.Dates;
using Solnolio.Core.Names;

namespace Solnolio.Core.Statistics;

public static partial class StatisticsCalculator
{

	/// <summary>
	/// The middle year of a date, or null when the date has no sort value, its range spans more than
	/// <paramref name="maxSpan"/> years or it begins before year one.
	/// </summary>
	internal static int? YearOf( DateColumns? date, int maxSpan )
	{
		if ( date?.Min is not { } min || date.Max is not { } max || date.Sort is null )
			return null;

		// Dates are packed as yyyymmdd integers, so dividing by 10,000 leaves the year; 18500315
		// gives 1850.
		var from = min / 10_000;
		var to = max / 10_000;
		// A range such as 1840 to 1860 spans 20 years and is rejected when maxSpan is 10; a start
		// at year zero or earlier is also rejected.
		if ( to - from > maxSpan || from <= 0 )
			return null;

		// Integer division rounds the middle year down: 1850 to 1853 gives 1851.
		return (from + to) / 2;
	}

	/// The month of a date, only when the whole range falls in one month.
	internal static int? MonthOf( DateColumns? date )
	{
		// Dividing by 100 keeps year and month, so the range must stay within one calendar month
		// to yield a month.
		if ( date?.Min is not { } min || date.Max is not { } max || min / 100 != max / 100 )
			return null;

		var month = (min / 100) % 100;
		// A month of zero means the date has no month, so it gives null rather than a bucket.
		return month is >= 1 and <= 12 ? month : null;
	}

	/// One decade bucket: every decade holds ten years, negative for before the epoch.
	private static int Decade( int year ) => year - ((year % 10) + 10) % 10;

	/// The age a person is at the date of a thing, only when both are dates we can use.
	internal static Age? AgeAt( StatDate? birth, DateColumns? at )
	{
		if ( birth is null || at is null || !Usable( birth.Date ) || !Usable( at ) )
			return null;

		return AgeCalculator.Between( birth.Date, at, birth.IsSubstitute );
	}

	/// A date an age can be taken from: one whose year is known to within five years.
	private static bool Usable( DateColumns date ) => YearOf( date, 5 ) is not null;

	internal static StatPersonRef Ref( StatPerson person ) => new( person.Id, person.Sex, person.Name, person.Birth, person.Death, person.IsDeceased );

	private static double Median( List<int> values )
	{
		// Sorts the caller's list in place; callers pass lists they own and do not rely on
		// insertion order afterwards.
		values.Sort();
		var middle = values.Count / 2;
		return values.Count % 2 == 1 ? values[middle] : (values[middle - 1] + values[middle]) / 2.0;
	}

	private static AgeSummary Summary( List<int> values ) =>
		values.Count == 0 ? AgeSummary.None : new AgeSummary( values.Count, values.Average(), Median( values ) );

	private static List<DecadeValue> ByDecade( Dictionary<int, List<int>> values ) =>
		values.Where( v => v.Value.Count >= 3 )
			  .OrderBy( v => v.Key )
			  .Select( v => new DecadeValue( v.Key, v.Value.Average(), Median( v.Value ), v.Value.Count ) )
			  .ToList();

	private static void AddTo( Dictionary<int, List<int>> map, int key, int value )
	{
		if ( !map.TryGetValue( key, out var list ) )
			map[key] = list = new List<int>();

		list.Add( value );
	}

	private static IReadOnlyList<PersonFigure> Top( IEnumerable<PersonFigure> figures, bool lowest = false, int count = 5 )
	{
		var ordered = lowest ? figures.OrderBy( f => f.Value ) : figures.OrderByDescending( f => f.Value );
		// Ties on value go to the earliest known birth, then the id, so the order is the same on
		// every run; people with no birth date sort last.
		return ordered.ThenBy( f => f.Person.Birth?.Date.Sort ?? int.MaxValue )
					  .ThenBy( f => f.Person.Id )
					  .Take( count )
					  .ToArray();
	}

	/// <summary>The first given name without stray punctuation, or null when it is a single letter.</summary>
	internal static string? FirstGivenName( NameParts name )
	{
		// Splitting on a null separator array splits on any whitespace.
		var given = name.Given?.Split( (char[]?)null, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries )
								.FirstOrDefault()
								?.Trim( '.', ',', '"', '(', ')' );

		// A single letter is usually an initial, so it is not counted as a given name.
		return given is { Length: > 1 } ? given : null;
	}

	internal static string? FamilyName( NameParts name )
	{
		var surname = name.Surname?.Trim();
		if ( string.IsNullOrEmpty( surname ) )
			return null;

		var prefix = name.SurnamePrefix?.Trim();
		return prefix is { Length: > 0 } ? $"{prefix} {surname}" : surname;
	}

}
