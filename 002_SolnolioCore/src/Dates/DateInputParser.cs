/*
 * Turns free-text genealogical date input into ranked GenDate candidates with notes. Parse
 * normalizes the text and returns a GEDCOM parse outright when its years are 100 or more.
 * Otherwise it strips calendar markers and a trailing question mark, and ParseWithModifier tries
 * two-sided keyword patterns, one-sided keywords, symbol prefixes, a plain date and finally
 * dash-split ranges. Each of these routes parses single dates through ParseDatePart, which
 * tokenizes the date and matches token shapes; AddNumeric settles all-numeric day/month order from
 * the options. One notes list per call is shared through all these steps, and Parse merges
 * duplicate candidates and adds summary notes at the end.
 */
using System.Collections.Frozen;
using System.Text.RegularExpressions;

namespace Solnolio.Core.Dates;

public sealed partial class DateInputParser
{
	private readonly DateInputOptions _options;

	public DateInputParser(DateInputOptions? options = null)
	{
		// A null options argument falls back to DateInputOptions.Default; the options are read
		// only for PreferredOrder when an all-numeric date could be day-first or month-first.
		_options = options ?? DateInputOptions.Default;
	}

	public DateParseResult Parse(string? input)
	{
		// Null input is read as empty; the raw text goes into the result while the normalized copy
		// is what gets parsed.
		string raw = input ?? "";
		var text = Normalize(raw);
		// Empty or whitespace-only input returns no candidates and no notes, not even NoMatch.
		if (text.Length == 0)
		{
			return new DateParseResult(raw, [], []);
		}

		GenDate d;
		{
			// GEDCOM syntax is tried first on the normalized text; a success is returned alone at
			// confidence 1.0, before calendar markers or a trailing question mark are looked at.
			GedcomDateParseResult gedcom = GedcomDateParser.Parse(text);
			if (gedcom.Success)
			{
				d = gedcom.Date;
				// A GEDCOM result with a year below 100 falls through to the heuristic rules,
				// whose year tokens need at least three digits.
				if (d is not null && !HasShortYear(d))
				{
					return new DateParseResult(raw, [new DateCandidate(d, 1.0, null)], []);
				}
			}
		}

		var notes = new List<DateParseNote>();
		// Removes a Julian or Gregorian marker from text by reference, so every later pattern sees
		// the date without it; unmarked input is Gregorian.
		var calendar = ExtractCalendar(ref text);

		// A trailing question mark is treated as an approximate marker.
		bool approximate = text.EndsWith('?');
		if (approximate)
		{
			// All trailing question marks and the space before them go, e.g. "1900 ??" becomes
			// "1900".
			text = text.TrimEnd('?').TrimEnd();
		}

		// The question-mark flag is applied only on the plain-date path; after a keyword or symbol
		// prefix it has no effect.
		var candidates = ParseWithModifier(text, calendar, notes, approximate);

		// Deduplicate, keeping the highest confidence for each date.
		candidates = [
			.. candidates
				.GroupBy(c => c.Date.ToGedcom())
				.Select(g => g.MaxBy(c => c.Confidence)!)
				.OrderByDescending(c => c.Confidence)
				.ThenBy(c => c.Date.ToGedcom(), StringComparer.Ordinal),
		];

		// Zero merged candidates adds NoMatch and more than one adds Ambiguous, e.g. "3/4/1900"
		// keeps both the day-first and month-first readings and is flagged Ambiguous.
		if (candidates.Count == 0)
		{
			notes.Add(DateParseNote.NoMatch);
		}
		else if (candidates.Count > 1)
		{
			notes.Add(DateParseNote.Ambiguous);
		}

		// Distinct collapses notes that several pairs or splits recorded more than once.
		return new DateParseResult(raw, candidates, notes.Distinct().ToList());
	}

	private List<DateCandidate> ParseWithModifier(
		string text, GenCalendar calendar, List<DateParseNote> notes, bool questionMark)
	{
		// Modifier keywords occupy the start of the expression.
		var match = BetweenPattern.Match(text);
		// Two-sided forms are checked first, so "from 1900 to 1910" becomes a FromTo period rather
		// than a From date with "1900 to 1910" as its date text.
		if (match?.Success == true)
		{
			return Pairs(match, calendar, notes, (a, b) => GenDate.Between(a, b));
		}
		match = FromToPattern.Match(text);
		if (match?.Success == true)
		{
			return Pairs(match, calendar, notes, (a, b) => GenDate.FromTo(a, b));
		}

		(Regex Pattern, DateModifier Modifier)[] modifierPatterns =
		[
			(FromPattern, DateModifier.From),
			(ToPattern, DateModifier.To),
			(AboutPattern, DateModifier.About),
			(CalculatedPattern, DateModifier.Calculated),
			(EstimatedPattern, DateModifier.Estimated),
			(BeforePattern, DateModifier.Before),
			(AfterPattern, DateModifier.After),
		];
		// The first keyword pattern that matches decides the result even when its date text yields
		// nothing, so later patterns and the dash fallback are skipped, except for the From case
		// below.
		foreach (var (pattern, modifier) in modifierPatterns)
		{
			match = pattern.Match(text);
			if (match?.Success == true)
			{
				string date = match.Groups["a"].Value;
				var candidates = Singles(date, calendar, modifier, notes);
				// "from 1900-1910": re-read it as a bounded period.
				if (candidates.Count == 0 && modifier == DateModifier.From)
				{
					// DashShorthand gives a Between and a FromTo per split at half confidence;
					// only FromTo is kept, doubled back, so "from 1900-1910" yields FromTo(1900,
					// 1910) at 1.0 instead of 0.5.
					candidates = [.. DashShorthand(date, calendar, notes)
						.Where(c => c.Date.Modifier == DateModifier.FromTo)
						.Select(c => c with { Confidence = c.Confidence * 2, Note = null })];
					// DashShorthand adds RangeOrPeriod once when it returns candidates;
					// List.Remove drops one such entry, matching the cleared candidate note.
					notes.Remove(DateParseNote.RangeOrPeriod);
				}
				return candidates;
			}
		}

		// Mathematical-style shorthand.
		if (text.Length > 1 && text[0] is '<' or '>' or '~')
		{
			// A leading '<', '>' or '~' maps to Before, After or About and the rest is read as one
			// date, e.g. "~1850" is About 1850; a lone symbol fails the length check.
			var modifier = text[0] switch
			{
				'<' => DateModifier.Before,
				'>' => DateModifier.After,
				_ => DateModifier.About,
			};
			return Singles(text[1..], calendar, modifier, notes);
		}

		// A trailing question mark is read as an approximate date.
		var singles = Singles(text, calendar, questionMark ? DateModifier.About : DateModifier.None, notes);
		// QuestionMarkAsApproximate is recorded only when the plain date parsed; otherwise the
		// dash fallback runs without the About modifier.
		if (singles.Count > 0)
		{
			if (questionMark)
			{
				notes.Add(DateParseNote.QuestionMarkAsApproximate);
			}
			return singles;
		}

		// ISO-like "1900-05-03" never gets here, because ParseDatePart treats dashes as separators
		// and Singles already reads it as year-month-day.
		return DashShorthand(text, calendar, notes);
	}

	/// <summary>
	/// Wraps each date part in a GenDate with the given modifier and drops any that GenDate reports
	/// invalid; part confidences and notes pass through unchanged.
	/// </summary>
	private List<DateCandidate> Singles(
		string text, GenCalendar calendar, DateModifier modifier, List<DateParseNote> notes)
		=> [.. ParseDatePart(text, calendar, notes)
			.Select(p => new DateCandidate(new GenDate(modifier, p.Part), p.Confidence, p.Note))
			.Where(c => c.Date.IsValid)];

	/// <summary>
	/// Builds every first-by-second combination from groups a and b; a pair takes the lower of its
	/// two confidences and the first side's note if any, else the second's, and each rejected
	/// combination records RangeEndsBeforeStart.
	/// </summary>
	private List<DateCandidate> Pairs(
		Match match, GenCalendar calendar, List<DateParseNote> notes, Func<DatePart, DatePart, GenDate> create)
	{
		var firsts = ParseDatePart(match.Groups["a"].Value, calendar, notes);
		var seconds = ParseDatePart(match.Groups["b"].Value, calendar, notes);
		var results = new List<DateCandidate>();
		foreach (var a in firsts)
		{
			foreach (var b in seconds)
			{
				var date = create(a.Part, b.Part);
				if (date.IsValid)
				{
					results.Add(new DateCandidate(
						date, Math.Min(a.Confidence, b.Confidence), a.Note ?? b.Note));
				}
				else
				{
					notes.Add(DateParseNote.RangeEndsBeforeStart);
				}
			}
		}
		return results;
	}

	/// <summary>
	/// Returns the candidates of the first dash split where both sides parse and a valid range
	/// forms; each pair gives both Between and FromTo at half the lower confidence, so "1900-1910"
	/// yields two candidates at 0.5.
	/// </summary>
	private List<DateCandidate> DashShorthand(string text, GenCalendar calendar, List<DateParseNote> notes)
	{
		// Split at each dash in turn and read the two sides as a range or a closed period.
		for (int index = text.IndexOf('-', StringComparison.Ordinal); index > 0; index = text.IndexOf('-', index + 1))
		{
			var firsts = ParseDatePart(text[..index], calendar, notes);
			var seconds = ParseDatePart(text[(index + 1)..], calendar, notes);
			// A split where either side does not parse moves on to the next dash.
			if (firsts.Count == 0 || seconds.Count == 0)
			{
				continue;
			}
			var results = new List<DateCandidate>();
			foreach (var a in firsts)
			{
				foreach (var b in seconds)
				{
					double confidence = Math.Min(a.Confidence, b.Confidence) * 0.5;
					var range = GenDate.Between(a.Part, b.Part);
					if (range.IsValid)
					{
						results.Add(new DateCandidate(range, confidence, DateParseNote.RangeOrPeriod));
						results.Add(new DateCandidate(
							GenDate.FromTo(a.Part, b.Part), confidence, DateParseNote.RangeOrPeriod));
					}
				}
			}
			if (results.Count > 0)
			{
				notes.Add(DateParseNote.RangeOrPeriod);
				return results;
			}
		}
		return [];
	}

	// -------------------------------------------------------------- date parts

	private List<(DatePart Part, double Confidence, DateParseNote? Note)> ParseDatePart(
		string text, GenCalendar calendar, List<DateParseNote> notes)
	{
		// The local Add keeps only parts DatePart accepts as valid, so a numeric month it rejects
		// simply produces no result.
		var results = new List<(DatePart Part, double Confidence, DateParseNote? Note)>();
		void Add(DatePart part, double confidence, DateParseNote? note = null)
		{
			if (part.IsValid)
			{
				results.Add((part, confidence, note));
			}
		}

		// Drop ordinal suffixes and the dots that follow day numbers.
		text = OrdinalSuffix()
			.Replace(text, "");
		// The dot after a one- or two-digit day before a space is removed, as in "3. mai 1900";
		// the word-boundary lookbehind leaves "1900." untouched.
		text = DayDot()
			.Replace(text, "");
		// Digit runs and letter runs become tokens, so slashes, dashes, dots and commas all
		// separate: "3/4/1900" and "1900-05-03" both give three tokens.
		var tokens = Tokens().Matches(text).Select(m => m.Value).ToArray();
		// Any token that is neither digits nor a known month name rejects the whole expression.
		if (tokens.Length == 0 || tokens.Any(t => !IsNumber(t) && Month(t) is null))
		{
			return results;
		}

		// The first matching shape wins; numeric-only shapes need a four-digit year while a month
		// name admits three digits, e.g. "mai 987" is May 987 but "5 987" gives nothing.
		switch (tokens)
		{
			case [var a]:
				if (IsYear(a, 3))
				{
					Add(new DatePart(Int(a), Calendar: calendar), 1);
				}
				break;
			case [var a, var b] when Month(a) is { } month && IsYear(b, 3):
				Add(new DatePart(Int(b), month, Calendar: calendar), 0.95);
				break;
			case [var a, var b] when IsYear(a, 3) && Month(b) is { } month:
				Add(new DatePart(Int(a), month, Calendar: calendar), 0.95);
				break;
			// A short number before a four-digit year is month and year, e.g. "12/1900" is
			// December 1900 at 0.9.
			case [var a, var b] when IsNumber(a) && a.Length <= 2 && IsYear(b, 4):
				Add(new DatePart(Int(b), Int(a), Calendar: calendar), 0.9);
				break;
			case [var a, var b] when IsYear(a, 4) && IsNumber(b) && b.Length <= 2:
				Add(new DatePart(Int(a), Int(b), Calendar: calendar), 0.9);
				break;
			case [var a, var b, var c] when IsDay(a) && Month(b) is { } month && IsYear(c, 3):
				Add(new DatePart(Int(c), month, Int(a), calendar), 0.95);
				break;
			case [var a, var b, var c] when Month(a) is { } month && IsDay(b) && IsYear(c, 3):
				Add(new DatePart(Int(c), month, Int(b), calendar), 0.95);
				break;
			case [var a, var b, var c] when IsYear(a, 3) && Month(b) is { } month && IsDay(c):
				Add(new DatePart(Int(a), month, Int(c), calendar), 0.95);
				break;
			// A leading four-digit year is read as year-month-day only, with no day-first
			// alternative.
			case [var a, var b, var c] when IsYear(a, 4) && IsDay(b) && IsDay(c):
				Add(new DatePart(Int(a), Int(b), Int(c), calendar), 0.9);
				break;
			// Two short numbers before a four-digit year can be either order, so AddNumeric
			// decides.
			case [var a, var b, var c]
				when IsDay(a) && IsDay(b) && IsYear(c, 4):
				AddNumeric(Int(a), Int(b), Int(c), calendar, Add);
				break;
		}
		return results;
	}

	// "3/4/1900" without any other information: day-first, month-first, or both.
	private void AddNumeric(
		int a, int b, int year, GenCalendar calendar,
		Action<DatePart, double, DateParseNote?> add)
	{
		// a is the day in dmy and the month in mdy; b is the reverse.
		var dmy = new DatePart(year, b, a, calendar);
		var mdy = new DatePart(year, a, b, calendar);
		// Equal numbers or one invalid order leave a single reading: "25/12/1900" is day-first
		// only and, with MonthDayYear preferred, scores 0.6 with NonPreferredOrder; "5/5/1900"
		// scores 0.9 with no note.
		if (a == b || !dmy.IsValid || !mdy.IsValid)
		{
			var one = dmy.IsValid ? dmy : mdy;
			if (!one.IsValid)
			{
				return;
			}
			bool notPreferred = a != b
				&& _options.PreferredOrder switch
				{
					DateOrder.DayMonthYear => !dmy.IsValid,
					DateOrder.MonthDayYear => !mdy.IsValid,
					_ => false,
				};
			add(one, notPreferred ? 0.6 : 0.9, notPreferred ? DateParseNote.NonPreferredOrder : null);
			return;
		}

		// With both orders valid the preferred one gets 0.9 and the other 0.6, or 0.75 each
		// without a preference, tagged DayFirst or MonthFirst.
		var (first, second) = _options.PreferredOrder switch
		{
			DateOrder.DayMonthYear => (0.9, 0.6),
			DateOrder.MonthDayYear => (0.6, 0.9),
			_ => (0.75, 0.75),
		};
		add(dmy, first, DateParseNote.DayFirst);
		add(mdy, second, DateParseNote.MonthFirst);
	}

	private static bool HasShortYear(GenDate date)
	{
		// A year below 100 in either the first part or, when present, the second part counts.
		if (date.First.Year < 100)
		{
			return true;
		}
		return date.Second is { Year: < 100 };
	}

	// -------------------------------------------------------------- primitives

	private static GenCalendar ExtractCalendar(ref string text)
	{
		var calendar = GenCalendar.Gregorian;
		// A Julian marker takes precedence, so Gregorian markers are only searched when none is
		// found; each marker becomes a space to keep neighbouring words apart.
		if (JulianMarker().IsMatch(text))
		{
			calendar = GenCalendar.Julian;
			text = JulianMarker().Replace(text, " ");
		}
		else if (GregorianMarker().IsMatch(text))
		{
			text = GregorianMarker().Replace(text, " ");
		}
		// Collapses the gaps left by a removed marker, e.g. "1 jan 1700 (o.s.)" becomes "1 jan
		// 1700".
		text = Whitespace().Replace(text, " ").Trim();
		return calendar;
	}

	private static string Normalize(string input)
	{
		// En and em dashes become '-' for the dash rules, and lowercasing lets the lower-case
		// keyword and month tables match without a case-insensitive option.
		var text = input.Replace('–', '-').Replace('—', '-').ToLowerInvariant();
		return Whitespace().Replace(text, " ").Trim();
	}

	private static int? Month(string token)
		=> IsNumber(token) ? null : DateKeywords.Months.TryGetValue(token, out int m) ? m : null;

	private static bool IsDay(string token) => IsNumber(token) && token.Length <= 2;

	private static bool IsYear(string token, int minDigits) =>
		IsNumber(token) && token.Length >= minDigits && token.Length <= 4;

	/// <summary>
	/// Called only on tokens already checked as one to four ASCII digits, so the parse cannot
	/// overflow.
	/// </summary>
	private static int Int(string token) => int.Parse(token, System.Globalization.CultureInfo.InvariantCulture);

	/// <summary>
	/// char.IsAsciiDigit rejects non-ASCII digits that \d in Tokens still matches, so such tokens
	/// fail the check in ParseDatePart.
	/// </summary>
	private static bool IsNumber(string token) => token.Length > 0 && token.All(char.IsAsciiDigit);

	// -------------------------------------------------------------- patterns

	private static readonly Regex BetweenPattern = TwoSided(DateKeywords.Between, DateKeywords.And);
	private static readonly Regex FromToPattern = TwoSided(DateKeywords.From, DateKeywords.PeriodTo);
	private static readonly Regex FromPattern = OneSided(DateKeywords.From);
	private static readonly Regex ToPattern = OneSided(DateKeywords.To);
	private static readonly Regex AboutPattern = OneSided(DateKeywords.About);
	private static readonly Regex CalculatedPattern = OneSided(DateKeywords.Calculated);
	private static readonly Regex EstimatedPattern = OneSided(DateKeywords.Estimated);
	private static readonly Regex BeforePattern = OneSided(DateKeywords.Before);
	private static readonly Regex AfterPattern = OneSided(DateKeywords.After);

	/// <summary>
	/// Keyword, optional dot, then spaces or a digit directly, so "abt 1900", "abt. 1900" and
	/// "c1900" all match, with group a holding the rest.
	/// </summary>
	private static Regex OneSided(string[] keywords)
		=> new("^(?:" + Alternatives(keywords) + ")\\.?(?:\\s+|(?=\\d))(?<a>.+)$", RegexOptions.CultureInvariant);

	/// <summary>
	/// The lazy a group ends at the first connector with spaces on both sides: "bet 1 jan 1900 and
	/// 1910" splits into "1 jan 1900" and "1910", while "from 1900-1910" does not match.
	/// </summary>
	private static Regex TwoSided(string[] keywords, string[] connectors)
		=> new(
			$"^(?:{Alternatives(keywords)})\\.?\\s+(?<a>.+?)\\s+(?:{Alternatives(connectors)})\\s+(?<b>.+)$",
			RegexOptions.CultureInvariant);

	/// <summary>
	/// Longer keywords are tried before their prefixes, and Regex.Escape makes each keyword
	/// literal.
	/// </summary>
	private static string Alternatives(string[] words)
		=> string.Join('|', words.OrderByDescending(w => w.Length).Select(Regex.Escape));

	[GeneratedRegex(@"\s+")]
	private static partial Regex Whitespace();

	[GeneratedRegex(@"\d+|\p{L}+")]
	private static partial Regex Tokens();

	[GeneratedRegex(@"(?<=\d)(?:st|nd|rd|th)\b")]
	private static partial Regex OrdinalSuffix();

	[GeneratedRegex(@"(?<=\b\d{1,2})\.(?=\s)")]
	private static partial Regex DayDot();

	/// <summary>
	/// The letter lookbehind keeps the dotted abbreviation from matching inside a word, and
	/// surrounding parentheses are removed with the marker.
	/// </summary>
	[GeneratedRegex(@"\(?\b(?:julian|juliansk|julianisch|old style|gammel stil|gamle stil)\b\)?|\(?(?<!\p{L})[go]\.\s?s\.\)?")]
	private static partial Regex JulianMarker();

	[GeneratedRegex(@"\(?\b(?:gregorian|gregoriansk|new style|ny stil|nye stil)\b\)?|\(?(?<!\p{L})n\.\s?s\.\)?")]
	private static partial Regex GregorianMarker();
}

internal static class DateKeywords
{
	/// <summary>
	/// Keys are lower-case to match Normalize output; spellings from several languages map to the
	/// same month number.
	/// </summary>
	public static readonly FrozenDictionary<string, int> Months = new Dictionary<string, int>
	{
		["jan"] = 1, ["january"] = 1, ["januar"] = 1, ["januari"] = 1, ["januarii"] = 1, ["januarius"] = 1,
		["feb"] = 2, ["febr"] = 2, ["february"] = 2, ["februar"] = 2, ["februari"] = 2, ["februarii"] = 2, ["februarius"] = 2,
		["mar"] = 3, ["march"] = 3, ["mars"] = 3, ["marts"] = 3, ["märz"] = 3, ["martii"] = 3, ["martius"] = 3,
		["apr"] = 4, ["april"] = 4, ["aprilis"] = 4,
		["may"] = 5, ["mai"] = 5, ["maj"] = 5, ["maji"] = 5, ["maii"] = 5, ["majus"] = 5,
		["jun"] = 6, ["june"] = 6, ["juni"] = 6, ["junii"] = 6, ["junius"] = 6,
		["jul"] = 7, ["july"] = 7, ["juli"] = 7, ["julii"] = 7, ["julius"] = 7,
		["aug"] = 8, ["august"] = 8, ["augusti"] = 8, ["augustus"] = 8,
		["sep"] = 9, ["sept"] = 9, ["september"] = 9, ["septembris"] = 9,
		["oct"] = 10, ["okt"] = 10, ["october"] = 10, ["oktober"] = 10, ["octobris"] = 10,
		["nov"] = 11, ["november"] = 11, ["novembris"] = 11,
		["dec"] = 12, ["des"] = 12, ["dez"] = 12, ["december"] = 12, ["desember"] = 12, ["dezember"] = 12, ["decembris"] = 12,
	}.ToFrozenDictionary();

	/// <summary>
	/// The single letter "c" matches only when followed by an optional dot and then a space or
	/// digit, as OneSided requires.
	/// </summary>
	public static readonly string[] About = ["abt", "about", "ca", "c", "circa", "approx", "approximately",
		"omkr", "omkring", "kring", "cirka", "ungefär", "etwa", "um"];

	public static readonly string[] Calculated = ["cal", "calc", "calculated",
		"ber", "beregnet", "utr", "utrekna", "beräknad", "beräknat", "berechnet"];

	public static readonly string[] Estimated = ["est", "estimated",
		"ansl", "anslått", "antatt", "anslagsvis", "uppskattad", "uppskattat", "geschätzt"];

	public static readonly string[] Before = ["bef", "before", "før", "innan", "inden", "före", "vor", "ante"];

	public static readonly string[] After = ["aft", "after", "etter", "efter", "nach", "post"];

	public static readonly string[] Between = ["bet", "btw", "between", "mellom", "imellom", "imellem", "mellan", "zwischen"];

	/// <summary>
	/// Connectors, including "&amp;" and "-", count only with spaces on both sides, as TwoSided
	/// requires.
	/// </summary>
	public static readonly string[] And = ["and", "og", "och", "und", "&", "-"];

	public static readonly string[] From = ["from", "fra", "frå", "från", "von"];

	public static readonly string[] To = ["to", "til", "till", "until", "bis"];

	/// <summary>
	/// The dash ends a period only in the two-sided from form; the one-sided To list has no dash.
	/// </summary>
	public static readonly string[] PeriodTo = [.. To, "-"];
}
