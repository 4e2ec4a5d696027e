namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Entry texts for the research score of a person and its breakdown: Percent, levels, items, groups ... Breakdown
/// </summary>
public static class ResearchScore
{

	/// <param name="percent">The research score in percent; write the percent sign as your language does.</param>
	/// <returns>"{percent}%" (Percent)</returns>
	public static string Percent(object percent) => _area.Format(0, percent);


	/// <returns>"Complete": How far the research on a person has come: 100%. (LevelComplete)</returns>
	public static string LevelComplete => _area.Text(1);


	/// <returns>"Strong": How far the research on a person has come: 75% or more. (LevelStrong)</returns>
	public static string LevelStrong => _area.Text(2);


	/// <returns>"Fair": How far the research on a person has come: 50% or more. (LevelFair)</returns>
	public static string LevelFair => _area.Text(3);


	/// <returns>"Partial": How far the research on a person has come: 25% or more. (LevelPartial)</returns>
	public static string LevelPartial => _area.Text(4);


	/// <returns>"Sparse": How far the research on a person has come: under 25%. (LevelSparse)</returns>
	public static string LevelSparse => _area.Text(5);


	/// <returns>"Given name" (ItemGivenName)</returns>
	public static string ItemGivenName => _area.Text(6);


	/// <returns>"Surname" (ItemSurname)</returns>
	public static string ItemSurname => _area.Text(7);


	/// <returns>"Birth date" (ItemBirthDate)</returns>
	public static string ItemBirthDate => _area.Text(8);


	/// <returns>"Birth place" (ItemBirthPlace)</returns>
	public static string ItemBirthPlace => _area.Text(9);


	/// <returns>"Source for the birth" (ItemBirthSource)</returns>
	public static string ItemBirthSource => _area.Text(10);


	/// <returns>"Father" (ItemFather)</returns>
	public static string ItemFather => _area.Text(11);


	/// <returns>"Mother" (ItemMother)</returns>
	public static string ItemMother => _area.Text(12);


	/// <returns>"Death date" (ItemDeathDate)</returns>
	public static string ItemDeathDate => _area.Text(13);


	/// <returns>"Death place" (ItemDeathPlace)</returns>
	public static string ItemDeathPlace => _area.Text(14);


	/// <returns>"Source for the death" (ItemDeathSource)</returns>
	public static string ItemDeathSource => _area.Text(15);


	/// <returns>"Partner" (ItemPartner)</returns>
	public static string ItemPartner => _area.Text(16);


	/// <returns>"Marriage" (ItemMarriage)</returns>
	public static string ItemMarriage => _area.Text(17);


	/// <returns>"Source for the marriage" (ItemMarriageSource)</returns>
	public static string ItemMarriageSource => _area.Text(18);


	/// <returns>"Sources for other events and facts" (ItemOtherSources)</returns>
	public static string ItemOtherSources => _area.Text(19);


	/// <returns>"Name": A group of the research score's breakdown, shown in capitals. (GroupName)</returns>
	public static string GroupName => _area.Text(20);


	/// <returns>"Birth": A group of the research score's breakdown, shown in capitals. (GroupBirth)</returns>
	public static string GroupBirth => _area.Text(21);


	/// <returns>"Parents": A group of the research score's breakdown, shown in capitals. (GroupParents)</returns>
	public static string GroupParents => _area.Text(22);


	/// <returns>"Death": A group of the research score's breakdown, shown in capitals. (GroupDeath)</returns>
	public static string GroupDeath => _area.Text(23);


	/// <returns>"Partner and marriage": A group of the research score's breakdown, shown in capitals. (GroupPartner)</returns>
	public static string GroupPartner => _area.Text(24);


	/// <returns>"Other events and facts": A group of the research score's breakdown, shown in capitals. (GroupSources)</returns>
	public static string GroupSources => _area.Text(25);


	/// <returns>"Not counted while the person is living" (SkipLiving)</returns>
	public static string SkipLiving => _area.Text(26);


	/// <returns>"Not counted for a child" (SkipChild)</returns>
	public static string SkipChild => _area.Text(27);


	/// <returns>"Not counted: no other events or facts" (SkipNoOtherEvents)</returns>
	public static string SkipNoOtherEvents => _area.Text(28);


	/// <param name="sourced">How many of the person's other events and facts (count) have a source.</param>
	/// <returns>"{sourced} of {count} have a source" (Sourced)</returns>
	public static string Sourced(object sourced, long count) => _area.Format(29, sourced, count);


	/// <param name="event">The birth or death is known from a stand-in: event is baptism, christening, burial or cremation.</param>
	/// <returns>"From the {event}" (FromStandIn)</returns>
	public static string FromStandIn(object @event) => _area.Format(30, @event);


	/// <returns>"baptism": Fills event in From the {event}. (StandInBaptism)</returns>
	public static string StandInBaptism => _area.Text(31);


	/// <returns>"christening": Fills event in From the {event}. (StandInChristening)</returns>
	public static string StandInChristening => _area.Text(32);


	/// <returns>"burial": Fills event in From the {event}. (StandInBurial)</returns>
	public static string StandInBurial => _area.Text(33);


	/// <returns>"cremation": Fills event in From the {event}. (StandInCremation)</returns>
	public static string StandInCremation => _area.Text(34);


	/// <returns>"No day": Why a date earns part of the points. (NoDay)</returns>
	public static string NoDay => _area.Text(35);


	/// <returns>"Not an exact date": Why a date earns part of the points. (NotExact)</returns>
	public static string NotExact => _area.Text(36);


	/// <returns>"Date in words only": Why a date earns part of the points. (WordsOnly)</returns>
	public static string WordsOnly => _area.Text(37);


	/// <returns>"No date": Why a marriage earns part of the points. (NoDate)</returns>
	public static string NoDate => _area.Text(38);


	/// <returns>"Recorded as never married" (NeverMarried)</returns>
	public static string NeverMarried => _area.Text(39);


	/// <returns>"Not counted": An item or group of the research score that cannot apply to the person. (StateNotCounted)</returns>
	public static string StateNotCounted => _area.Text(40);


	/// <returns>"Done": An item of the research score that has full points. (StateDone)</returns>
	public static string StateDone => _area.Text(41);


	/// <returns>"Partly": An item of the research score that has part of its points. (StatePartly)</returns>
	public static string StatePartly => _area.Text(42);


	/// <returns>"Missing": An item of the research score that has no points. (StateMissing)</returns>
	public static string StateMissing => _area.Text(43);


	/// <returns>"How much of the essentials is recorded and sourced. What cannot apply to this person (a death while they are living, a partner for a child) is not counted. A baptism or burial standing in for the birth or death, and dates without the day, earn part of the points." (About)</returns>
	public static string About => _area.Text(44);


	/// <param name="level">level is a word such as Strong.</param>
	/// <returns>"{level}: {points} of {max} points. Click for the breakdown." (Tip)</returns>
	public static string Tip(object level, object points, object max) => _area.Format(45, level, points, max);


	/// <param name="percent">For screen readers; percent is written with its sign (75%).</param>
	/// <returns>"Research score {percent}, {level}. Show the breakdown" (AutomationName)</returns>
	public static string AutomationName(object percent, object level) => _area.Format(46, percent, level);


	/// <param name="points">Points earned of the most an item or group can earn.</param>
	/// <returns>"{points}/{max}" (PointsOf)</returns>
	public static string PointsOf(object points, object max) => _area.Format(47, points, max);


	/// <param name="label">For screen readers: an item, its state (Done) and points (6/8).</param>
	/// <returns>"{label}: {state}, {points} points" (ItemName)</returns>
	public static string ItemName(object label, object state, object points) => _area.Format(48, label, state, points);


	/// <param name="label">For screen readers: as ItemName, with why the item has less than full points.</param>
	/// <returns>"{label}: {state}, {points} points. {detail}" (ItemNameDetail)</returns>
	public static string ItemNameDetail(object label, object state, object points, object detail) => _area.Format(49, label, state, points, detail);


	/// <param name="points">The research score's points of the most a person can earn.</param>
	/// <returns>"{points} of {max} points" (Points)</returns>
	public static string Points(object points, object max) => _area.Format(50, points, max);


	/// <returns>"What the score is made of": Accessible name of the breakdown of a research score. (Breakdown)</returns>
	public static string Breakdown => _area.Text(51);


	/// <summary>
	/// The keys and entries are parallel here as well, from "Percent" at 0 to "Breakdown" at 51.
	/// The members read them by position, so both lists must keep the same order and length.
	/// </summary>
	internal static readonly TextArea _area = new TextArea(
		"ResearchScore",
		new[]
		{
			"Percent", "LevelComplete", "LevelStrong", "LevelFair", "LevelPartial", "LevelSparse",
			"ItemGivenName", "ItemSurname", "ItemBirthDate", "ItemBirthPlace", "ItemBirthSource",
			"ItemFather", "ItemMother", "ItemDeathDate", "ItemDeathPlace", "ItemDeathSource",
			"ItemPartner", "ItemMarriage", "ItemMarriageSource", "ItemOtherSources",
			"GroupName", "GroupBirth", "GroupParents", "GroupDeath", "GroupPartner", "GroupSources",
			"SkipLiving", "SkipChild", "SkipNoOtherEvents", "Sourced", "FromStandIn",
			"StandInBaptism", "StandInChristening", "StandInBurial", "StandInCremation",
			"NoDay", "NotExact", "WordsOnly", "NoDate", "NeverMarried",
			"StateNotCounted", "StateDone", "StatePartly", "StateMissing", "About",
			"Tip", "AutomationName", "PointsOf", "ItemName", "ItemNameDetail", "Points", "Breakdown"
		},
		new[]
		{
			new TextEntry("{percent}%", new[] { "percent" })
			{
				// The percent sign belongs to the text and not to the value, so a language can put
				// it before the number or add a space.
				Note = "The research score in percent; write the percent sign as your language does."
			},
			new TextEntry("Complete") { Note = "How far the research on a person has come: 100%." },
			new TextEntry("Strong") { Note = "How far the research on a person has come: 75% or more." },
			new TextEntry("Fair") { Note = "How far the research on a person has come: 50% or more." },
			new TextEntry("Partial") { Note = "How far the research on a person has come: 25% or more." },
			new TextEntry("Sparse") { Note = "How far the research on a person has come: under 25%." },
			new TextEntry("Given name"),
			new TextEntry("Surname"),
			new TextEntry("Birth date"),
			new TextEntry("Birth place"),
			new TextEntry("Source for the birth"),
			new TextEntry("Father"),
			new TextEntry("Mother"),
			new TextEntry("Death date"),
			new TextEntry("Death place"),
			new TextEntry("Source for the death"),
			new TextEntry("Partner"),
			new TextEntry("Marriage"),
			new TextEntry("Source for the marriage"),
			new TextEntry("Sources for other events and facts"),
			new TextEntry("Name") { Note = "A group of the research score's breakdown, shown in capitals." },
			new TextEntry("Birth") { Note = "A group of the research score's breakdown, shown in capitals." },
			new TextEntry("Parents") { Note = "A group of the research score's breakdown, shown in capitals." },
			new TextEntry("Death") { Note = "A group of the research score's breakdown, shown in capitals." },
			new TextEntry("Partner and marriage") { Note = "A group of the research score's breakdown, shown in capitals." },
			new TextEntry("Other events and facts") { Note = "A group of the research score's breakdown, shown in capitals." },
			new TextEntry("Not counted while the person is living"),
			new TextEntry("Not counted for a child"),
			new TextEntry("Not counted: no other events or facts"),
			TextEntry.Plural(
				"{sourced} of {count} have a source",
				"{sourced} of {count} have a source",
				new[] { "sourced", "count" },
				"How many of the person's other events and facts (count) have a source."),
			new TextEntry("From the {event}", new[] { "event" })
			{
				// The text only says where the date came from. Which of the four event words fills
				// {event} is chosen by passing one of the StandIn texts at indexes 31 to 34,
				// already translated.
				Note = "The birth or death is known from a stand-in: event is baptism, christening, burial or cremation."
			},
			new TextEntry("baptism") { Note = "Fills event in From the {event}." },
			new TextEntry("christening") { Note = "Fills event in From the {event}." },
			new TextEntry("burial") { Note = "Fills event in From the {event}." },
			new TextEntry("cremation") { Note = "Fills event in From the {event}." },
			new TextEntry("No day") { Note = "Why a date earns part of the points." },
			new TextEntry("Not an exact date") { Note = "Why a date earns part of the points." },
			new TextEntry("Date in words only") { Note = "Why a date earns part of the points." },
			new TextEntry("No date") { Note = "Why a marriage earns part of the points." },
			new TextEntry("Recorded as never married"),
			new TextEntry("Not counted") { Note = "An item or group of the research score that cannot apply to the person." },
			new TextEntry("Done") { Note = "An item of the research score that has full points." },
			new TextEntry("Partly") { Note = "An item of the research score that has part of its points." },
			new TextEntry("Missing") { Note = "An item of the research score that has no points." },
			new TextEntry("How much of the essentials is recorded and sourced. What cannot apply to this person (a death while they are living, a partner for a child) is not counted. A baptism or burial standing in for the birth or death, and dates without the day, earn part of the points."),
			new TextEntry("{level}: {points} of {max} points. Click for the breakdown.", new[] { "level", "points", "max" })
			{
				// level receives one of the Level texts at indexes 1 to 5, so it appears here
				// already translated. points and max are passed as plain values: for example
				// "Strong: 18 of 24 points."
				Note = "level is a word such as Strong."
			},
			new TextEntry("Research score {percent}, {level}. Show the breakdown", new[] { "percent", "level" })
			{
				// Unlike the Tip text, this one takes percent as a finished string that already
				// carries its sign, for example the Percent text "75%". The text itself therefore
				// adds no sign.
				Note = "For screen readers; percent is written with its sign (75%)."
			},
			new TextEntry("{points}/{max}", new[] { "points", "max" })
			{
				// Used for both items and groups in the breakdown, for example "6/8". It is also
				// what ItemName receives as {points}, which is why ItemName puts "points" after
				// it.
				Note = "Points earned of the most an item or group can earn."
			},
			new TextEntry("{label}: {state}, {points} points", new[] { "label", "state", "points" })
			{
				// state receives one of the State texts at indexes 40 to 43 and points the
				// PointsOf text. An example result is "Birth date: Done, 6/8 points".
				Note = "For screen readers: an item, its state (Done) and points (6/8)."
			},
			new TextEntry("{label}: {state}, {points} points. {detail}", new[] { "label", "state", "points", "detail" })
			{
				// Same three values as ItemName plus detail, which receives a reason text such as
				// "No day" or a FromStandIn text. The two entries should stay worded alike so
				// screen readers give the same results.
				Note = "For screen readers: as ItemName, with why the item has less than full points."
			},
			new TextEntry("{points} of {max} points", new[] { "points", "max" })
			{
				// The whole-person total, as against PointsOf for one item or group. Unlike Tip,
				// it carries no level.
				Note = "The research score's points of the most a person can earn."
			},
			new TextEntry("What the score is made of") { Note = "Accessible name of the breakdown of a research score." },
		});
}
