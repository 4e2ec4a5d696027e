/*
 * Gathers the texts that the couple editor and the family page show about a relationship into one
 * TextArea named "Couples", and exposes each text as a static member. The TextArea is built from
 * two lists that are read side by side. The first list holds the member names, taken with nameof
 * so that the key always follows the member's current name. The second holds the default English
 * entries, each with its placeholder names and a translator note. Each member asks _area for the
 * text at one index, so that index, the place of the name in the first list and the place of the
 * entry in the second list must agree.
 */
using System.Runtime.CompilerServices;

namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts for couples, the relationships between two people.</summary>
public static class Couples
{
	/// <summary>
	/// This is static readonly state shared by every member below. The first argument names the
	/// area. In each entry, new TextEntry(text, names...) lists the placeholders that the text
	/// uses, in the order the matching method passes its arguments, and Note carries guidance for
	/// translators. Adding, removing or reordering a text means changing the name list, the entry
	/// list and every later index together; otherwise members return the wrong wording.
	/// </summary>
	internal static readonly TextArea _area = new("Couples",
		[nameof(TypeUnknown),
	nameof(TypeMarried),
	nameof(TypePartners),
	nameof(TypeUnmarried),
	nameof(Automatic),
	nameof(ChosenOngoing),
	nameof(ChosenSeparated),
	nameof(ChosenEnded),
	nameof(StatusOngoing),
	nameof(StatusEngaged),
	nameof(StatusDivorceFiled),
	nameof(StatusSeparated),
	nameof(StatusDivorced),
	nameof(StatusAnnulled),
	nameof(StatusEndedByDeath),
	nameof(StatusEnded),
	nameof(EditTitle),
	nameof(Summary),
	nameof(KindOfUnion),
	nameof(StatusOfCouple),
	nameof(KindMarriedByEvent),
	nameof(AutomaticNothing),
	nameof(AutomaticShows),
	nameof(ChosenOngoingHelp),
	nameof(ChosenSeparatedHelp),
	nameof(ChosenEndedHelp),
	nameof(ChosenOverruled),
	nameof(Events),
	nameof(EventsHelp),
	nameof(NoEvents),
	nameof(NotHappened),
	nameof(Reason),
	nameof(ReasonPlaceholder),
	nameof(AddTaskTip),
	nameof(EarlierNotesName),
	nameof(RemoveCouple),
	nameof(RemoveCoupleTip),
	nameof(RemoveTitle),
	nameof(RemoveMessage),
	nameof(RemoveMessageEvents),
	nameof(NotOpened),
	nameof(NoLongerCouple),
	nameof(NotSaved),
	nameof(NotRemoved),
	nameof(CoupleGone),
	nameof(TaskGone),
	nameof(Locked),
	nameof(EditTip),
	nameof(EditWith),
	nameof(EditRelationship)]
,
		[new TextEntry("Not recorded") { Note = "Kind of union of a couple: not recorded (couple type unknown)." },
	new TextEntry("Married") { Note = "Kind of union of a couple." },
	new TextEntry("Registered partnership") { Note = "Kind of union of a couple: a partnership registered by law." },
	new TextEntry("Unmarried partners") { Note = "Kind of union of a couple: living together without being married." },
	new TextEntry("Automatic") { Note = "Choice of a couple's status: worked out from the couple's events and the partners' deaths." },
	new TextEntry("Together") { Note = "Choice of a couple's status: the relationship has not ended." },
	new TextEntry("Separated") { Note = "Choice of a couple's status: the partners live apart, still married." },
	new TextEntry("Ended") { Note = "Choice of a couple's status: the relationship ended in a way not recorded." },
	new TextEntry("Together") { Note = "A couple's status: nothing recorded says the relationship has ended." },
	new TextEntry("Engaged") { Note = "A couple's status: an engagement is recorded and no marriage after it." },
	new TextEntry("Divorce filed") { Note = "A couple's status: a divorce was filed, and no divorce is recorded." },
	new TextEntry("Separated") { Note = "A couple's status." },
	new TextEntry("Divorced") { Note = "A couple's status." },
	new TextEntry("Annulled") { Note = "A couple's status: the marriage was annulled." },
	new TextEntry("Ended by death") { Note = "A couple's status: a partner died while the relationship lasted." },
	new TextEntry("Ended") { Note = "A couple's status: chosen by the user, the relationship ended in a way not recorded." },
	new TextEntry("Edit relationship") { Note = "Title of the editor of a couple: the kind of union, its status and the evidence." },
	new TextEntry("{first} and {second}", "first", "second") { Note = "Under the title of a couple's editor: the two partners." },
	new TextEntry("Kind of union") { Note = "Heading of the choice of a couple's kind: married, registered partnership, unmarried partners." },
	new TextEntry("Status of the relationship") { Note = "Screen reader name of the choice of a couple's status." },
	new TextEntry("Shown as married, since a marriage is recorded."),
		new TextEntry("Worked out from the couple's events and the partners' deaths. Nothing recorded says the relationship has ended."),
		new TextEntry("Worked out from the couple's events and the partners' deaths: {status}.", "status") { Note = "status is how the couple stands now, as the relationships panel says it: divorced 1930, widowed 1932." },
		new TextEntry("Together, whatever the events say."),
		new TextEntry("Living apart, still married."),
		new TextEntry("Ended in a way not recorded."),
		new TextEntry("The recorded events say more than the chosen status, so this shows: {status}.", "status") { Note = "status is how the couple stands, as the relationships panel says it: divorced 1930." },
		new TextEntry("Events of the couple") { Note = "Heading in a couple's editor: the marriage, divorce and other events of the couple." },
	new TextEntry("Set by the couple's events; add them on the family page."),
	new TextEntry("No events of the couple are recorded."),
	new TextEntry("recorded as not having happened") { Note = "After an event in a couple's editor, when it is recorded as not having happened." },
	new TextEntry("Reason") { Note = "Why a couple is changed." },
	new TextEntry("Why (optional)"),
	new TextEntry("Add a research task about this relationship (saved at once)"),
	new TextEntry("Earlier notes on the relationship") { Note = "Screen reader name of the list of the analysis and research notes of a couple." },
	new TextEntry("Remove couple…") { Note = "A button that asks before removing a couple." },
	new TextEntry("For a couple recorded by mistake. Both persons, and their links to their children, stay."),
	new TextEntry("Remove the couple?"),
	new TextEntry("{first} and {second} will no longer be recorded as a couple. The couple's notes go with it; its citations and research tasks stay, and so do both persons and their links to their children.", "first", "second") { Note = "Asked before removing a couple that has no events." },
	TextEntry.Plural("{first} and {second} will no longer be recorded as a couple. Its event and notes go with it; its citations and research tasks stay, and so do both persons and their links to their children.",
		"{first} and {second} will no longer be recorded as a couple. Its {count} events and its notes go with it; its citations and research tasks stay, and so do both persons and their links to their children.",
		["first", "second", "count"], "Asked before removing a couple with events (marriage, divorce ...)."),
	new TextEntry("The relationship could not be opened"),
	new TextEntry("The two are no longer recorded as a couple."),
	new TextEntry("The relationship could not be saved"),
	new TextEntry("The couple could not be removed"),
	new TextEntry("The couple is no longer recorded. It may have been removed in the meantime."),
	new TextEntry("A research task chosen for the couple has been deleted. Open the relationship again."),
	new TextEntry("The couple is locked and cannot be changed."),
	new TextEntry("Edit the relationship: kind of union, status, reason, citations and research tasks"),
	new TextEntry("Edit the relationship with {name}", "name") { Note = "Screen reader name of the button beside a partner that opens the couple's editor." },
	new TextEntry("Edit relationship…") { Note = "A button on the family page that opens the couple's editor." }]
	);

	/// <summary>
	/// Each property is an expression-bodied getter, so it calls _area.Text again on every read
	/// instead of keeping a copy. Indexes 0 to 3 are the kinds of union, and 4 to 7 are the choices
	/// a user can make for a couple's status.
	/// </summary>
	public static string TypeUnknown => _area.Text(0);
	public static string TypeMarried => _area.Text(1);
	public static string TypePartners => _area.Text(2);
	public static string TypeUnmarried => _area.Text(3);
	public static string Automatic => _area.Text(4);
	public static string ChosenOngoing => _area.Text(5);
	public static string ChosenSeparated => _area.Text(6);
	public static string ChosenEnded => _area.Text(7);
	/// <summary>
	/// Indexes 8 to 15 describe how the couple stands, while 5 to 7 name the user's choice.
	/// "Together", "Separated" and "Ended" appear in both groups as separate entries with their own
	/// notes, so a language can word a choice and a status differently.
	/// </summary>
	public static string StatusOngoing => _area.Text(8);
	public static string StatusEngaged => _area.Text(9);
	public static string StatusDivorceFiled => _area.Text(10);
	public static string StatusSeparated => _area.Text(11);
	public static string StatusDivorced => _area.Text(12);
	public static string StatusAnnulled => _area.Text(13);
	public static string StatusEndedByDeath => _area.Text(14);
	public static string StatusEnded => _area.Text(15);
	/// <summary>
	/// Indexes 16 to 20 are the editor's title, its subtitle, and the headings and names of its two
	/// choices.
	/// </summary>
	public static string EditTitle => _area.Text(16);
	/// <summary>
	/// Summary fills entry 17. Its arguments are passed in the order of the names "first" and
	/// "second" listed on that entry, and they are object, so any value, such as a person's name,
	/// can be given.
	/// </summary>
	public static string Summary(object first, object second) { return _area.Format(17, first, second); }
	public static string KindOfUnion => _area.Text(18);
	public static string StatusOfCouple => _area.Text(19);
	public static string KindMarriedByEvent => _area.Text(20);
	public static string AutomaticNothing => _area.Text(21);
	/// <summary>
	/// AutomaticShows fills entry 22, the help shown under the automatic choice when the events do
	/// say something. Its single argument is the couple's current standing, which the note
	/// describes as the relationships panel's wording, for example "divorced 1930".
	/// </summary>
	public static string AutomaticShows(object status) { return _area.Format(22, status); }
	public static string ChosenOngoingHelp => _area.Text(23);
	public static string ChosenSeparatedHelp => _area.Text(24);
	public static string ChosenEndedHelp => _area.Text(25);
	/// <summary>
	/// ChosenOverruled fills entry 26, the help shown when the recorded events say more than the
	/// chosen status. It takes one status argument, in the same form as AutomaticShows.
	/// </summary>
	public static string ChosenOverruled(object status) { return _area.Format(26, status); }
	public static string Events => _area.Text(27);
	public static string EventsHelp => _area.Text(28);
	public static string NoEvents => _area.Text(29);
	public static string NotHappened => _area.Text(30);
	/// <summary>
	/// Indexes 31 to 34 are the reason field, its placeholder, the research task tip and the screen
	/// reader name of the list of earlier notes.
	/// </summary>
	public static string Reason => _area.Text(31);
	public static string ReasonPlaceholder => _area.Text(32);
	public static string AddTaskTip => _area.Text(33);
	public static string EarlierNotesName => _area.Text(34);
	public static string RemoveCouple => _area.Text(35);
	public static string RemoveCoupleTip => _area.Text(36);
	public static string RemoveTitle => _area.Text(37);
	/// <summary>
	/// RemoveMessage (entry 38) is the question for a couple without events, and
	/// RemoveMessageEvents (entry 39) is the question for a couple with events. A caller chooses
	/// between them by the number of events.
	/// </summary>
	public static string RemoveMessage(object first, object second) { return _area.Format(38, first, second); }
	/// <summary>
	/// count is a long, passed third to match the name order first, second, count of the plural
	/// entry. Of that entry's two texts, the first speaks of a single event and has no {count},
	/// while the second puts the number into {count}. So, for a couple with 3 events, only the
	/// second form shows the figure.
	/// </summary>
	public static string RemoveMessageEvents(object first, object second, long count) { return _area.Format(39, first, second, count); }
	/// <summary>
	/// Indexes 40 to 46 are the messages shown when opening, saving or removing fails, or when the
	/// couple or a chosen task is gone or locked.
	/// </summary>
	public static string NotOpened => _area.Text(40);
	public static string NoLongerCouple => _area.Text(41);
	public static string NotSaved => _area.Text(42);
	public static string NotRemoved => _area.Text(43);
	public static string CoupleGone => _area.Text(44);
	public static string TaskGone => _area.Text(45);
	public static string Locked => _area.Text(46);
	public static string EditTip => _area.Text(47);
	/// <summary>
	/// EditWith fills entry 48 with the partner's name, for the screen reader name of the button
	/// beside that partner.
	/// </summary>
	public static string EditWith(object name) { return _area.Format(48, name); }
	/// <summary>
	/// Entry 49 is the last one. A new text goes after it as index 50, with its name and its entry
	/// added at the ends of both lists.
	/// </summary>
	public static string EditRelationship => _area.Text(49);
}
