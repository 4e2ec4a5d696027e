/*
 * Turns the loaded people and families into the figures of a FamilyStatistics result.
 * PeopleFigures takes each person once and keeps counters, name and place tallies, decade and
 * month buckets and ages at death. FamilyFigures takes each family and records parent, child and
 * marriage links, parents' ages, family sizes, marriage lengths and multiple births. Both read the
 * same persons dictionary by id. All persons and families must be added first; then
 * FamilyFigures.Finish passes its checks into PeopleFigures and builds its ranked lists, and only
 * after that may PeopleFigures.Result read the family figures.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Records;

namespace Solnolio.Core.Statistics;

public static partial class StatisticsCalculator
{

	/// <summary>A tally of names, ordered by how often they occur; the first spelling wins.</summary>
	private sealed class Tally
	{
		/// <summary>
		/// Keyed without regard to case, so "smith" and "Smith" share one entry; the label stays
		/// the one given on the first add.
		/// </summary>
		private readonly Dictionary<string, (string Label, int Count)> _items = new( StringComparer.OrdinalIgnoreCase );

		/// <summary>
		/// A repeated key raises the count and ignores the new label. Example: Add("SMITH") then
		/// Add("Smith") leaves one entry labelled "SMITH" with count 2.
		/// </summary>
		public void Add( string key, string? label = null )
		{
			_items[key] = _items.TryGetValue( key, out var item )
				? (item.Label, item.Count + 1)
				: (label ?? key, 1);
		}

		/// <summary>
		/// Ranks by count, highest first; equal counts fall back to the label in current-culture
		/// order without case, and only the first count entries are kept.
		/// </summary>
		public IReadOnlyList<RankedItem> Top( int count = 10 ) =>
			_items.OrderByDescending( i => i.Value.Count )
				  .ThenBy( i => i.Value.Label, StringComparer.CurrentCultureIgnoreCase )
				  .Take( count )
				  .Select( i => new RankedItem( i.Key, i.Value.Label, i.Value.Count ) )
				  .ToArray();
	}

	/// <summary>
	/// Counts birth or death places, keeping places given by record id apart from places given only
	/// as text, so an id and a text naming the same place make two entries.
	/// </summary>
	private sealed class PlaceTally
	{
		private readonly Dictionary<Guid, int> _records = new();
		private readonly Dictionary<string, (string Label, int Count)> _texts = new( StringComparer.OrdinalIgnoreCase );

		/// <summary>
		/// An id wins over text: when both are given, only the id is counted. Text is trimmed and
		/// compared without case; blank text with no id adds nothing.
		/// </summary>
		public void Add( Guid? id, string? text )
		{
			if ( id is { } placeId )
			{
				_records[placeId] = _records.GetValueOrDefault( placeId ) + 1;
				return;
			}

			if ( text?.Trim() is not { Length: > 0 } trimmed )
				return;

			_texts[trimmed] = _texts.TryGetValue( trimmed, out var item ) ? (item.Label, item.Count + 1) : (trimmed, 1);
		}

		/// <summary>
		/// Merges both kinds into one top ten. Id entries carry empty text, so at an equal count
		/// they sort ahead of text entries; the place id breaks any remaining ties.
		/// </summary>
		public IReadOnlyList<PlaceCount> Top() =>
			_records.Select( r => new PlaceCount( r.Key, "", r.Value ) )
					.Concat( _texts.Values.Select( t => new PlaceCount( null, t.Label, t.Count ) ) )
					.OrderByDescending( p => p.Count )
					.ThenBy( p => p.Text, StringComparer.CurrentCultureIgnoreCase )
					.ThenBy( p => p.PlaceId )
					.Take( 10 )
					.ToArray();
	}

	private sealed partial class PeopleFigures( Dictionary<Guid, StatPerson> persons, int today, LivingRule rule )
	{
		private readonly Tally _surnames = new();
		private readonly Tally _maleNames = new();
		private readonly Tally _femaleNames = new();
		private readonly Tally _countries = new();
		private readonly PlaceTally _birthPlaces = new();
		private readonly PlaceTally _deathPlaces = new();

		/// <summary>
		/// Births and deaths per decade, keyed by the first year of the decade as Decade gives it.
		/// </summary>
		private readonly Dictionary<int, int> _births = new();
		private readonly Dictionary<int, int> _deaths = new();
		/// <summary>
		/// Ages at death grouped by birth decade; ByDecade later drops decades holding fewer than
		/// three values.
		/// </summary>
		private readonly Dictionary<int, List<int>> _lifeByDecade = new();
		private readonly List<int> _agesAtDeath = new();
		private readonly List<PersonFigure> _oldest = new();
		private readonly List<PersonFigure> _earliest = new();
		/// <summary>
		/// Counts per calendar month at index month minus one, so January is index 0.
		/// </summary>
		private readonly int[] _birthMonths = new int[12];
		private readonly int[] _deathMonths = new int[12];

		/// <summary>
		/// Flagged people per check kind; both this class and FamilyFigures.Finish add to it
		/// through Check.
		/// </summary>
		private readonly Dictionary<StatCheck, List<PersonFigure>> _checks = new();

		private int _males, _females, _other, _unknown;
		private int _living, _deceased, _livingUnknown;
		private int _withoutCountry;
		private int _centenarians;
		/// <summary>
		/// Completeness counters: people with a birth date, with any birth place, deceased people
		/// with a death date, and people with no events.
		/// </summary>
		private int _withBirthDate, _withBirthPlace;
		private int _withDeathDate, _withoutEvents;

		public void Add( StatPerson person, IReadOnlyDictionary<Guid, string> countries )
		{
			// Sex codes are matched exactly; null, lower case or any other code counts as unknown.
			switch ( person.Sex )
			{
				case "M":
					_males++;
					break;
				case "F":
					_females++;
					break;
				case "X":
					_other++;
					break;
				default:
					_unknown++;
					break;
			}

			// A stored Living value overrides the rule; otherwise the rule decides from the
			// deceased flag, the birth sort value and today. A null result counts as unknown.
			var living = person.Living ?? rule.Derive( person.IsDeceased, person.Birth?.Date.Sort, today );
			if ( living is true )
				_living++;
			else if ( living is false )
				_deceased++;
			else
				_livingUnknown++;

			AddNames( person );
			AddBirth( person, countries );
			// Only a definite false counts as deceased here; an unknown status does not, so such a
			// person's death date stays out of the completeness count.
			AddDeath( person, living == false );

			if ( !person.HasEvents )
				_withoutEvents++;
		}

		private void AddNames( StatPerson person )
		{
			if ( FamilyName( person.Name ) is { } surname )
				_surnames.Add( surname );

			// Given names are tallied only for M and F; people of any other sex add no given name.
			if ( FirstGivenName( person.Name ) is { } given )
				(person.Sex switch { "M" => _maleNames, "F" => _femaleNames, _ => null })?.Add( given );
		}

		private void AddBirth( StatPerson person, IReadOnlyDictionary<Guid, string> countries )
		{
			if ( person.Birth?.Date.Sort is not null )
				_withBirthDate++;

			// A birth place counts when it has an id or non-blank text. Only an id found in the
			// country map adds a country; text-only places and unmapped ids count as without
			// country.
			if ( person.BirthPlaceId is not null || !string.IsNullOrWhiteSpace( person.BirthPlaceText ) )
			{
				_withBirthPlace++;
				_birthPlaces.Add( person.BirthPlaceId, person.BirthPlaceText );

				if ( person.BirthPlaceId is { } placeId && countries.TryGetValue( placeId, out var country ) )
					_countries.Add( country );
				else
					_withoutCountry++;
			}

			// Decades use the middle year of a range up to ten years wide. Example: a birth
			// between 1983 and 1991 gives 1987, and Decade(1987) = 1987 - 7 = 1980; Decade(-3) =
			// -3 - 7 = -10.
			if ( YearOf( person.Birth?.Date, 10 ) is { } year )
			{
				var decade = Decade( year );
				_births[decade] = _births.GetValueOrDefault( decade ) + 1;
			}

			// Substitute dates are left out of the month counts; MonthOf also needs the whole
			// range to lie within one month.
			if ( person.Birth is { IsSubstitute: false } birthDated && MonthOf( birthDated.Date ) is { } birthMonth )
				_birthMonths[birthMonth - 1]++;

			// The earliest-born list takes years known to within five years, and marks the figure
			// approximate when the date is a substitute or its range crosses a year, for example
			// 1700 to 1702.
			if ( person.Birth is { } birth && YearOf( birth.Date, 5 ) is { } birthYear )
				_earliest.Add( new PersonFigure( Ref( person ), birthYear, birth.IsSubstitute || birth.Date.Min / 10_000 != birth.Date.Max / 10_000 ) );
		}

		private void AddDeath( StatPerson person, bool deceased )
		{
			if ( deceased && person.Death?.Date.Sort is not null )
				_withDeathDate++;

			if ( person.Death is null )
				return;

			// Called even when the death has no place; PlaceTally then adds nothing.
			_deathPlaces.Add( person.DeathPlaceId, person.DeathPlaceText );

			if ( YearOf( person.Death.Date, 10 ) is { } year )
			{
				var decade = Decade( year );
				_deaths[decade] = _deaths.GetValueOrDefault( decade ) + 1;
			}

			if ( !person.Death.IsSubstitute && MonthOf( person.Death.Date ) is { } month )
				_deathMonths[month - 1]++;

			// A date that substitutes for the years some other event left out says something about
			// that event, not about how long the person lived.
			if ( person.Birth is { IsSubstitute: false } birth && birth.Date is { } born &&
				 born.Min is { } bornOn && person.Death.Date.Max is { } diedOn && diedOn < bornOn )
			{
				Check( StatCheck.DiedBeforeBirth, new PersonFigure( Ref( person ), 0, false ) );
				return;
			}

			// AgeAt gives null unless both birth and death have a year known to within five years;
			// then there is no age to record.
			if ( AgeAt( person.Birth, person.Death.Date ) is not { } age )
				return;

			var figure = new PersonFigure( Ref( person ), age.Years, age.IsApproximate );

			// Ages above 110 are flagged and kept out of the age-at-death summary, the oldest
			// list, the centenarian count and life expectancy.
			if ( age.Years > 110 )
			{
				Check( StatCheck.VeryLongLife, figure );
				return;
			}

			_agesAtDeath.Add( age.Years );
			_oldest.Add( figure );
			if ( age.Years >= 100 )
				_centenarians++;

			// Reaching here means AgeAt found a usable birth, so Birth is not null and its year is
			// known to within five years.
			if ( YearOf( person.Birth.Date, 5 ) is { } birthYear )
				AddTo( _lifeByDecade, Decade( birthYear ), age.Years );
		}

		public void Check( StatCheck check, PersonFigure figure )
		{
			if ( !_checks.TryGetValue( check, out var list ) )
				_checks[check] = list = new List<PersonFigure>();

			list.Add( figure );
		}

		/// <summary>
		/// Each check reports its full count but lists at most 25 people: very long lives and old
		/// mothers highest age first, young parents lowest first, other checks by birth sort value
		/// then id, with people lacking a birth date last.
		/// </summary>
		private CheckFigures Result( StatCheck c ) =>
			new( c,
				 _checks[c].Count,
				 c is StatCheck.VeryLongLife or StatCheck.YoungParent or StatCheck.OldMother
					 ? Top( _checks[c], c == StatCheck.YoungParent, 25 )
					 : _checks[c].OrderBy( f => f.Person.Birth?.Date.Sort ?? int.MaxValue ).ThenBy( f => f.Person.Id ).Take( 25 ).ToArray() );

		/// <summary>Everything gathered, with the family figures beside it.</summary>
		public FamilyStatistics Result( FamilyFigures families ) => new()
		{
			Persons = persons.Count,
			Males = _males,
			Females = _females,
			OtherSex = _other,
			UnknownSex = _unknown,
			Living = _living,
			Deceased = _deceased,
			LivingUnknown = _livingUnknown,
			Surnames = _surnames.Top(),
			MaleGivenNames = _maleNames.Top(),
			FemaleGivenNames = _femaleNames.Top(),
			BirthPlaces = _birthPlaces.Top(),
			DeathPlaces = _deathPlaces.Top(),
			BirthCountries = _countries.Top(),
			BirthsWithoutCountry = _withoutCountry,
			BirthsAndDeaths = _births.Keys.Union( _deaths.Keys ).Order()
				.Select( d => new DecadeCount( d, _births.GetValueOrDefault( d ), _deaths.GetValueOrDefault( d ) ) ).ToArray(),
			LifeExpectancy = ByDecade( _lifeByDecade ),
			ChildrenPerFamily = ByDecade( families.ChildrenByDecade ),
			BirthMonths = _birthMonths,
			MarriageMonths = families.MarriageMonths,
			DeathMonths = _deathMonths,
			AgeAtDeath = Summary( _agesAtDeath ),
			FirstMarriageMen = Summary( families.FirstMarriageMen ),
			FirstMarriageWomen = Summary( families.FirstMarriageWomen ),
			Centenarians = _centenarians,
			Twins = families.Twins,
			Triplets = families.Triplets,
			OldestAtDeath = Top( _oldest ),
			MostChildren = families.MostChildren,
			MostMarriages = families.MostMarriages,
			OldestFathers = families.OldestFathers,
			OldestMothers = families.OldestMothers,
			YoungestFathers = families.YoungestFathers,
			YoungestMothers = families.YoungestMothers,
			EarliestBorn = Top( _earliest, lowest: true ),
			LargestFamilies = families.LargestFamilies,
			LongestMarriages = families.LongestMarriages,
			LongestLine = families.LongestLine,
			Completeness = new Completeness( persons.Count, _withBirthDate, _withBirthPlace, _deceased, _withDeathDate,
				families.WithBothParents, families.WithAParent, families.WithoutRelatives, _withoutEvents ),
			Checks = _checks.Keys.Order().Select( Result ).ToArray(),
		};
	}

	/// <summary>Figures about couples, parents and children, gathered family by family.</summary>
	private sealed partial class FamilyFigures( Dictionary<Guid, StatPerson> persons )
	{
		/// <summary>
		/// These four collections fill while families are added; the properties after them are set
		/// only by AddMultiples and Finish, and LongestLine stays unset until Finish.
		/// </summary>
		public Dictionary<int, List<int>> ChildrenByDecade { get; } = new();
		public int[] MarriageMonths { get; } = new int[12];
		public List<int> FirstMarriageMen { get; } = new();
		public List<int> FirstMarriageWomen { get; } = new();

		public int Twins { get; private set; }
		public int Triplets { get; private set; }
		public IReadOnlyList<PersonFigure> MostChildren { get; private set; } = Array.Empty<PersonFigure>();
		public IReadOnlyList<PersonFigure> MostMarriages { get; private set; } = Array.Empty<PersonFigure>();
		public IReadOnlyList<PersonFigure> OldestFathers { get; private set; } = Array.Empty<PersonFigure>();
		public IReadOnlyList<PersonFigure> OldestMothers { get; private set; } = Array.Empty<PersonFigure>();
		public IReadOnlyList<PersonFigure> YoungestFathers { get; private set; } = Array.Empty<PersonFigure>();
		public IReadOnlyList<PersonFigure> YoungestMothers { get; private set; } = Array.Empty<PersonFigure>();
		public IReadOnlyList<FamilyFigure> LargestFamilies { get; private set; } = Array.Empty<FamilyFigure>();
		public IReadOnlyList<FamilyFigure> LongestMarriages { get; private set; } = Array.Empty<FamilyFigure>();
		public GenerationLine LongestLine { get; private set; }
		public int WithBothParents { get; private set; }
		public int WithAParent { get; private set; }
		public int WithoutRelatives { get; private set; }

		/// <summary>
		/// Parent to children over any kept link kind; the set sizes rank MostChildren.
		/// </summary>
		private readonly Dictionary<Guid, HashSet<Guid>> _children = new();
		/// <summary>
		/// Partner to the couple ids of married families; a family without a couple id is stored as
		/// Guid.Empty, so several such families of one partner count once.
		/// </summary>
		private readonly Dictionary<Guid, HashSet<Guid>> _marriages = new();
		/// <summary>
		/// Child to every linked parent, used for the completeness counts.
		/// </summary>
		private readonly Dictionary<Guid, HashSet<Guid>> _parents = new();
		/// <summary>
		/// Child to birth parents only; the longest line follows these links.
		/// </summary>
		private readonly Dictionary<Guid, HashSet<Guid>> _birthParents = new();
		/// <summary>
		/// Everyone who appears in any family as a partner or a child.
		/// </summary>
		private readonly HashSet<Guid> _related = new();
		/// <summary>
		/// Parent and child pairs already measured, so a birth link repeated in another family is
		/// counted once.
		/// </summary>
		private readonly HashSet<(Guid Parent, Guid Child)> _parentAges = new();
		/// <summary>
		/// Per parent, the figure with the highest and the one with the lowest age at a child's
		/// birth.
		/// </summary>
		private readonly Dictionary<Guid, (PersonFigure Oldest, PersonFigure Youngest)> _ageAsParent = new();
		/// <summary>
		/// Per partner, the date of the earliest marriage whose year is known to within five years.
		/// </summary>
		private readonly Dictionary<Guid, DateColumns?> _firstMarriage = new();
		private readonly List<FamilyFigure> _sizes = new();
		private readonly List<FamilyFigure> _marriageLengths = new();
		/// <summary>
		/// Sorted child id lists of multiple births already counted.
		/// </summary>
		private readonly HashSet<string> _multiples = new();
		/// <summary>
		/// Checks found while adding families, handed to PeopleFigures in Finish.
		/// </summary>
		private readonly List<(StatCheck Check, PersonFigure Figure)> _checks = new();

		/// <summary>
		/// Null when the id is null or not among the loaded persons.
		/// </summary>
		private StatPersonRef? RefOf( Guid? id ) =>
			id is { } personId && persons.TryGetValue( personId, out var person ) ? Ref( person ) : null;

		public void Add( StatFamily family )
		{
			// Missing partners are skipped by OfType.
			foreach ( var partner in new Guid?[] { family.Partner1, family.Partner2 }.OfType<Guid>() )
			{
				_related.Add( partner );

				if ( family.IsMarried )
				{
					Set( _marriages, partner ).Add( family.CoupleId ?? Guid.Empty );

					// The earliest marriage whose year is known to within five years.
					if ( YearOf( family.Marriage, 5 ) is not null &&
						 (!_firstMarriage.TryGetValue( partner, out var first ) || family.Marriage.Sort < first.Sort) )
						_firstMarriage[partner] = family.Marriage;
				}
			}

			foreach ( var child in family.Children )
			{
				_related.Add( child.Id );
				// A child is linked to each partner separately, using that partner's own link
				// kind.
				AddChild( family.Partner1, child.Id, child.FromPartner1 );
				AddChild( family.Partner2, child.Id, child.FromPartner2 );
			}

			if ( family.IsMarried && MonthOf( family.Marriage ) is { } month )
				MarriageMonths[month - 1]++;

			AddSize( family );
			AddMarriageLength( family );
			AddMultiples( family );
		}

		private void AddChild( Guid? parent, Guid child, StatLink link )
		{
			// Other and None links are ignored entirely; any remaining link adds parent and child,
			// but only a Birth link feeds the birth line and the parent's age.
			if ( parent is not { } parentId || link is StatLink.Other or StatLink.None )
				return;

			Set( _children, parentId ).Add( child );
			Set( _parents, child ).Add( parentId );

			if ( link == StatLink.Birth )
			{
				Set( _birthParents, child ).Add( parentId );
				AddParentAge( parentId, child );
			}
		}

		private void AddParentAge( Guid parentId, Guid childId )
		{
			// The pair is marked before the person lookups, so a pair with a missing person is not
			// tried again either.
			if ( !_parentAges.Add( (parentId, childId) ) || !persons.TryGetValue( parentId, out var parent ) || !persons.TryGetValue( childId, out var child ) )
				return;

			if ( child.Birth is { IsSubstitute: false } birth && birth.Date is { Min: { } bornOn } &&
				 parent.Death?.Date.Max is { } diedOn )
			{
				// Needs an exact, non-substitute birth and a parent's death date. A child born
				// after the mother died is flagged; for a father 10 000, one year in these date
				// numbers, is added first. Example: a father dying 19000315 flags a child born
				// 19010401 but not one born 19010301.
				if ( parent.Sex == "F" && bornOn > diedOn )
					_checks.Add( (StatCheck.BornAfterMotherDied, new PersonFigure( Ref( child ), 0, false )) );
				else if ( parent.Sex == "M" && bornOn > diedOn + 10_000 )
					_checks.Add( (StatCheck.BornLongAfterFatherDied, new PersonFigure( Ref( child ), 0, false )) );
			}

			if ( AgeAt( parent.Birth, child.Birth?.Date ) is not { } age )
				return;

			var figure = new PersonFigure( Ref( parent ), age.Years, age.IsApproximate );
			// Under 13 is flagged for either sex and over 55 for a mother; any other age up to 110
			// updates the parent's oldest and youngest figures, a tie keeping the earlier one. A
			// father older than 110 is dropped without a check.
			if ( age.Years < 13 )
				_checks.Add( (StatCheck.YoungParent, figure) );
			else if ( parent.Sex == "F" && age.Years > 55 )
				_checks.Add( (StatCheck.OldMother, figure) );
			else if ( age.Years <= 110 )
				_ageAsParent[parentId] = _ageAsParent.TryGetValue( parentId, out var seen ) ? (figure.Value > seen.Oldest.Value ? figure : seen.Oldest, figure.Value < seen.Youngest.Value ? figure : seen.Youngest) : (figure, figure);
		}

		private void AddSize( StatFamily family )
		{
			// Families without children are left out of the size ranking.
			if ( family.Children.Count > 0 )
				_sizes.Add( new FamilyFigure( family.CoupleId, RefOf( family.Partner1 ), RefOf( family.Partner2 ), family.Children.Count, false ) );

			// The decade comes from the marriage year, or else from the earliest child birth year;
			// Min skips nulls and gives null when no child has one. A married family with a usable
			// year but no children still adds a zero.
			var year = family.IsMarried ? YearOf( family.Marriage, 10 ) : null;
			if ( year is null )
				year = family.Children.Select( c => persons.TryGetValue( c.Id, out var p ) ? YearOf( p.Birth?.Date, 10 ) : null )
									  .Min();

			if ( year is not null )
				AddTo( ChildrenByDecade, Decade( year.Value ), family.Children.Count );
		}

		private void AddMarriageLength( StatFamily family )
		{
			if ( !family.IsMarried || YearOf( family.Marriage, 5 ) is null )
				return;

			// The end is the divorce when its year is known to within five years, else the earlier
			// of both partners' deaths, only when both deaths are usable; otherwise no length is
			// recorded.
			DateColumns? end = YearOf( family.Divorce, 5 ) is not null ? family.Divorce : null;
			if ( end is null && family.Partner1 is { } partner1 && family.Partner2 is { } partner2 &&
				 persons.TryGetValue( partner1, out var husband ) && persons.TryGetValue( partner2, out var wife ) &&
				 YearOf( husband.Death?.Date, 5 ) is not null && YearOf( wife.Death?.Date, 5 ) is not null )
				end = husband.Death.Date.Sort <= wife.Death.Date.Sort ? husband.Death.Date : wife.Death.Date;

			// Lengths over 110 years are dropped.
			if ( end is not null && AgeCalculator.Between( family.Marriage, end, false ) is { } length && length.Years <= 110 )
				_marriageLengths.Add( new FamilyFigure( family.CoupleId, RefOf( family.Partner1 ), RefOf( family.Partner2 ), length.Years, length.IsApproximate ) );
		}

		private void AddMultiples( StatFamily family )
		{
			// Only children with an exact, non-substitute date whose day part is not 0 are
			// grouped; children missing from persons fall out as null. Groups of two count as
			// twins, three or more as triplets.
			foreach ( var group in family.Children
										 .Select( c => persons.GetValueOrDefault( c.Id ) )
										 .Where( c => c?.Birth is { IsSubstitute: false } b
														  && b.Date is { Min: { } e, Max: { } l } && e == l && e % 100 != 0 )
										 .GroupBy( c => c!.Birth!.Date.Min!.Value )
										 .Where( g => g.Count() > 1 ) )
			{
				// The same children can appear in two families; the sorted id key counts their
				// group once.
				var key = string.Join( ',', group.Select( c => c!.Id ).Order() );
				if ( !_multiples.Add( key ) )
					continue;

				if ( group.Count() == 2 )
					Twins++;
				else
					Triplets++;
			}
		}

		/// <summary>
		/// Call once, after all families are added and before PeopleFigures.Result; the counters
		/// below add up rather than reset.
		/// </summary>
		public void Finish( PeopleFigures people )
		{
			foreach ( var (check, figure) in _checks )
				people.Check( check, figure );

			// Parents missing from persons are skipped; MostMarriages also needs more than one
			// marriage.
			MostChildren = Top( _children.Where( c => persons.ContainsKey( c.Key ) ).Select( c => new PersonFigure( Ref( persons[c.Key] ), c.Value.Count, false ) ), count: 5 );
			MostMarriages = Top( _marriages.Where( m => m.Value.Count > 1 && persons.ContainsKey( m.Key ) ).Select( m => new PersonFigure( Ref( persons[m.Key] ), m.Value.Count, false ) ), count: 5 );
			// Every key of _ageAsParent came from a persons lookup, so the index finds it. Each
			// parent gives one figure to the oldest list and one to the youngest.
			var ages = _ageAsParent.Where( p => persons[p.Key].Sex == "M" ).Select( p => p.Value ).ToList();
			var womenAges = _ageAsParent.Where( p => persons[p.Key].Sex == "F" ).Select( p => p.Value ).ToList();
			OldestFathers = Top( ages.Select( f => f.Oldest ), count: 5 );
			OldestMothers = Top( womenAges.Select( f => f.Oldest ), count: 5 );
			YoungestFathers = Top( ages.Select( f => f.Youngest ), true, 5 );
			YoungestMothers = Top( womenAges.Select( f => f.Youngest ), true, 5 );
			// Equal sizes put families with a couple id first, then the one whose first partner
			// was born earlier.
			LargestFamilies = _sizes.OrderByDescending( f => f.Value ).ThenBy( f => f.CoupleId is null ).ThenBy( f => f.Partner1?.Birth?.Date.Sort ?? int.MaxValue ).Take( 5 ).ToArray();
			LongestMarriages = _marriageLengths.OrderByDescending( f => f.Value ).ThenBy( f => f.Partner1?.Birth?.Date.Sort ?? int.MaxValue ).Take( 5 ).ToArray();

			// First-marriage ages outside 13 to 110 are skipped, as are partners of any sex other
			// than M or F.
			foreach ( var (person, first) in _firstMarriage )
			{
				if ( persons.GetValueOrDefault( person ) is not { } p ||
					 AgeAt( p.Birth, first ) is not { } age || age.Years < 13 || age.Years > 110 )
					continue;

				(p.Sex switch { "M" => FirstMarriageMen, "F" => FirstMarriageWomen, _ => null })?.Add( age.Years );
			}

			// Parents counted here include every kept link kind, not only birth.
			foreach ( var id in persons.Keys )
			{
				var parents = _parents.GetValueOrDefault( id )?.Count ?? 0;
				WithBothParents += parents >= 2 ? 1 : 0;
				WithAParent += parents >= 1 ? 1 : 0;
				WithoutRelatives += _related.Contains( id ) ? 0 : 1;
			}

			LongestLine = FindLongestLine();
		}

		/// <summary>
		/// The longest line of birth links, from its eldest ancestor down to the last descendant;
		/// null when no one has a recorded birth parent. Among lines of equal length the one whose
		/// top was born first wins.
		/// </summary>
		private GenerationLine FindLongestLine()
		{
			// Reverses the birth links into parent to children, so the walk can go downward.
			var children = new Dictionary<Guid, List<Guid>>();
			foreach ( var (child, parents) in _birthParents )
				foreach ( var parent in parents )
					Set( children, parent ).Add( child );

			// Memo of the deepest line under each person: how many people it holds and the last
			// one. Example: for A, child B and grandchild C, Down(C) is (1, C), Down(B) is (2, C),
			// Down(A) is (3, C).
			var deepest = new Dictionary<Guid, (int Generations, Guid Last)>();
			(int Generations, Guid Last) Down( Guid id )
			{
				if ( deepest.TryGetValue( id, out var known ) )
					return known;
				// Marked before the descent, so a loop in the links ends instead of running forever.
				deepest[id] = (1, id);
				var best = (Generations: 1, Last: id);
				// Children not among the loaded persons are skipped; among children of equal depth
				// the first in list order wins, since only a deeper result replaces best.
				foreach ( var child in (children.GetValueOrDefault( id ) ?? []).Where( persons.ContainsKey ) )
				{
					var below = Down( child );
					if ( below.Generations + 1 > best.Generations )
						best = (below.Generations + 1, below.Last);
				}
				return deepest[id] = best;
			}

			GenerationLine? longest = null;
			// Tops are tried earliest birth first, unknown births last, then by id; the strict
			// comparison keeps the earliest among equal lengths, and a line must reach two
			// generations to count.
			foreach ( var top in children.Keys.Where( persons.ContainsKey )
						  .OrderBy( id => persons[id].Birth?.Date.Sort ?? int.MaxValue ).ThenBy( id => id ) )
			{
				var (generations, last) = Down( top );
				if ( generations > (longest?.Generations ?? 1) )
					longest = new GenerationLine( generations, Ref( persons[top] ), Ref( persons[last] ) );
			}
			return longest!;
		}

		/// <summary>
		/// Get-or-create helpers; the List form keeps insertion order and allows repeats.
		/// </summary>
		private static HashSet<Guid> Set( Dictionary<Guid, HashSet<Guid>> map, Guid key )
		{
			if ( !map.TryGetValue( key, out var set ) )
				map[key] = set = new HashSet<Guid>();

			return set;
		}

		private static List<Guid> Set( Dictionary<Guid, List<Guid>> map, Guid key )
		{
			if ( !map.TryGetValue( key, out var set ) )
				map[key] = set = new List<Guid>();

			return set;
		}
	}
}
