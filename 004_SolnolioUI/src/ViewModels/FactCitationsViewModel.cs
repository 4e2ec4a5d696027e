using System.Collections.ObjectModel;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A record editor's own citations: every source cited for its record's event,
/// each a row that can be edited or removed. Sources that already recorded a
/// matching event are offered as suggestions, and citations already in the
/// table are offered as known citations. Everything is pending until
/// <see cref="ToInputs"/> is applied. Without <see cref="CitationEditing"/> the
/// list is shown only.
/// </summary>
public sealed partial class FactCitationsViewModel : ViewModelBase
{
    private readonly CitationEditing? _editing;
    private readonly bool _loaded;

    /// <summary>The event the suggestions are made for, as last passed to <see cref="Suggest"/>.</summary>
    private (string EventType, string? TypeName, DateColumns? Date, LifeWindow Life) _suggestFor;

    public ObservableCollection<FactCitationRow> Rows { get; } = [];

    /// <summary>
    /// The sources that already recorded a matching event; opening one
    /// starts a new citation from its details.
    /// </summary>
    public ObservableCollection<SuggestedSourceRow> Suggested { get; } = [];

    /// <summary>Citations already in the table that are not cited here yet.</summary>
    public ObservableCollection<KnownCitationRow> Known { get; } = [];

    public FactCitationsViewModel(
        IReadOnlyList<FactCitationRecord>? existing,
        CitationEditing? editing)
    {
        _editing = editing;
        // A null list means the citations were never loaded, which is distinct from an empty list
        // and keeps editing and ToInputs off.
        _loaded = existing != null;
        foreach (var citation in existing ?? [])
        {
            Rows.Add(NewRow(new(citation.LinkId, citation.Citation.Id, citation.Citation,
                null, citation.Analysis, Name(citation.Citation.SourceId,
                    citation.Citation.SourceTitle), _editing?.Dates)));
        }

        // Adding or removing a row changes the count, the suggestions and the known list together,
        // so all are refreshed from one handler; a row's own edits do not raise this.
        Rows.CollectionChanged += (_, _) =>
        {
            OnPropertyChanged(nameof(Heading));
            OnPropertyChanged(nameof(IsEmpty));
            Resuggest();
            ListKnown();
        };
        // The handler above only fires on later changes, so the known list is filled once here for
        // the loaded rows.
        ListKnown();
    }

    /// <summary>
    /// Citations can be added and edited only with editing support and
    /// loaded citations.
    /// </summary>
    public bool CanEdit => _editing != null && _loaded;

    /// <summary>Names the citations, with their count when there are any.</summary>
    public string Heading => Rows.Count == 0 ? Texts.Common.Citations : Texts.Sources.Heading(Texts.Common.Citations, Rows.Count);

    public bool IsEmpty => Rows.Count == 0;

    /// <summary>Changed since the load.</summary>
    public bool IsChanged { get; private set; }

    /// <summary>There are sources to suggest.</summary>
    public bool HasSuggestions => Suggested.Count > 0;

    [ObservableProperty]
    public partial string SuggestionsHeading { get; private set; } = "";

    /// <summary>A source was cited from <see cref="Suggested"/>, its gaps filled.</summary>
    public event EventHandler<SuggestedSourceFill>? SuggestionCited;

    /// <summary>There are known citations to offer.</summary>
    public bool HasKnown => Known.Count > 0;

    /// <summary>
    /// Sources are suggested for this event (its type, date and the person's life).
    /// </summary>
    public void Suggest(string eventType, string? typeName, DateColumns? date, LifeWindow life)
    {
        _suggestFor = (eventType, typeName, date, life);
        Resuggest();
    }

    private void Resuggest()
    {
        // Before Suggest is first called, the event type is null and the date is null.
        var (eventType, typeName, date, life) = _suggestFor;
        // Citations can't be edited? Then nothing to suggest.
        var coverage = CanEdit && _editing?.Coverage is { Count: > 0 } recorded
            ? CommonSources.Suggest(eventType, recorded, date, life)
            : [];
        // A source already cited here means no suggestions are shown.
        var cited = Rows.Select(r => r.SourceId).OfType<Guid>().ToHashSet();
        // One cited suggestion hides all of them, not just the matching entry, so the list empties
        // as soon as any suggested source is cited.
        if (coverage.Any(e => cited.Contains(e.SourceId)))
            coverage = [];
        Suggested.Clear();
        var format = _editing?.Dates ?? new DateFormatter();
        foreach (var entry in coverage)
        {
            var shown = format.Format(entry.DateValue, entry.DatePhrase);
            var detail = string.Join(" · ",
                new[] { shown, CommonSources.PlaceToFill(entry) }.Where(p => !string.IsNullOrWhiteSpace(p)));
            Suggested.Add(new(entry, Name(entry.SourceId, entry.Title), detail));
        }

        // "Sources that recorded …": the type the record itself names, when it does.
        SuggestionsHeading = typeName == null ? Texts.Citations.SourcesThatRecordThis : Texts.Citations.SourcesThatRecord(Plural(typeName));
        OnPropertyChanged(nameof(HasSuggestions));
    }

    /// <summary>The type name in the plural: "census" → "censuses" (English only).</summary>
    private static string Plural(string name)
    {
        var p = name.ToLower(System.Globalization.CultureInfo.CurrentCulture);
        // Other languages keep the lowered name unchanged.
        if (TextCatalog.Language != "en")
            return p;
        // Words already ending in s take "es": "census" becomes "censuses"; a final y becomes
        // "ies", as "baby" to "babies", though "day" also becomes "daies".
        if (!p.EndsWith('s'))
            return p.EndsWith('y') ? p[..^1] + "ies" : p + "s";
        return p + "es";
    }

    [RelayCommand]
    private async Task CiteSuggested(SuggestedSourceRow? row)
    {
        if (row == null || !CanEdit || _editing == null) return;
        var entry = row.Entry;

        // With a date to fill, the dialog starts from a draft citation of the
        // suggested source carrying that date.
        var date = CommonSources.DateToFill(entry);
        // Guid.Empty marks the draft as not yet stored.
        var draft = date != null
            ? new CitationRecord(Guid.Empty, entry.SourceId, row.Name, null,
                date.Value, date.Phrase, null, null, null, null, null, [], [], 0)
            : null;
        // Without a draft, the dialog is opened on the suggested source.
        var dialog = NewDialog(draft == null ? entry.SourceId : null, draft);
        if (!await _editing.ShowNested(dialog))
            return;

        AddFrom(dialog, date);

        var cited = dialog.Date.ReadDate();
        var place = CommonSources.PlaceToFill(entry);
        // The date the user entered wins when it parses; otherwise the suggested date is reported,
        // which may itself be null.
        SuggestionCited?.Invoke(this, new(cited is { IsValid: true } ? DateColumns.FromDate(cited, null) : date, place));
    }

    /// <summary>
    /// Lists the table's known citations that are not cited here yet, each
    /// with its page and date.
    /// </summary>
    private void ListKnown()
    {
        Known.Clear();
        if (CanEdit && _editing?.Known is { Count: > 0 } known)
        {
            // Known citations are matched by citation id, while suggestions above are matched by
            // source id.
            var cited = Rows.Select(r => r.CitationId).OfType<Guid>().ToHashSet();
            var format = _editing.Dates ?? new DateFormatter();
            foreach (var item in known.Where(c => !cited.Contains(c.CitationId)))
            {
                var detail = string.Join(" · ",
                    new[] { item.Page?.Trim(), format.Format(item.DateValue, item.DatePhrase) }
                        .Where(p => !string.IsNullOrWhiteSpace(p)));
                Known.Add(new(item, Name(item.SourceId, item.Title), detail));
            }
        }

        OnPropertyChanged(nameof(HasKnown));
    }

    [RelayCommand]
    private async Task CiteKnown(KnownCitationRow? row)
    {
        if (row == null || !CanEdit || _editing?.CitationsOf == null) return;
        var citations = row.Citation;
        var id = citations.CitationId;
        CitationRecord? citation;
        try
        {
            citation = (await _editing.CitationsOf(citations.SourceId, CancellationToken.None))
                .FirstOrDefault(c => c.Id == id);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // an unreachable citation just cites nothing new
            return;
        }

        // The row may have been added while the lookup was awaited, so the duplicate check is
        // repeated after it rather than only before.
        if (citation == null || Rows.Any(r => r.CitationId == id))
            return;
        Rows.Add(NewRow(new(null, id, citation, null, CitationAnalysis.None,
            Name(citation.SourceId, citation.SourceTitle), _editing.Dates)));
        IsChanged = true;
    }

    [RelayCommand]
    private async Task Add()
    {
        if (!CanEdit || _editing == null) return;
        var dialog = NewDialog(null, null);
        if (!await _editing.ShowNested(dialog))
            return;
        AddFrom(dialog);
    }

    /// <summary>
    /// Callers check that editing support exists before building a dialog.
    /// </summary>
    private CitationDialogViewModel NewDialog(Guid? sourceId, CitationRecord? draft) => new(
        existing: null,
        analysis: CitationAnalysis.None,
        sources: _editing!.Sources,
        citationsOf: _editing.CitationsOf,
        isLinked: false,
        sourceId: sourceId,
        dates: _editing.Dates,
        normalizeDates: _editing.NormalizeDates,
        draft: draft,
        personSearch: _editing.PersonSearch,
        personal: _editing.Personal,
        media: _editing.Media?.Invoke())
    {
        Title = Texts.Sources.AddCitation,
        ConfirmText = Texts.Common.Add
    };

    private void AddFrom(CitationDialogViewModel dialog, DateColumns? startDate = null)
    {
        var input = dialog.ToInput();
        // A new citation left undated in the dialog takes the start date when
        // there is one.
        if (dialog.IsNewCitation && input.Date == null && startDate != null)
            input = input with { Date = startDate };
        // The dialog's pending media are attached on save.
        Rows.Add(NewRow(new(null, dialog.CitationId, dialog.SelectedCitation?.Citation, input, dialog.ToAnalysis(), Name(input),
            _editing!.Dates) { Informant = dialog.InformantPerson, PendingMedia = PendingMedia(dialog) }));
        IsChanged = true;
    }

    /// <summary>The pending citation inputs, or null when nothing changed.</summary>
    public IReadOnlyList<FactCitationInput>? ToInputs()
    {
        // Nothing loaded or nothing changed both return null, so the caller leaves the stored
        // links alone.
        if (!_loaded || !IsChanged) return null;
        // A row already linked keeps its link and sends no citation id; only a new row names the
        // citation it links to, or none when a new citation is made from its changes.
        return [.. Rows.Select(r => new FactCitationInput(r.LinkId, r.LinkId == null ? r.CitationId : null,
            r.Changes, r.Analysis))];
    }

    private FactCitationRow NewRow(FactCitationRow row)
    {
        // The edit task is discarded, so an edit finishes after the click handler returns.
        row.EditRequested += (_, _) => _ = EditAsync(row);
        row.RemoveRequested += (_, _) =>
        {
            Rows.Remove(row);
            IsChanged = true;
        };
        return row;
    }

    /// <summary>
    /// Edits a row's citation in the shared dialog, starting from its pending changes; the
    /// changes are written with the fact. A linked row can also be taken off here.
    /// </summary>
    private async Task EditAsync(FactCitationRow row)
    {
        if (!CanEdit || _editing == null) return;
        var dialog = new CitationDialogViewModel(row.Base, row.Analysis, _editing.Sources,
            citationsOf: _editing.CitationsOf, isLinked: row.LinkId != null, dates: _editing.Dates,
            normalizeDates: _editing.NormalizeDates, draft: row.Draft(), personSearch: _editing.PersonSearch,
            personal: _editing.Personal, informant: row.Informant, media: _editing.Media?.Invoke(),
            pendingMedia: row.PendingMedia)
        {
            Title = Texts.Citations.EditCitation,
            ConfirmText = Texts.Common.Ok
        };
        if (!await _editing.ShowNested(dialog))
            return;
        if (dialog.RemoveRequested)
        {
            Rows.Remove(row);
            IsChanged = true;
            return;
        }
        var input = dialog.ToInput();
        row.Update(input, dialog.ToAnalysis(), Name(input));
        row.Informant = dialog.InformantPerson;
        row.PendingMedia = PendingMedia(dialog) ?? row.PendingMedia;
        IsChanged = true;
    }

    /// <summary>
    /// The dialog's pending media changes (null when media was never touched).
    /// </summary>
    private static IReadOnlyList<MediaListEntry>? PendingMedia(CitationDialogViewModel dialog)
        => dialog.Media is { IsChanged: true } media ? media.Entries : null;

    private string Name(CitationInput input)
        => input.SourceId is { } sourceId ? Name(sourceId, null) : input.NewSource?.Title ?? "";

    /// <summary>
    /// A source missing from the editing list falls back to the given title, then to an empty name.
    /// </summary>
    private string Name(Guid sourceId, string? fallback)
        => _editing?.Sources.FirstOrDefault(s => s.Id == sourceId)?.Name ?? fallback ?? "";
}
