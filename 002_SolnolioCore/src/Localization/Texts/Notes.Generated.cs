/*
 * Supplies the note editor's texts as static members over one TextArea named Notes: type names,
 * field labels, per-type help lines, and messages for missing, locked or empty records. Each
 * property passes its fixed index to _area.Text. Shared instead passes a count to _area.Format,
 * for the one entry built with TextEntry.Plural. Every member's index must equal the position of
 * its key in the first list and of its entry in the second, so all three shift together on any
 * insert or removal.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

#nullable enable
#pragma warning disable
namespace Solnolio.Core.Localization.Texts;

public static class Notes
{
	/// <summary>
	/// TypeGeneral is index 0, and its text is "Note", not "General". The key keeps the property's
	/// name, while the entry holds the shown wording.
	/// </summary>
	public static string TypeGeneral
	{
		get => _area.Text(0);
	}

	public static string TypeBiography
	{
		get => _area.Text(1);
	}

	public static string TypeResearch
	{
		get => _area.Text(2);
	}

	public static string TypeAnalysis
	{
		get => _area.Text(3);
	}

	public static string TypeTranscript
	{
		get => _area.Text(4);
	}

	public static string TypeStory
	{
		get => _area.Text(5);
	}

	public static string NoteType
	{
		get => _area.Text(6);
	}

	public static string TextLabel
	{
		get => _area.Text(7);
	}

	public static string NoteText
	{
		get => _area.Text(8);
	}

	/// <summary>
	/// Index 9 is the heading over a note's research tasks. Indices 10 and 11 are the two messages
	/// about which note types can be linked to those tasks.
	/// </summary>
	public static string ResearchTasks
	{
		get => _area.Text(9);
	}

	public static string LosesTasks
	{
		get => _area.Text(10);
	}

	public static string TasksOnlyForResearch
	{
		get => _area.Text(11);
	}

	public static string BiographyHelp
	{
		get => _area.Text(12);
	}

	public static string ResearchHelp
	{
		get => _area.Text(13);
	}

	public static string AnalysisHelp
	{
		get => _area.Text(14);
	}

	public static string TranscriptHelp
	{
		get => _area.Text(15);
	}

	public static string StoryHelp
	{
		get => _area.Text(16);
	}

	/// <summary>
	/// GeneralHelpPerson through GeneralHelpRecord differ only in the kind of record named at the
	/// end of the sentence.
	/// </summary>
	public static string GeneralHelpPerson
	{
		get => _area.Text(17);
	}

	public static string GeneralHelpFamily
	{
		get => _area.Text(18);
	}

	public static string GeneralHelpSource
	{
		get => _area.Text(19);
	}

	public static string GeneralHelpTask
	{
		get => _area.Text(20);
	}

	public static string GeneralHelpRecord
	{
		get => _area.Text(21);
	}

	/// <summary>
	/// Passes count to entry 22, the only entry here built with TextEntry.Plural. Its two texts
	/// differ only in "record" versus "records", and both use the {count} placeholder listed in
	/// ["count"].
	/// </summary>
	public static string Shared(long count) => _area.Format(22, count);

	public static string BiographyExists
	{
		get => _area.Text(23);
	}

	/// <summary>
	/// TaskGone, NoteGone and RecordGone (24 to 26) are the same message for a research task, a
	/// note and a record missing from the database.
	/// </summary>
	public static string TaskGone
	{
		get => _area.Text(24);
	}

	public static string NoteGone
	{
		get => _area.Text(25);
	}

	public static string RecordGone
	{
		get => _area.Text(26);
	}

	public static string RecordLocked
	{
		get => _area.Text(27);
	}

	/// <summary>
	/// NeedsText is the last index, 28. It tells the user to delete a note rather than leave it
	/// empty.
	/// </summary>
	public static string NeedsText
	{
		get => _area.Text(28);
	}

	/// <summary>
	/// There are twenty-nine keys and twenty-nine entries. Entries 0 to 9 carry a Note saying where
	/// the text appears or what it means, and the rest do not.
	/// </summary>
	internal static readonly TextArea _area = new("Notes", [
		"TypeGeneral",
		"TypeBiography",
		"TypeResearch",
		"TypeAnalysis",
		"TypeTranscript",
		"TypeStory",
		"NoteType",
		"TextLabel",
		"NoteText",
		"ResearchTasks",
		"LosesTasks",
		"TasksOnlyForResearch",
		"BiographyHelp",
		"ResearchHelp",
		"AnalysisHelp",
		"TranscriptHelp",
		"StoryHelp",
		"GeneralHelpPerson",
		"GeneralHelpFamily",
		"GeneralHelpSource",
		"GeneralHelpTask",
		"GeneralHelpRecord",
		"Shared",
		"BiographyExists",
		"TaskGone",
		"NoteGone",
		"RecordGone",
		"RecordLocked",
		"NeedsText"
	], [
		new TextEntry("Note") { Note = "Note type: an ordinary note." },
		new TextEntry("Biography") { Note = "Note type: the story of a person's life." },
		new TextEntry("Research note") { Note = "Note type: what was searched, where, and what was found." },
		new TextEntry("Analysis") { Note = "Note type: reasoning about the evidence." },
		new TextEntry("Transcript") { Note = "Note type: a source's words written out." },
		new TextEntry("Family story") { Note = "Note type: family tradition, told but not proven." },
		new TextEntry("Note type") { Note = "Screen reader name of the note editor's choice of type." },
		new TextEntry("Text") { Note = "Label of the note editor's text box." },
		new TextEntry("Note text") { Note = "Screen reader name of the note editor's text box." },
		new TextEntry("Research tasks") { Note = "Heading of the tasks a note can be linked to." },
		new TextEntry("Saving takes the note off its tasks: only research notes and analyses can be linked."),
		new TextEntry("Only research notes and analyses can be linked to research tasks."),
		new TextEntry("The story of the person's life."),
		new TextEntry("What was searched, where, and what was found (or not)."),
		new TextEntry("Reasoning about the evidence: conflicts weighed and conclusions argued."),
		new TextEntry("A source's words written out."),
		new TextEntry("Family tradition: told, but not proven."),
		new TextEntry("Anything worth keeping about the person."),
		new TextEntry("Anything worth keeping about the family."),
		new TextEntry("Anything worth keeping about the source."),
		new TextEntry("Anything worth keeping about the research task."),
		new TextEntry("Anything worth keeping about the record."),
		TextEntry.Plural("This note is on {count} other record too. A change shows there as well; deleting it here keeps it there.", "This note is on {count} other records too. A change shows there as well; deleting it here keeps it there.", ["count"]),
		new TextEntry("There is a biography already. Change that one, or choose another type for this note."),
		new TextEntry("This research task is not in the database. It may have been deleted."),
		new TextEntry("This note is not in the database. It may have been deleted."),
		new TextEntry("This record is not in the database. It may have been deleted."),
		new TextEntry("This record is locked. Unlock it to change its notes."),
		new TextEntry("A note needs some text. Delete the note instead of emptying it.")
	]);
}
