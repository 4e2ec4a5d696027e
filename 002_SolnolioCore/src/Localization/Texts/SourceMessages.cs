/*
 * Holds the error and check texts of the source operations, each as a static property or method
 * that asks the shared _area for one entry by a fixed index from 0 to 33. The index is the entry's
 * position in the parallel key and entry arrays at the end of the class, and both arrays follow
 * the members' order. Members with a value parameter go through Format, which fills the single
 * {name} or {value} slot of their entry. All other members go through Text.
 */
#nullable enable

namespace Solnolio.Core.Localization.Texts;

/// <summary>Errors and checks of the source operations.</summary>
public static class SourceMessages
{
    /// <summary>
    /// Indices 0 to 7 share one wording: the item is not in the database and may have been deleted.
    /// Index 6 speaks of the informant as they rather than it.
    /// </summary>
    public static string SourceGone => _area.Text(0);
    public static string CitationGone => _area.Text(1);
    public static string RepositoryGone => _area.Text(2);
    public static string CollectionGone => _area.Text(3);
    public static string CoverageGone => _area.Text(4);
    public static string FactGone => _area.Text(5);
    public static string InformantGone => _area.Text(6);
    /// <remarks>A web link.</remarks>
    public static string LinkGone => _area.Text(7);
    /// <summary>
    /// Indices 8 and 9 say the same of a collection or a source picked for export.
    /// </summary>
    public static string ExportCollectionGone => _area.Text(8);
    public static string ExportSourceGone => _area.Text(9);
    /// <summary>
    /// Indices 10 and 11 tell the user to remove the personas linked to a source's citations, or to
    /// a citation, before going on.
    /// </summary>
    public static string PersonasOnSource => _area.Text(10);
    public static string PersonasOnCitation => _area.Text(11);
    /// <summary>
    /// Index 12 states the general rule that a source needs a title, while 13 speaks of a source in
    /// the file that has none. Indices 14 and 15 ask for the name of a repository and of a
    /// collection.
    /// </summary>
    public static string SourceNeedsTitle => _area.Text(12);
    public static string SourceWithoutTitle => _area.Text(13);
    public static string RepositoryNeedsName => _area.Text(14);
    public static string CollectionNeedsName => _area.Text(15);
    /// <remarks>name is a collection's name.</remarks>
    public static string CollectionExists(object name) => _area.Format(16, name);
    /// <remarks>value is a stored code (original, derivative, authored).</remarks>
    public static string NoClassification(object value) => _area.Format(17, value);
    /// <remarks>value is a number; the qualities of evidence are 0 to 3.</remarks>
    public static string NoQuality(object value) => _area.Format(18, value);
    /// <remarks>value is a stored code.</remarks>
    public static string NoInformationType(object value) => _area.Format(19, value);
    /// <remarks>value is a stored code.</remarks>
    public static string NoEvidenceType(object value) => _area.Format(20, value);
    /// <remarks>value is a stored code of a kind of web link.</remarks>
    public static string NoLinkType(object value) => _area.Format(21, value);
    /// <summary>
    /// Indices 22 and 23 concern merging citations. Only citations of one source may be merged.
    /// Citations that give different evidence analyses for the same fact must be made alike first,
    /// since merging them would lose one analysis.
    /// </summary>
    public static string SameSourceOnly => _area.Text(22);
    public static string DifferentAnalyses => _area.Text(23);
    /// <summary>
    /// Indices 24 and 25 ask the user to pick a citation, or enter a new one, and the source it
    /// comes from.
    /// </summary>
    public static string ChooseCitation => _area.Text(24);
    public static string ChooseSource => _area.Text(25);
    /// <summary>
    /// Index 26 reports a citation that already supports the fact, and 27 one that is no longer on
    /// it.
    /// </summary>
    public static string AlreadySupports => _area.Text(26);
    public static string NoLongerOnFact => _area.Text(27);
    /// <remarks>value is what the user typed. Keep the example date as it is: it is the format the field takes.</remarks>
    public static string NotADay(object value) => _area.Format(28, value);
    /// <summary>
    /// Index 29 tells the user to remove a link rather than empty its address.
    /// </summary>
    public static string LinkNeedsAddress => _area.Text(29);
    /// <summary>
    /// Indices 30 and 31 cover an import file that is not a sources export, or one too new to
    /// import.
    /// </summary>
    public static string NotSourcesFile => _area.Text(30);
    public static string LaterVersion => _area.Text(31);
    /// <summary>
    /// Indices 32 and 33 reject merging a source or a repository with itself.
    /// </summary>
    public static string MergeSameSource => _area.Text(32);
    public static string MergeSameRepository => _area.Text(33);

    /// <summary>
    /// Built once, as a static readonly field, and its 34 keys and 34 entries must stay in step
    /// with the indices above. Entries 16 to 21 and 28 take one parameter each, named in their
    /// string arrays. The note on entry 18 says evidence qualities run from 0 to 3, the range that
    /// SourceNames labels from Unreliable up to Direct and primary.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "SourceMessages",
        new string[]
        {
            "SourceGone", "CitationGone", "RepositoryGone", "CollectionGone", "CoverageGone",
            "FactGone", "InformantGone", "LinkGone", "ExportCollectionGone", "ExportSourceGone",
            "PersonasOnSource", "PersonasOnCitation", "SourceNeedsTitle", "SourceWithoutTitle",
            "RepositoryNeedsName", "CollectionNeedsName", "CollectionExists", "NoClassification",
            "NoQuality", "NoInformationType", "NoEvidenceType", "NoLinkType", "SameSourceOnly",
            "DifferentAnalyses", "ChooseCitation", "ChooseSource", "AlreadySupports",
            "NoLongerOnFact", "NotADay", "LinkNeedsAddress", "NotSourcesFile", "LaterVersion",
            "MergeSameSource", "MergeSameRepository",
        },
        new TextEntry[]
        {
            new TextEntry("This source is not in the database. It may have been deleted."),
            new TextEntry("This citation is not in the database. It may have been deleted."),
            new TextEntry("This repository is not in the database. It may have been deleted."),
            new TextEntry("This collection is not in the database. It may have been deleted."),
            new TextEntry("This part of the source's coverage is not in the database. It may have been deleted."),
            new TextEntry("This fact is not in the database. It may have been deleted."),
            new TextEntry("The informant is not in the database. They may have been deleted."),
            new TextEntry("This link is not in the database. It may have been deleted.") { Note = "A web link." },
            new TextEntry("A collection to export is not in the database. It may have been deleted."),
            new TextEntry("A source to export is not in the database. It may have been deleted."),
            new TextEntry("Persons as recorded in this source (personas) are linked to its citations. Remove them first."),
            new TextEntry("Persons as recorded in this citation (personas) are linked to it. Remove them first."),
            new TextEntry("A source needs a title."),
            new TextEntry("A source in the file has no title."),
            new TextEntry("A repository needs a name."),
            new TextEntry("A collection needs a name."),
            new TextEntry("There is a collection called '{name}' already.", new string[] { "name" }) { Note = "name is a collection's name." },
            new TextEntry("There is no source classification '{value}'.", new string[] { "value" }) { Note = "value is a stored code (original, derivative, authored)." },
            new TextEntry("There is no quality {value}.", new string[] { "value" }) { Note = "value is a number; the qualities of evidence are 0 to 3." },
            new TextEntry("There is no information type '{value}'.", new string[] { "value" }) { Note = "value is a stored code." },
            new TextEntry("There is no evidence type '{value}'.", new string[] { "value" }) { Note = "value is a stored code." },
            new TextEntry("There is no link type '{value}'.", new string[] { "value" }) { Note = "value is a stored code of a kind of web link." },
            new TextEntry("Only citations of the same source can be merged."),
            new TextEntry("The citations give different evidence analyses for the same fact, so merging them would lose one. Make them the same first."),
            new TextEntry("Choose a citation or enter a new one."),
            new TextEntry("Choose the source the citation is from."),
            new TextEntry("This citation supports this fact already."),
            new TextEntry("This citation is no longer on the fact. It may have been removed."),
            new TextEntry("'{value}' is not a day written as year-month-day, such as 2026-11-15.", new string[] { "value" }) { Note = "value is what the user typed. Keep the example date as it is: it is the format the field takes." },
            new TextEntry("A link needs an address. Remove the link instead of emptying it."),
            new TextEntry("This file is not a file of sources exported from Ættir."),
            new TextEntry("This file of sources was written by a later version of Ættir. Update Ættir to import it."),
            new TextEntry("A source cannot be merged with itself."),
            new TextEntry("A repository cannot be merged with itself."),
        });
}
