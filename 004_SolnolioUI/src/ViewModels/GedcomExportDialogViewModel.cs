/*
 * Holds the choices for exporting the tree as GEDCOM and turns them into export options, an
 * optional updated tree record for the submitter, and a text describing a finished export. The
 * constructor seeds the submitter fields from the stored submitter and preselects the first
 * version and place form. Changing the version, privacy or media choice re-raises the help texts
 * that depend on it. Options and ChangedInfo are rebuilt from the current fields on each read, and
 * the static Describe turns a result's counts into paragraphs.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>Options to export the tree as a GEDCOM document.</summary>
public sealed partial class GedcomExportDialogViewModel : DialogViewModel
{
    /// <summary>
    /// Kept so ChangedInfo can compare the edited submitter against the stored one and copy the
    /// rest of the tree record.
    /// </summary>
    private readonly Core.Records.TreeInfo _info;

    public GedcomExportDialogViewModel(Core.Records.TreeInfo info, string? me)
    {
        _info = info;
        // The stored submitter name wins; otherwise the given name is used, and with neither the
        // field starts empty, which keeps Confirm disabled.
        SubmitterName = info.Submitter?.Name ?? me ?? "";
        SubmitterEmail = info.Submitter?.Email ?? "";
        SelectedVersion = Versions[0];
        SelectedPlaceForm = Services.PlacePreferences.Forms[0];
    }

    public override bool IsResizable => true;

    /// <summary>
    /// The order matters: the constructor preselects index 0, so GEDCOM 7 is the default.
    /// </summary>
    public IReadOnlyList<TreeChoice<Core.Gedcom.GedcomVersion>> Versions { get; } =
    [
        new(Core.Gedcom.GedcomVersion.Gedcom7, "GEDCOM 7", Core.Localization.Texts.Gedcom.Version7Tip),
        new(Core.Gedcom.GedcomVersion.Gedcom551, "GEDCOM 5.5.1", Core.Localization.Texts.Gedcom.Version551Tip)
    ];

    /// <summary>
    /// MediaHelp is notified too because its wording depends on the version as well as on
    /// IncludeMediaFiles.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(VersionHelp), nameof(MediaHelp))]
    public partial TreeChoice<Core.Gedcom.GedcomVersion> SelectedVersion { get; set; }

    /// <summary>Whether the chosen version can carry the files next to the document at all.</summary>
    public string VersionHelp => SelectedVersion.Value == Core.Gedcom.GedcomVersion.Gedcom7
        ? Core.Localization.Texts.Gedcom.Version7Help
        : Core.Localization.Texts.Gedcom.Version551Help;

    /// <summary>The four ways of reading what the databases store about a place.</summary>
    public IReadOnlyList<Services.PlaceFormOption> PlaceForms => Services.PlacePreferences.Forms;

    [ObservableProperty]
    public partial Services.PlaceFormOption SelectedPlaceForm { get; set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(PrivacyHelp))]
    public partial bool ProtectLiving { get; set; } = true;

    public string PrivacyHelp => ProtectLiving
        ? Core.Localization.Texts.Gedcom.ProtectLivingHelp
        : Core.Localization.Texts.Gedcom.ProtectNothingHelp;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(MediaHelp))]
    public partial bool IncludeMediaFiles { get; set; }

    /// <summary>
    /// There are three cases: media off gives the named-only text; media on gives the archive text
    /// for GEDCOM 7 and the folder text for 5.5.1.
    /// </summary>
    public string MediaHelp => IncludeMediaFiles
        ? SelectedVersion.Value == Core.Gedcom.GedcomVersion.Gedcom7
            ? Core.Localization.Texts.Gedcom.MediaInArchive
            : Core.Localization.Texts.Gedcom.MediaInFolder
        : Core.Localization.Texts.Gedcom.MediaNamedOnly;

    /// <summary>
    /// Each edit re-evaluates CanConfirm, so the Confirm button follows the name as it is typed.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string SubmitterName { get; set; }

    [ObservableProperty]
    public partial string SubmitterEmail { get; set; }

    /// <summary>
    /// A name of only spaces counts as empty, so "  " keeps Confirm disabled.
    /// </summary>
    protected override bool CanConfirm() => SubmitterName.Trim().Length > 0;

    public Core.Gedcom.GedcomExportOptions Options => new(
        SelectedVersion.Value, ProtectLiving, SelectedPlaceForm.Value, IncludeMediaFiles);

    /// <summary>The submitter to remember, or <c>null</c> when it was left as it was.</summary>
    public Core.Records.TreeInfo? ChangedInfo
    {
        get
        {
            // A blank or whitespace email is stored as null rather than as an empty string.
            var email = SubmitterEmail.Trim().Length > 0 ? SubmitterEmail.Trim() : null;
            // With no stored submitter, this starts from an empty one, so the compare below always
            // differs and a record is returned. Otherwise `with` keeps the submitter's other
            // members.
            var updated = (_info.Submitter ?? new Core.Records.SubmitterInfo("")) with
            {
                Name = SubmitterName.Trim(),
                Email = email
            };
            // The values are compared after trimming. For example, stored ("Ann", null) with the
            // name edited to " Ann " and an empty email compares equal, so this returns null.
            return updated == _info.Submitter ? null : _info with { Submitter = updated };
        }
    }

    /// <summary>What the body text of the done dialog should say.</summary>
    public static string Describe(Core.Gedcom.GedcomExportResult r)
    {
        var lines = new List<string>
        {
            Core.Localization.Texts.Gedcom.ExportSummary(
                Core.Localization.Texts.Databases.PersonCount(r.Persons),
                Core.Localization.Texts.Databases.FamilyCount(r.Families),
                Core.Localization.Texts.Databases.EventCount(r.Events),
                Core.Localization.Texts.Databases.SourceCount(r.Sources),
                Core.Localization.Texts.Databases.NoteCount(r.Notes),
                Core.Localization.Texts.Databases.MediaCount(r.Media),
                System.IO.Path.GetFileName(r.Path),
                r.Duration.TotalSeconds)
        };
        if (r.LivingProtected > 0)
        {
            // Counts treated as living are reported with the unsure wording only when there are
            // any; otherwise the plain count is used.
            lines.Add(r.TreatedAsLiving > 0
                ? Core.Localization.Texts.Gedcom.LivingProtectedUnsure(r.LivingProtected, r.TreatedAsLiving)
                : Core.Localization.Texts.Gedcom.LivingProtected(r.LivingProtected));
        }
        if (r.PrivateLeftOut > 0)
        {
            lines.Add(Core.Localization.Texts.Gedcom.PrivateLeftOut(r.PrivateLeftOut));
        }
        // The missing-file count is appended to the same paragraph, so 3 copied and 1 missing give
        // one line.
        if (r.MediaFiles > 0 || r.MediaFilesMissing > 0)
        {
            lines.Add(Core.Localization.Texts.Gedcom.MediaFiles(r.MediaFiles) +
                (r.MediaFilesMissing > 0 ? " " + Core.Localization.Texts.Gedcom.MediaFilesMissing(r.MediaFilesMissing) : ""));
        }
        if (r.LeftOut.Count > 0)
        {
            // Biggest group first: the few entries are what usually need a look.
            var detail = string.Join("; ", r.LeftOut.OrderByDescending(l => l.Value)
                .Select(l => Core.Gedcom.GedcomLeftOut.Describe(l.Key, l.Value)));
            lines.Add(Core.Localization.Texts.Gedcom.LeftOut(detail));
        }
        // Paragraphs are separated by a blank line.
        return string.Join("\n\n", lines);
    }
}
