using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>One citation under a fact. It shows the source and detail as a primary line,
/// the checks' read of the citation as a muted second line, and offers edit and remove.</summary>
public sealed partial class FactCitationRow : ViewModelBase
{
    private readonly DateFormatter _dates;

    /// <summary>Null when the citation is pending — written once the fact saves.</summary>
    public Guid? LinkId { get; }

    /// <summary>Null when the citation is pending; the citation's own id once it is saved.</summary>
    public Guid? CitationId { get; }

    /// <summary>The saved citation this row came from.</summary>
    public CitationRecord Base { get; }

    /// <summary>The edited source, or the stored one while nothing has changed.</summary>
    public Guid? SourceId => Changes is { } changes ? changes.SourceId : Base?.SourceId;

    /// <summary>The dialog's values since it closed; null while the citation is as stored,
    /// which reads straight from <see cref="Base"/>.</summary>
    public CitationInput? Changes { get; private set; }

    /// <summary>The checks' read of the citation as it stands.</summary>
    public CitationAnalysis Analysis { get; private set; }

    /// <summary>The informant resolved to its person, when the citation names one already.</summary>
    public PersonOption? Informant { get; set; }

    /// <summary>Media waiting to be attached along with this citation.</summary>
    public IReadOnlyList<MediaListEntry> PendingMedia { get; set; }

    /// <summary>The source's name, heading the row.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(EditName), nameof(RemoveName))]
    public partial string SourceName { get; private set; }

    /// <summary>
    /// Raised for SourceName changes through the attribute above, so these labels follow a source
    /// swap.
    /// </summary>
    public string EditName => Texts.Citations.EditCitationOf(SourceName);
    public string RemoveName => Texts.Citations.RemoveCitationOf(SourceName);

    /// <summary>The second primary line: where in the source, and the date it gives.</summary>
    [ObservableProperty]
    public partial string Detail { get; private set; } = "";

    /// <summary>The muted line under the primary — how well it serves, the kind of
    /// information, the evidence it gives — as the checks read it.</summary>
    [ObservableProperty]
    public partial string AnalysisText { get; private set; } = "";

    public event EventHandler? EditRequested;
    public event EventHandler? RemoveRequested;

    public FactCitationRow(
        Guid? linkId, Guid? citationId, CitationRecord stored, CitationInput? changes,
        CitationAnalysis analysis, string sourceName, DateFormatter? dates = null)
    {
        LinkId = linkId;
        CitationId = citationId;
        Base = stored;
        // Without a formatter the row makes its own.
        _dates = dates ?? new DateFormatter();
        Changes = changes;
        Analysis = analysis;
        SourceName = sourceName;
        Refresh();
    }

    [RelayCommand]
    private void Edit() => EditRequested?.Invoke(this, EventArgs.Empty);

    [RelayCommand]
    private void Remove() => RemoveRequested?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// Replaces the whole edit, not a merge, so the caller passes the full dialog values each time.
    /// </summary>
    internal void Update(CitationInput changes, CitationAnalysis analysis, string sourceName)
    {
        Changes = changes;
        Analysis = analysis;
        SourceName = sourceName;
        Refresh();
    }

    /// <summary>
    /// Builds the record to save from the dialog's values, or null when nothing changed. An unset
    /// date keeps the stored date and phrase, and notes and fact count always come from the stored
    /// citation.
    /// </summary>
    internal CitationRecord? Draft()
    {
        if (Changes is not { } changes) return null;
        var ymd = changes.Date;
        return new CitationRecord(
            Base?.Id ?? Guid.Empty, changes.SourceId ?? Guid.Empty, SourceName,
            changes.Page, ymd is null ? Base?.DateValue : ymd.Value,
            ymd is null ? Base?.DatePhrase : ymd.Phrase, changes.Transcription,
            changes.AccessedDate, changes.InformantName,
            changes.InformantRelation, changes.IsContemporary,
            [.. (changes.Links ?? [])
                .Select(l => new WebLinkRecord(l.Id ?? Guid.Empty, l.Url, l.Type, l.Label))],
            Base?.Notes ?? [], Base?.Facts ?? 0,
            changes.InformantPersonId);
    }

    /// <summary>
    /// Rebuilds both display lines from the edited values when there are any, else from the stored
    /// citation; the constructor and Update both end here.
    /// </summary>
    private void Refresh()
    {
        var page = Changes is { } changes ? changes.Page : Base?.Page;
        var date = Changes?.Date is { } changed
            ? _dates.Format(changed.Value, changed.Phrase)
            : _dates.Format(Base?.DateValue, Base?.DatePhrase);
        // Blank parts are dropped, so a page with no date shows alone with no separator, and
        // neither gives an empty line.
        Detail = string.Join(" · ", new[] { string.IsNullOrWhiteSpace(page) ? null : page.Trim(), date }
            .Where(p => !string.IsNullOrWhiteSpace(p)));

        // Each analysis part is optional; with none set the muted line is empty.
        var parts = new List<string>();
        if (Analysis.Quality is { } quality) parts.Add(CitationQualities.Name(quality));
        if (Analysis.InformationType is { } information)
            parts.Add(Texts.Citations.InformationOf(InformationTypes.Name(information)));
        if (Analysis.EvidenceType is { } evidence)
            parts.Add(Texts.Citations.EvidenceOf(EvidenceTypes.Name(evidence)));
        AnalysisText = string.Join(" · ", parts);
    }
}
