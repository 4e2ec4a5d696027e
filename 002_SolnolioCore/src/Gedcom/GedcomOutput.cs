using Solnolio.Core.Places;
using GedcomTexts = Solnolio.Core.Localization.Texts.Gedcom;
namespace Solnolio.Core.Gedcom;

/// <summary>
/// A GEDCOM 7 export goes as an archive (.gdz) when it carries media files,
/// and as plain text (.ged) otherwise.
/// </summary>
public sealed record GedcomExportOptions(
    GedcomVersion Version = GedcomVersion.Gedcom7, bool ProtectLiving = true,
    PlaceForm PlaceForm = PlaceForm.Modern, bool IncludeMediaFiles = false)
{
    /// A 5.5 file has no archive form; the choice only exists for 7.
    public bool IsArchive => Version == GedcomVersion.Gedcom7 && IncludeMediaFiles;
    /// <summary>
    /// A 5.5 export is always "ged", even when media files are asked for.
    /// </summary>
    public string Extension => IsArchive ? "gdz" : "ged";
    /// <summary>
    /// The folder sits next to the export and is named after it: "tree.ged" gives "tree media".
    /// </summary>
    public static string MediaFolderName(string gedcomPath) =>
        Path.GetFileNameWithoutExtension(gedcomPath) + " media";
}

/// <summary>
/// Words what an export left out, and how many; an unknown kind is given as it is named.
/// </summary>
public static class GedcomLeftOut
{
    /// <summary>
    /// The keys match the names used in the LeftOut dictionary of the export result; an unmatched
    /// key falls through to the raw name, so "foo" with 3 reads "3 foo".
    /// </summary>
    public static string Describe(string what, int count) => what switch
    {
        "not_happened"          => GedcomTexts.LeftOutNotHappened(count),
        "sex_x"                 => GedcomTexts.LeftOutSexX(count),
        "roles_as_associations" => GedcomTexts.LeftOutRolesAsAssociations(count),
        "place_records"         => GedcomTexts.LeftOutPlaceRecords(count),
        "link_citations"        => GedcomTexts.LeftOutLinkCitations(count),
        "kept_pointers"         => GedcomTexts.LeftOutKeptPointers(count),
        "captions"              => GedcomTexts.LeftOutCaptions(count),
        "phrase_lost"           => GedcomTexts.LeftOutPhraseLost(count),
        "old_ids"               => GedcomTexts.LeftOutOldIds(count),
        "other_tags"            => GedcomTexts.LeftOutOtherTags(count),
        "task_details"          => GedcomTexts.LeftOutTaskDetails(count),
        "privacy_marks"         => GedcomTexts.LeftOutPrivacyMarks(count),
        "participant_ages"      => GedcomTexts.LeftOutParticipantAges(count),
        _                       => $"{count} {what}",
    };
}

/// <param name="LeftOut">What was dropped, with the names the end of the file says and the count beside it.</param>
public sealed record GedcomExportResult(
    string Path, int Persons, int Families, int Events, int Sources,
    int Repositories, int Notes, int Media, int MediaFiles, int MediaFilesMissing,
    int LivingProtected, int TreatedAsLiving, int PrivateLeftOut,
    IReadOnlyDictionary<string, int> LeftOut, TimeSpan Duration);
