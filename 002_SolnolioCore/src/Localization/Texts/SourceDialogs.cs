/*
 * Supplies the labels, placeholders and help texts of the sources editor, each as a static
 * property that asks the shared _area for one entry by a fixed index. That index is the entry's
 * position in two parallel arrays given to _area: the keys and the default English entries. Both
 * arrays run in the same order as the properties, from 0 to 37. Plain texts go through Text, and
 * the two texts with a braced slot go through Format with the value that fills it. Nothing is
 * cached in the properties, so each read calls _area again.
 */
#nullable enable

namespace Solnolio.Core.Localization.Texts;

/// <summary>Fields, options and help in the sources editor.</summary>
public static class SourceDialogs
{
    /// <summary>A source's classification when none is chosen.</summary>
    public static string NotSet => _area.Text(0);
    /// <summary>
    /// These are help texts for the three classifications whose labels SourceNames holds as
    /// Original, Derivative and Authored, kept in that order at indices 1 to 3.
    /// </summary>
    public static string OriginalHelp => _area.Text(1);
    public static string DerivativeHelp => _area.Text(2);
    public static string AuthoredHelp => _area.Text(3);
    /// <summary>
    /// Index 4 is the help for the classification field as a whole: its text says the choice
    /// measures how far the source stands from the events it records.
    /// </summary>
    public static string ClassificationHelp => _area.Text(4);
    /// <summary>Repositories beyond the one in the editor (from a GEDCOM file).</summary>
    public static string OtherHoldings(long count) => _area.Format(5, count);
    /// <summary>
    /// Entry 6 carries its own note, the years a source's records cover, although the property has
    /// no summary.
    /// </summary>
    public static string Period => _area.Text(6);
    /// <summary>Examples of a period, in the date field's own words: keep them as dates the field reads in this language.</summary>
    public static string PeriodPlaceholder => _area.Text(7);
    /// <summary>A drop-down of event types a source records, when none is ticked.</summary>
    public static string ChooseWhatItRecords => _area.Text(8);
    /// <remarks>Aurland is a place; any local example will do.</remarks>
    public static string CollectionNamePlaceholder => _area.Text(9);
    /// <remarks>Aurland is a place; any local example will do.</remarks>
    public static string TitlePlaceholder => _area.Text(10);
    /// <summary>
    /// Indices 11 to 14 are hint texts for the short title, author, type and publication fields,
    /// and their entries carry no note.
    /// </summary>
    public static string ShortTitlePlaceholder => _area.Text(11);
    public static string AuthorPlaceholder => _area.Text(12);
    public static string TypePlaceholder => _area.Text(13);
    public static string PublicationPlaceholder => _area.Text(14);
    /// <summary>A repository's reference for a source (GEDCOM CALN).</summary>
    public static string CallNumber => _area.Text(15);
    /// <summary>
    /// The hint for the call number field, at index 16, says it is the repository's own reference.
    /// </summary>
    public static string CallNumberPlaceholder => _area.Text(16);
    /// <summary>A source's coverage: the events it records, when and where.</summary>
    public static string WhatItRecords => _area.Text(17);
    /// <summary>
    /// Indices 18 to 20 label the events and the place of one coverage row. The note on index 22
    /// gives a row as events, period and place, so the row's period uses indices 6 and 7.
    /// </summary>
    public static string EventsRecorded => _area.Text(18);
    public static string PlaceCovered => _area.Text(19);
    public static string PlaceCoveredPlaceholder => _area.Text(20);
    /// <summary>Removes a row of a source's coverage.</summary>
    public static string RemoveRecords => _area.Text(21);
    /// <summary>Adds a row of a source's coverage (events, period, place).</summary>
    public static string AddRecordsCovered => _area.Text(22);
    /// <summary>Who was responsible for the records (GEDCOM AGNC).</summary>
    public static string ResponsibleAgency => _area.Text(23);
    /// <summary>
    /// The hint for the agency field names the parish or the court as keepers of the records.
    /// </summary>
    public static string AgencyPlaceholder => _area.Text(24);
    /// <summary>A web link's address (URL).</summary>
    public static string WebAddress => _area.Text(25);
    /// <summary>A web link's label.</summary>
    public static string Label => _area.Text(26);
    /// <summary>
    /// These are the hint and the button text for a web link, and the label is marked optional,
    /// unlike the address at index 25.
    /// </summary>
    public static string LabelPlaceholder => _area.Text(27);
    public static string AddLink => _area.Text(28);
    /// <summary>
    /// Index 29 is the visible wording for taking a source out of a collection, while RemoveFrom
    /// below gives the screen-reader form that names the collection.
    /// </summary>
    public static string TakeOutOfCollection => _area.Text(29);
    /// <summary>For screen readers; collection is a collection's name.</summary>
    public static string RemoveFrom(object collection) => _area.Format(30, collection);
    /// <summary>
    /// Indices 31 and 32 differ only in that 31 ends with an ellipsis, so swapping them in the
    /// entry array would swap the texts silently. Index 33 says that no collections exist yet.
    /// </summary>
    public static string AddToCollectionPlaceholder => _area.Text(31);
    public static string AddToCollection => _area.Text(32);
    public static string NoCollectionsHelp => _area.Text(33);
    /// <remarks>Arkivverket is the Norwegian National Archives; any local example will do.</remarks>
    public static string RepositoryNamePlaceholder => _area.Text(34);
    /// <summary>
    /// Indices 35 to 37 are hints for the repository's type, address and description fields,
    /// following the name hint at 34.
    /// </summary>
    public static string RepositoryTypePlaceholder => _area.Text(35);
    public static string AddressPlaceholder => _area.Text(36);
    public static string DescriptionPlaceholder => _area.Text(37);

    /// <summary>
    /// Built once, as a static readonly field. The first argument names the area, the second lists
    /// one key per property and the third gives one default entry per key. Both arrays must stay 38
    /// long and in step with the indices above, because an entry inserted mid-list moves every
    /// later property onto the wrong text. Parameter names such as count and collection match the
    /// braces in their entry text.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "SourceDialogs",
        new string[]
        {
            "NotSet", "OriginalHelp", "DerivativeHelp", "AuthoredHelp", "ClassificationHelp",
            "OtherHoldings", "Period", "PeriodPlaceholder", "ChooseWhatItRecords",
            "CollectionNamePlaceholder", "TitlePlaceholder", "ShortTitlePlaceholder",
            "AuthorPlaceholder", "TypePlaceholder", "PublicationPlaceholder", "CallNumber",
            "CallNumberPlaceholder", "WhatItRecords", "EventsRecorded", "PlaceCovered",
            "PlaceCoveredPlaceholder", "RemoveRecords", "AddRecordsCovered", "ResponsibleAgency",
            "AgencyPlaceholder", "WebAddress", "Label", "LabelPlaceholder", "AddLink",
            "TakeOutOfCollection", "RemoveFrom", "AddToCollectionPlaceholder", "AddToCollection",
            "NoCollectionsHelp", "RepositoryNamePlaceholder", "RepositoryTypePlaceholder",
            "AddressPlaceholder", "DescriptionPlaceholder",
        },
        new TextEntry[]
        {
            new TextEntry("Not set") { Note = "A source's classification when none is chosen." },
            new TextEntry("The record made at the time, in its first form, such as the parish register itself."),
            new TextEntry("Copied, transcribed, abstracted or indexed from another source."),
            new TextEntry("A work written from several sources, such as a farm history or a genealogy."),
            new TextEntry("How far the source is from the events it records."),
            TextEntry.Plural(
                "One more repository holds this source. It is kept as it is.",
                "{count} more repositories hold this source. They are kept as they are.",
                new string[] { "count" },
                "Repositories beyond the one in the editor (from a GEDCOM file)."),
            new TextEntry("Period") { Note = "The years a source's records cover." },
            new TextEntry("from 1840 to 1860, 1865 …") { Note = "Examples of a period, in the date field's own words: keep them as dates the field reads in this language." },
            new TextEntry("Choose what it records") { Note = "A drop-down of event types a source records, when none is ticked." },
            new TextEntry("Such as Church books for Aurland") { Note = "Aurland is a place; any local example will do." },
            new TextEntry("Such as Parish register for Aurland, 1840–1860") { Note = "Aurland is a place; any local example will do." },
            new TextEntry("For lists and citations"),
            new TextEntry("Person or office that made it"),
            new TextEntry("Such as Parish register, Census"),
            new TextEntry("Publisher, place and year, or where it was published online"),
            new TextEntry("Call number") { Note = "A repository's reference for a source (GEDCOM CALN)." },
            new TextEntry("The repository's reference"),
            new TextEntry("What it records") { Note = "A source's coverage: the events it records, when and where." },
            new TextEntry("Events recorded"),
            new TextEntry("Place covered"),
            new TextEntry("Parish, county or country"),
            new TextEntry("Remove these records") { Note = "Removes a row of a source's coverage." },
            new TextEntry("Add records covered") { Note = "Adds a row of a source's coverage (events, period, place)." },
            new TextEntry("Responsible agency") { Note = "Who was responsible for the records (GEDCOM AGNC)." },
            new TextEntry("Who kept the records, such as the parish or the court"),
            new TextEntry("Address") { Note = "A web link's address (URL)." },
            new TextEntry("Label") { Note = "A web link's label." },
            new TextEntry("Label (optional)"),
            new TextEntry("Add link"),
            new TextEntry("Take the source out of this collection"),
            new TextEntry("Remove from {collection}", new string[] { "collection" }) { Note = "For screen readers; collection is a collection's name." },
            new TextEntry("Add to a collection…"),
            new TextEntry("Add to a collection"),
            new TextEntry("No collections yet."),
            new TextEntry("Such as Arkivverket") { Note = "Arkivverket is the Norwegian National Archives; any local example will do." },
            new TextEntry("Archive, library, website"),
            new TextEntry("Postal or visiting address"),
            new TextEntry("What is kept there, opening hours, how to order copies"),
        });
}
