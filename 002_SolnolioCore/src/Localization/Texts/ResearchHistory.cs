using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Entry texts for the history of research tasks: Added research task {title} ...
/// </summary>
public static class ResearchHistory
{

	/// <param name="title">title is the research task's title.</param>
	/// <returns>"Added research task {title}" (Added)</returns>
	public static Phrase Added(object title) => _area.Phrase(0, title);


	/// <returns>"Changed research task {title}" (Changed)</returns>
	public static Phrase Changed(object title) => _area.Phrase(1, title);


	/// <returns>"Deleted research task {title}" (Deleted)</returns>
	public static Phrase Deleted(object title) => _area.Phrase(2, title);


	/// <param name="title">A suggestion dismissed is kept as a cancelled task; title is its title.</param>
	/// <returns>"Dismissed research suggestion {title}" (Dismissed)</returns>
	public static Phrase Dismissed(object title) => _area.Phrase(3, title);


	/// <returns>"Marked research task {title} done" (MarkedDone)</returns>
	public static Phrase MarkedDone(object title) => _area.Phrase(4, title);


	/// <returns>"Cancelled research task {title}" (Cancelled)</returns>
	public static Phrase Cancelled(object title) => _area.Phrase(5, title);


	/// <returns>"Reopened research task {title}" (Reopened)</returns>
	public static Phrase Reopened(object title) => _area.Phrase(6, title);


	/// <returns>"Marked research task {title} in progress" (MarkedInProgress)</returns>
	public static Phrase MarkedInProgress(object title) => _area.Phrase(7, title);


	/// <returns>"Marked research task {title} waiting" (MarkedWaiting)</returns>
	public static Phrase MarkedWaiting(object title) => _area.Phrase(8, title);


	/// <param name="kind">kind is a kind of note in lower case (research note, analysis).</param>
	/// <returns>"Added {kind} to research task {title}" (AddedNote)</returns>
	public static Phrase AddedNote(object kind, object title) => _area.Phrase(9, kind, title);


	/// <param name="kind">kind is a kind of note in lower case.</param>
	/// <returns>"Changed {kind} of research task {title}" (ChangedNote)</returns>
	public static Phrase ChangedNote(object kind, object title) => _area.Phrase(10, kind, title);


	/// <param name="kind">kind is a kind of note in lower case.</param>
	/// <returns>"Copied {kind} to research task {title}" (CopiedNote)</returns>
	public static Phrase CopiedNote(object kind, object title) => _area.Phrase(11, kind, title);


	/// <param name="kind">kind is a kind of note in lower case.</param>
	/// <returns>"Removed {kind} from research task {title}" (RemovedNote)</returns>
	public static Phrase RemovedNote(object kind, object title) => _area.Phrase(12, kind, title);


	/// <param name="kind">kind is a kind of note in lower case.</param>
	/// <returns>"Deleted {kind} of research task {title}" (DeletedNote)</returns>
	public static Phrase DeletedNote(object kind, object title) => _area.Phrase(13, kind, title);


	/// <summary>
	/// The key list and the entry list are parallel arrays: position N in each is the text that the
	/// member above reads with index N, so "Added" is 0 and "DeletedNote" is 13. Reordering,
	/// inserting or removing an item in only one list shifts every later member onto another text.
	/// New texts go at the same position in both lists, and the indexes after them move up by one.
	/// </summary>
	internal static readonly TextArea _area = new TextArea(
		"ResearchHistory",
		new[]
		{
			"Added", "Changed", "Deleted", "Dismissed", "MarkedDone", "Cancelled", "Reopened",
			"MarkedInProgress", "MarkedWaiting", "AddedNote", "ChangedNote", "CopiedNote",
			"RemovedNote", "DeletedNote"
		},
		new[]
		{
			new TextEntry("Added research task {title}", new[] { "title" })
			{
				// Each entry's parameter names must match the braces in its text and the order of
				// the arguments its member passes. Added(title) passes one value for {title}, so
				// the list holds "title" alone.
				Note = "title is the research task's title."
			},
			new TextEntry("Changed research task {title}", new[] { "title" }),
			new TextEntry("Deleted research task {title}", new[] { "title" }),
			new TextEntry("Dismissed research suggestion {title}", new[] { "title" })
			{
				// A dismissed suggestion is kept as a cancelled task, so the translation should
				// read as a dismissal, not a deletion.
				Note = "A suggestion dismissed is kept as a cancelled task; title is its title."
			},
			new TextEntry("Marked research task {title} done", new[] { "title" }),
			new TextEntry("Cancelled research task {title}", new[] { "title" }),
			new TextEntry("Reopened research task {title}", new[] { "title" }),
			new TextEntry("Marked research task {title} in progress", new[] { "title" }),
			new TextEntry("Marked research task {title} waiting", new[] { "title" }),
			new TextEntry("Added {kind} to research task {title}", new[] { "kind", "title" })
			{
				// The entries that take {kind} pass kind first and title second, both here and in
				// the matching member. Swapping the names in one place only would put the title
				// where the kind belongs.
				Note = "kind is a kind of note in lower case (research note, analysis)."
			},
			new TextEntry("Changed {kind} of research task {title}", new[] { "kind", "title" })
			{
				// kind arrives in lower case because it sits mid-sentence; translators of
				// languages that change case or inflect nouns need this note.
				Note = "kind is a kind of note in lower case."
			},
			new TextEntry("Copied {kind} to research task {title}", new[] { "kind", "title" })
			{
				// This note is repeated on each {kind} entry so that every entry tells translators
				// the same thing.
				Note = "kind is a kind of note in lower case."
			},
			new TextEntry("Removed {kind} from research task {title}", new[] { "kind", "title" })
			{
				// The preposition differs per entry ("to", "of", "from"), so these entries are not
				// merged into one text.
				Note = "kind is a kind of note in lower case."
			},
			new TextEntry("Deleted {kind} of research task {title}", new[] { "kind", "title" })
			{
				// The last entry is index 13, the highest index any member of this class reads.
				Note = "kind is a kind of note in lower case."
			},
		});
}
