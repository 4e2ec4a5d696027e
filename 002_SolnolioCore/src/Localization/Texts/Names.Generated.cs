/*
 * Holds the texts of the name editor and of the surname suggestions, as static members that read
 * from one TextArea named Names. Plain labels are properties that pass a fixed index to
 * _area.Text. ShownAs is the one text with a placeholder, and it goes through _area.Format with
 * its argument. Each index is the position of the matching key and TextEntry in the two lists at
 * the bottom, so the getters, keys and entries must move together when a text is added, removed or
 * reordered.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

#nullable enable
#pragma warning disable
namespace Solnolio.Core.Localization.Texts;

public static class Names
{
	public static string NameType
	{
		get => _area.Text(0);
	}

	public static string WhatKindOptional
	{
		get => _area.Text(1);
	}

	public static string WhatKindOfName
	{
		get => _area.Text(2);
	}

	public static string Prefix
	{
		get => _area.Text(3);
	}

	/// <summary>
	/// Index 4 is the example text "Dr., Sir" shown in the empty prefix field, not the label. Index
	/// 6 plays the same role for the suffix label at index 5.
	/// </summary>
	public static string PrefixPlaceholder
	{
		get => _area.Text(4);
	}

	public static string Suffix
	{
		get => _area.Text(5);
	}

	public static string SuffixPlaceholder
	{
		get => _area.Text(6);
	}

	/// <summary>
	/// Names.Nickname reads index 7 of the Names area. It is a separate entry from
	/// NameTypes.Nickname, with its own key in its own area.
	/// </summary>
	public static string Nickname
	{
		get => _area.Text(7);
	}

	public static string SurnamePrefix
	{
		get => _area.Text(8);
	}

	/// <summary>
	/// Passes name as the single argument for the {name} placeholder of entry 9, whose TextEntry
	/// lists "name" as its parameter. Because name is typed object?, any value, including null, is
	/// handed on to Format as given.
	/// </summary>
	public static string ShownAs(object? name) => _area.Format(9, name);

	/// <summary>
	/// The key TextInSource maps to the wording "Name as written in the source", and UsedInPeriod
	/// to "Used in the period". Keys name the property, and entries hold the shown text.
	/// </summary>
	public static string TextInSource
	{
		get => _area.Text(10);
	}

	public static string UsedInPeriod
	{
		get => _area.Text(11);
	}

	public static string PeriodLabel
	{
		get => _area.Text(12);
	}

	/// <summary>
	/// Index 13 is the example period "from 1850 to 1870" for the empty date field. Its note asks
	/// that each language's version be a period the app reads as a date.
	/// </summary>
	public static string PeriodPlaceholder
	{
		get => _area.Text(13);
	}

	public static string Preferred
	{
		get => _area.Text(14);
	}

	/// <summary>
	/// PreferredHelpWas (15) and PreferredHelp (16) are separate entries with different wording,
	/// and each getter reads only its own index.
	/// </summary>
	public static string PreferredHelpWas
	{
		get => _area.Text(15);
	}

	public static string PreferredHelp
	{
		get => _area.Text(16);
	}

	/// <summary>
	/// CannotDeleteLast (17) and KeepsOneName (18) state the same rule in two wordings: a person
	/// keeps at least one name.
	/// </summary>
	public static string CannotDeleteLast
	{
		get => _area.Text(17);
	}

	public static string KeepsOneName
	{
		get => _area.Text(18);
	}

	public static string NeedsPart
	{
		get => _area.Text(19);
	}

	/// <summary>
	/// PersonLocked and NameGone (20 and 21) are the messages for a locked person and for a name
	/// missing from the database.
	/// </summary>
	public static string PersonLocked
	{
		get => _area.Text(20);
	}

	public static string NameGone
	{
		get => _area.Text(21);
	}

	/// <summary>
	/// SurnameSuggested and SurnameUncertain (22 and 23) are the two texts shown under the surname
	/// in Add person. The first is for a surname the app filled in, and the second for suggestions
	/// none of which is certain.
	/// </summary>
	public static string SurnameSuggested
	{
		get => _area.Text(22);
	}

	public static string SurnameUncertain
	{
		get => _area.Text(23);
	}

	public static string SurnameSuggestions
	{
		get => _area.Text(24);
	}

	/// <summary>
	/// Indices 25 to 30 label the kinds of surname suggestion, from patronymic to sibling. They are
	/// listed in the same order as their keys and entries.
	/// </summary>
	public static string FromPatronymic
	{
		get => _area.Text(25);
	}

	public static string FromMatronymic
	{
		get => _area.Text(26);
	}

	public static string FromFather
	{
		get => _area.Text(27);
	}

	public static string FromMother
	{
		get => _area.Text(28);
	}

	public static string FromParents
	{
		get => _area.Text(29);
	}

	public static string FromSibling
	{
		get => _area.Text(30);
	}

	/// <summary>
	/// There are thirty-one keys and thirty-one entries, indices 0 to 30. Entries without a Note
	/// are built from the text alone.
	/// </summary>
	internal static readonly TextArea _area = new("Names", [
		"NameType",
		"WhatKindOptional",
		"WhatKindOfName",
		"Prefix",
		"PrefixPlaceholder",
		"Suffix",
		"SuffixPlaceholder",
		"Nickname",
		"SurnamePrefix",
		"ShownAs",
		"TextInSource",
		"UsedInPeriod",
		"PeriodLabel",
		"PeriodPlaceholder",
		"Preferred",
		"PreferredHelpWas",
		"PreferredHelp",
		"CannotDeleteLast",
		"KeepsOneName",
		"NeedsPart",
		"PersonLocked",
		"NameGone",
		"SurnameSuggested",
		"SurnameUncertain",
		"SurnameSuggestions",
		"FromPatronymic",
		"FromMatronymic",
		"FromFather",
		"FromMother",
		"FromParents",
		"FromSibling"
	], [
		new TextEntry("Name type") { Note = "Screen reader name of the name editor's choice of type." },
		new TextEntry("What kind (optional)") { Note = "Label of the field saying what kind of name an Other name is." },
		new TextEntry("What kind of name") { Note = "Screen reader name of the field saying what kind of name an Other name is." },
		new TextEntry("Prefix") { Note = "A part of a name before the given names, such as Dr. or Sir." },
		new TextEntry("Dr., Sir") { Note = "Examples of name prefixes, shown in the empty field." },
		new TextEntry("Suffix") { Note = "A part of a name after the surname, such as Jr. or III." },
		new TextEntry("Jr., III") { Note = "Examples of name suffixes, shown in the empty field." },
		new TextEntry("Nickname") { Note = "The name part a person was called by." },
		new TextEntry("Surname prefix") { Note = "A part of the surname such as van, de or von." },
		new TextEntry("Shown as {name}", ["name"]) { Note = "Under the name editor's fields: the name as it will be shown." },
		new TextEntry("Name as written in the source"),
		new TextEntry("Used in the period"),
		new TextEntry("Period the name was used") { Note = "Screen reader name of the date field for the period a name was used." },
		new TextEntry("from 1850 to 1870") { Note = "An example period, shown in the empty date field; it should be one the app reads as a date in this language." },
		new TextEntry("Preferred name"),
		new TextEntry("The name shown for the person."),
		new TextEntry("Shown for the person everywhere."),
		new TextEntry("A person always keeps at least one name; the last one cannot be deleted"),
		new TextEntry("A person always keeps at least one name. Change this name instead of deleting it."),
		new TextEntry("A name needs at least one part."),
		new TextEntry("This person is locked. Unlock them to change their names."),
		new TextEntry("This name is not in the database. It may have been deleted."),
		new TextEntry("Suggested from the parents and the naming custom of the time.") { Note = "Under the surname in Add person, when the app filled it in." },
		new TextEntry("Not filled in, as the naming custom is uncertain: pick a suggestion or type it.") { Note = "Under the surname in Add person, when there are suggestions but none is certain." },
		new TextEntry("Suggested surnames") { Note = "The button in the surname field that lists the suggested surnames; also its screen reader name." },
		new TextEntry("Patronymic") { Note = "A suggested surname made from the father's given name (Hansen from Hans)." },
		new TextEntry("Matronymic") { Note = "A suggested surname made from the mother's given name (Iceland)." },
		new TextEntry("Father's surname") { Note = "A suggested surname: the father's, in the child's form." },
		new TextEntry("Mother's surname") { Note = "A suggested surname: the mother's." },
		new TextEntry("Both parents' surnames") { Note = "A suggested surname made of both parents' surnames (Spain, Portugal)." },
		new TextEntry("As a sibling") { Note = "A suggested surname: as a brother or sister has it." }
	]);
}
