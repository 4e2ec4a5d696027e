namespace Solnolio.Core.Localization.Texts;

/// <summary>What the history panel shows after a change to a database.</summary>
public static class DatabaseHistory
{
	/// <summary>
	/// Unlike the other text classes, these are returned as Phrase through _area.Phrase rather than
	/// as strings. The names, entries and indexes 0 to 4 must still line up by position. Renamed is
	/// the only one with a placeholder: {name}, the database's new name.
	/// </summary>
	internal static readonly TextArea _area = new("DatabaseHistory",
		[nameof(Renamed),
	nameof(CreatedSample),
	nameof(CreatedLargeSample),
	nameof(ChangedTreeDetails),
	nameof(ChangedSubmitter)]
,
		[new TextEntry("Renamed the database to {name}", "name") { Note = "name is the database's new name." },
	new TextEntry("Created the sample family"),
	new TextEntry("Created the large sample family"),
	new TextEntry("Changed the tree's details") { Note = "The tree's submitter, language and copyright (Settings > Databases)." },
	new TextEntry("Changed the tree's submitter") { Note = "The person who compiled the tree (GEDCOM SUBM)." }]
	);

	/// <summary>The database was renamed.</summary>
	/// <remarks>
	/// {name} is the database's new name.
	/// </remarks>
	public static Phrase Renamed(object name) { return _area.Phrase(0, name); }

	/// <summary>The sample family was created.</summary>
	public static Phrase CreatedSample => _area.Phrase(1);

	/// <summary>The large sample family was created.</summary>
	public static Phrase CreatedLargeSample => _area.Phrase(2);

	/// <summary>The database's details were changed.</summary>
	/// <remarks>
	/// The tree's submitter, language and copyright (Settings > Databases).
	/// </remarks>
	public static Phrase ChangedTreeDetails => _area.Phrase(3);

	/// <summary>The submitter of the tree was changed.</summary>
	/// <remarks>
	/// The person who compiled the tree (GEDCOM SUBM).
	/// </remarks>
	public static Phrase ChangedSubmitter => _area.Phrase(4);
}
