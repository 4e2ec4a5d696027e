namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Text shown by the Tools page's Database history card.
/// </summary>
public static class ToolsHistory
{
	/// <summary>
	/// first and second fill the slots in the order given, so swapping the arguments swaps the two
	/// names in the sentence.
	/// </summary>
	public static Phrase MarkedNotSame(object first, object second) => _area.Phrase(0, first, second);
	/// <summary>
	/// Worded as taking back a "not the same person" mark, so it pairs with MarkedNotSame and takes
	/// the two persons in the same order.
	/// </summary>
	public static Phrase ClearedNotSame(object first, object second) => _area.Phrase(1, first, second);
	/// <summary>Two persons with the same name were merged into one.</summary>
	public static Phrase MergedSameName(object name) => _area.Phrase(2, name);
	/// <summary>other is the person merged away, kept the person who stays.</summary>
	public static Phrase Merged(object other, object kept) => _area.Phrase(3, other, kept);
	/// <summary>
	/// MarkedDeceased, MarkedLiving and SetLivingAutomatic cover the three living statuses a user
	/// can set, each entry naming one person.
	/// </summary>
	public static Phrase MarkedDeceased(object name) => _area.Phrase(4, name);
	public static Phrase MarkedLiving(object name) => _area.Phrase(5, name);
	public static Phrase SetLivingAutomatic(object name) => _area.Phrase(6, name);
	/// <summary>
	/// A plural entry: count chooses between the singular and plural wording. The :N0 format gives
	/// whole numbers with group separators for the current culture, so 1200 shows as "1,200" in
	/// English.
	/// </summary>
	public static Phrase FixedLiving(long count) => _area.Phrase(7, count);
	/// <summary>
	/// Deleting a single person; an island of several persons is logged with DeletedIsland instead.
	/// </summary>
	public static Phrase DeletedPerson(object name) => _area.Phrase(8, name);
	/// <summary>name is the first person of the island.</summary>
	public static Phrase DeletedIsland(long count, object name) => _area.Phrase(9, count, name);
	/// <summary>title is the record's title.</summary>
	public static Phrase DeletedUnusedSource(object title) => _area.Phrase(10, title);
	/// <summary>title is the record's title.</summary>
	public static Phrase DeletedUnusedCitation(object title) => _area.Phrase(11, title);
	/// <summary>title is the record's title.</summary>
	public static Phrase DeletedUnusedMedia(object title) => _area.Phrase(12, title);
	/// <summary>title is the record's title.</summary>
	public static Phrase DeletedUnusedRepository(object title) => _area.Phrase(13, title);
	/// <summary>title is the record's title.</summary>
	public static Phrase DeletedUnusedCollection(object title) => _area.Phrase(14, title);
	/// <summary>
	/// A count of unused records across all kinds; a single record is logged with the
	/// DeletedUnused… member for its kind, with its title.
	/// </summary>
	public static Phrase DeletedUnused(long count) => _area.Phrase(15, count);
	/// <summary>
	/// count is the number of problems fixed in the problem finder, formatted with :N0 and given
	/// the singular or plural wording like the other counts.
	/// </summary>
	public static Phrase FixedProblems(long count) => _area.Phrase(16, count);
	/// <summary>
	/// Per-person entry; name is the person whose surname was rewritten.
	/// </summary>
	public static Phrase WroteSurnameInNormalCase(object name) => _area.Phrase(17, name);
	/// <summary>
	/// Per-person entry; name is the person whose name lost its extra spaces.
	/// </summary>
	public static Phrase RemovedExtraSpaces(object name) => _area.Phrase(18, name);
	/// <summary>A relationship role (Father) in a census became a principal with that word as the position.</summary>
	public static Phrase MadePrincipal(object name) => _area.Phrase(19, name);
	/// <summary>A date an import kept as text is now stored as the date it reads as.</summary>
	public static Phrase WroteDateKeptAsText(object name) => _area.Phrase(20, name);
	/// <summary>
	/// Takes no arguments: one entry for the whole repair run, whatever Check database found.
	/// </summary>
	public static Phrase RepairedDatabase => _area.Phrase(21);
	/// <summary>
	/// count is rows forgotten for good, not persons; the wording says "row".
	/// </summary>
	public static Phrase ForgotDeleted(long count) => _area.Phrase(22, count);
	/// <summary>Stands in a history entry for the name of a person removed for good.</summary>
	public static Phrase RemovedPerson => _area.Phrase(23);
	/// <summary>Stands in a history entry for the name of a record removed for good.</summary>
	public static Phrase RemovedRecord => _area.Phrase(24);
	/// <summary>One of the user's own historical events; title is its title.</summary>
	public static Phrase AddedHistoricalEvent(object title) => _area.Phrase(25, title);
	/// <summary>
	/// Same title argument as AddedHistoricalEvent; the translator note is only on that entry.
	/// </summary>
	public static Phrase ChangedHistoricalEvent(object title) => _area.Phrase(26, title);
	/// <summary>
	/// The third of the add, change and delete entries for a user's own historical events.
	/// </summary>
	public static Phrase DeletedHistoricalEvent(object title) => _area.Phrase(27, title);
	/// <summary>
	/// The index each member passes to _area must match its position both in this name list and in
	/// the entry list below. Inserting, removing or reordering an entry without renumbering every
	/// member after it makes those members show their neighbour's text. For example, index 9 is
	/// "DeletedIsland" here and the tenth TextEntry.
	/// </summary>
	internal static readonly TextArea _area = new("ToolsHistory",
		["MarkedNotSame", "ClearedNotSame", "MergedSameName", "Merged", "MarkedDeceased", "MarkedLiving", "SetLivingAutomatic", "FixedLiving", "DeletedPerson", "DeletedIsland", "DeletedUnusedSource", "DeletedUnusedCitation", "DeletedUnusedMedia", "DeletedUnusedRepository", "DeletedUnusedCollection", "DeletedUnused", "FixedProblems", "WroteSurnameInNormalCase", "RemovedExtraSpaces", "MadePrincipal", "WroteDateKeptAsText", "RepairedDatabase", "ForgotDeleted", "RemovedPerson", "RemovedRecord", "AddedHistoricalEvent", "ChangedHistoricalEvent", "DeletedHistoricalEvent"],
		new TextEntry("Marked {first} and {second} as not the same person", "first", "second"),
		new TextEntry("Took back that {first} and {second} are not the same person", "first", "second"),
		new TextEntry("Merged the two records of {name}", "name") { Note = "Two persons with the same name were merged into one." },
		new TextEntry("Merged {other} into {kept}", "other", "kept") { Note = "other is the person merged away, kept the person who stays." },
		new TextEntry("Marked {name} as deceased", "name"),
		new TextEntry("Marked {name} as living", "name"),
		new TextEntry("Set the living status of {name} to Automatic", "name"),
		TextEntry.Plural("Fixed the living status of {count:N0} person", "Fixed the living status of {count:N0} persons", ["count"], null),
		new TextEntry("Deleted {name}", "name"),
		TextEntry.Plural("Deleted an island of {count:N0} person ({name} and others)", "Deleted an island of {count:N0} persons ({name} and others)", ["count", "name"], "name is the first person of the island."),
		new TextEntry("Deleted the unused source {title}", "title") { Note = "title is the record's title." },
		new TextEntry("Deleted the unused citation {title}", "title") { Note = "title is the record's title." },
		new TextEntry("Deleted the unused media item {title}", "title") { Note = "title is the record's title." },
		new TextEntry("Deleted the unused repository {title}", "title") { Note = "title is the record's title." },
		new TextEntry("Deleted the unused collection {title}", "title") { Note = "title is the record's title." },
		TextEntry.Plural("Deleted {count:N0} unused record", "Deleted {count:N0} unused records", ["count"], null),
		TextEntry.Plural("Fixed {count:N0} problem in the problem finder", "Fixed {count:N0} problems in the problem finder", ["count"], null),
		new TextEntry("Wrote the surname of {name} in normal case", "name"),
		new TextEntry("Removed extra spaces in the name of {name}", "name"),
		new TextEntry("Made {name} a principal with a position in the household", "name") { Note = "A relationship role (Father) in a census became a principal with that word as the position." },
		new TextEntry("Wrote a date of {name} kept as text as a date", "name") { Note = "A date an import kept as text is now stored as the date it reads as." },
		new TextEntry("Repaired what Check database found"),
		TextEntry.Plural("Forgot {count:N0} deleted row for good", "Forgot {count:N0} deleted rows for good", ["count"], null),
		new TextEntry("a removed person") { Note = "Stands in a history entry for the name of a person removed for good." },
		new TextEntry("a removed record") { Note = "Stands in a history entry for the name of a record removed for good." },
		new TextEntry("Added the historical event {title}", "title") { Note = "One of the user's own historical events; title is its title." },
		new TextEntry("Changed the historical event {title}", "title"),
		new TextEntry("Deleted the historical event {title}", "title"));
}
