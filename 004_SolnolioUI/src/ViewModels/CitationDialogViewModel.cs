/*
 * A dialog view model that adds a citation to a source or edits one already attached, with its
 * page, date, transcription, informant, links, media and, when an analysis is given, its quality,
 * information and evidence ratings. Typing in SourceText selects a matching source, and selecting
 * a source starts an async load of that source's citations, which can be picked for reuse and then
 * fill the fields. A shared _filling flag stops those change handlers from reacting while the code
 * itself sets the selections. Callers read ToInput, ToAnalysis, CitationId and the Remove or
 * Delete flags after the dialog closes.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Adds a citation, or edits one already attached.
/// </summary>
public sealed partial class CitationDialogViewModel : DialogViewModel
{
    /// <summary>
    /// Loads a source's existing citations for reuse; when null, reuse is never offered.
    /// </summary>
    private readonly Func<Guid, CancellationToken, Task<IReadOnlyList<CitationRecord>>>? _citationsOf;
    private readonly DateInputParser _parser;
    private readonly DateFormatter _dates;
    private readonly bool _normalizeDates;
    private readonly bool _isLinked;
    private readonly PersonalKnowledgeChoice? _personal;
    /// <summary>
    /// A pending new source; IsPersonalSource compares its title with what is typed to decide
    /// whether ToInput sends it.
    /// </summary>
    private SourceInput? _newSource;
    /// <summary>
    /// Set by UsePersonalKnowledge so that a later citation load picks the user's own citation.
    /// </summary>
    private bool _usesPersonalCitation;
    /// <summary>
    /// Id of the source whose citations are fully loaded; null while a load is running or after it
    /// was skipped.
    /// </summary>
    private Guid? _citationsSource;
    private CancellationTokenSource? _loading;
    /// <summary>
    /// While true, OnSourceTextChanged and OnSelectedCitationChanged ignore changes that the code
    /// makes itself.
    /// </summary>
    private bool _filling;

    public CitationDialogViewModel(
        CitationRecord? existing,
        CitationAnalysis? analysis,
        IReadOnlyList<SourceChoice> sources,
        Func<Guid, CancellationToken, Task<IReadOnlyList<CitationRecord>>>? citationsOf = null,
        bool isLinked = false,
        Guid? sourceId = null,
        SourceInput? newSource = null,
        DateInputParser? parser = null,
        DateFormatter? dates = null,
        bool normalizeDates = false,
        CitationRecord? draft = null,
        Func<Action<PersonOption?>, PersonSearchViewModel>? personSearch = null,
        PersonalKnowledgeChoice? personal = null,
        PersonOption? informant = null,
        EditorMediaViewModel? media = null,
        IReadOnlyList<MediaListEntry>? pendingMedia = null)
    {
        Media = media;
        _personal = personal;
        _newSource = newSource;
        InformantSearch = personSearch?.Invoke(p => InformantPerson = p);
        Existing = existing;
        _citationsOf = citationsOf;
        _parser = parser ?? new DateInputParser();
        _dates = dates ?? new DateFormatter();
        _normalizeDates = normalizeDates;
        _isLinked = isLinked;
        Sources = sources;
        HasAnalysis = analysis is not null;
        // Each choice list starts with a null entry, so a missing or unmatched analysis value
        // falls back to index 0.
        Qualities = new List<TreeChoice<int?>> { new(null, Texts.Citations.NotSet) }
            .Concat(CitationQualities.All.Select(q => new TreeChoice<int?>(q, CitationQualities.Name(q))))
            .ToArray();
        InformationKinds = new List<TreeChoice<string?>> { new(null, Texts.Citations.NotSet) }
            .Concat(InformationTypes.All.Select(t => new TreeChoice<string?>(t, InformationTypes.Name(t))))
            .ToArray();
        EvidenceKinds = new List<TreeChoice<string?>> { new(null, Texts.Citations.NotSet) }
            .Concat(EvidenceTypes.All.Select(t => new TreeChoice<string?>(t, EvidenceTypes.Name(t))))
            .ToArray();
        Recorded = new[]
        {
            new TreeChoice<bool?>(null, Texts.Citations.NotKnown),
            new TreeChoice<bool?>(true, Texts.Sources.RecordedAtTheTime),
            new TreeChoice<bool?>(false, Texts.Sources.RecordedLater)
        };
        SelectedQuality = Qualities.FirstOrDefault(q => q.Value == analysis?.Quality) ?? Qualities[0];
        SelectedInformation = InformationKinds.FirstOrDefault(t => t.Value == analysis?.InformationType)
            ?? InformationKinds[0];
        SelectedEvidence = EvidenceKinds.FirstOrDefault(t => t.Value == analysis?.EvidenceType)
            ?? EvidenceKinds[0];
        // Assigning SelectedSource still starts a citation load, but the flag keeps that load's
        // early-return path from refilling the fields before the draft or existing citation is
        // applied.
        _filling = true;
        // A draft wins over the existing citation, which wins over the sourceId argument.
        var start = draft?.SourceId ?? existing?.SourceId ?? sourceId;
        SelectedSource = Sources.FirstOrDefault(s => s.Id == start);
        _filling = false;

        // Set after _filling is cleared; the text handler then finds the source just selected, so
        // it does not start a second load.
        SourceText = SelectedSource?.Name ?? newSource?.Title ?? "";
        // Date and SelectedRecorded get a value first, because Fill then assigns every field from
        // the citation or resets them all when none is given.
        Date = NewDate(null);
        SelectedRecorded = Recorded[0];
        Fill(draft ?? existing);
        // Pending media and the informant argument come after Fill, so they replace what Fill's
        // own Media.Show and informant assignment set.
        if (pendingMedia is not null)
        {
            Media?.ShowPending(pendingMedia);
        }
        if (informant is not null)
        {
            InformantPerson = informant;
        }
    }

    public CitationRecord? Existing { get; }
    public bool IsEdit => Existing is not null;
    /// <summary>This citation's own pictures.</summary>
    public EditorMediaViewModel? Media { get; }
    public bool HasMedia => Media is not null;

    public override bool IsResizable => true;
    public bool HasAnalysis { get; }
    public IReadOnlyList<SourceChoice> Sources { get; }

    /// <summary>What the user types: a known source's name, or the title a new
    /// one gets.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(NewSourceText), nameof(IsNewSource)),
        NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string SourceText { get; set; } = "";

    /// <summary>The source the citation cites, when what was typed matches one.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(NewSourceText), nameof(IsNewSource), nameof(CanReuse))]
    public partial SourceChoice? SelectedSource { get; set; }

    public bool IsNewSource => SelectedSource is null && !string.IsNullOrWhiteSpace(SourceText);

    /// <summary>
    /// When the typed text is the personal source's title, the label names the personal knowledge
    /// collection instead of echoing the text.
    /// </summary>
    public string NewSourceText => IsPersonalSource
        ? Texts.Citations.NewPersonalSource(PersonalKnowledge.CollectionName)
        : Texts.Citations.NewSource(SourceText.Trim());

    private bool IsPersonalSource =>
        _newSource is not null && string.Equals(_newSource.Title.Trim(), SourceText.Trim(), StringComparison.CurrentCultureIgnoreCase);

    public PersonSearchViewModel? InformantSearch { get; }
    public bool CanPickInformant => InformantSearch is not null;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasInformantPerson),
        nameof(ShowsInformantSearch))]
    public partial PersonOption? InformantPerson { get; set; }

    public bool HasInformantPerson => InformantPerson is not null;
    public bool ShowsInformantSearch => CanPickInformant && InformantPerson is null;
    public bool CanUsePersonalKnowledge => _personal is not null;
    public string PersonalKnowledgeTip => _personal is null
        ? Texts.Citations.PersonalKnowledgeNoMeTip
        : Texts.Citations.PersonalKnowledgeTip(_personal.MeName);

    [RelayCommand] private void ClearInformant() => InformantPerson = null;

    [RelayCommand]
    private void UsePersonalKnowledge()
    {
        if (_personal is null)
        {
            return;
        }
        // If the personal source already exists, typing its name selects it through
        // OnSourceTextChanged; if its citations are loaded already, no new load follows, so the
        // user's citation is picked at once.
        if (_personal.SourceId is { } id && Sources.FirstOrDefault(s => s.Id == id) is { } existing)
        {
            _usesPersonalCitation = true;
            SourceText = existing.Name;
            if (_citationsSource == id)
            {
                PickPersonalCitation();
            }
        }
        else
        {
            // Otherwise a new personal source is prepared and its title typed, which makes
            // IsPersonalSource true and ToInput send that source.
            _newSource = PersonalKnowledge.NewSource(_personal.MeName);
            SourceText = _newSource.Title;
        }
        InformantPerson = new PersonOption(_personal.MeId, _personal.MeName, "");
        // _newSource is a plain field, so the label's change has to be raised here by hand.
        OnPropertyChanged(nameof(NewSourceText));
    }

    private void PickPersonalCitation()
    {
        // Asks PersonalKnowledge which loaded citation belongs to the user, then selects the list
        // entry with the same id.
        if (_personal is not null
            && PersonalKnowledge.Citation(
                SourceCitations.Select(c => c.Citation).OfType<CitationRecord>(), _personal.MeId) is { } mine)
        {
            SelectedCitation = SourceCitations.First(c => c.Id == mine.Id);
        }
    }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanReuse))]
    public partial IReadOnlyList<CitationChoice> SourceCitations { get; private set; } = Array.Empty<CitationChoice>();

    [ObservableProperty, NotifyPropertyChangedFor(nameof(SharedText), nameof(IsShared), nameof(IsNewCitation))]
    public partial CitationChoice? SelectedCitation { get; set; }

    /// <summary>
    /// The first entry in SourceCitations is always the new-citation placeholder, so reuse needs
    /// more than one entry, meaning at least one existing citation.
    /// </summary>
    public bool CanReuse => HasAnalysis && !_isLinked && Existing is null && SourceCitations.Count > 1;

    /// <summary>A fresh citation, what the save writes.</summary>
    public bool IsNewCitation => Existing is null && SelectedCitation?.Id is null;

    /// <summary>What page of the source, empty when the source says all of it.</summary>
    [ObservableProperty] public partial string Page { get; set; } = "";

    /// <summary>When the source was made, what date was written on it. Not the event.</summary>
    [ObservableProperty] public partial DateFieldViewModel Date { get; private set; }

    /// <summary>What the line this came from says, left exactly as it reads.</summary>
    [ObservableProperty] public partial string Transcription { get; set; } = "";

    [ObservableProperty, NotifyPropertyChangedFor(nameof(AccessedProblem), nameof(HasAccessedProblem)),
        NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string AccessedDate { get; set; } = "";

    private async Task LoadSourceCitationsAsync(SourceChoice? source)
    {
        // Cancels a load still running for an earlier source, so only the newest selection fills
        // the list.
        _loading?.Cancel();
        _citationsSource = null;
        // Reuse is only offered for a new, unlinked citation with an analysis; in every other case
        // the list is emptied.
        if (!HasAnalysis || _isLinked || Existing is not null || source is null || _citationsOf is null)
        {
            SourceCitations = Array.Empty<CitationChoice>();
            SelectedCitation = null;
            return;
        }
        var loading = _loading = new CancellationTokenSource();
        try
        {
            var citations = await _citationsOf(source.Id, loading.Token);
            // A newer load may have started while this one was waiting; its results are then
            // dropped.
            if (loading.IsCancellationRequested)
            {
                return;
            }
            // Entry 0 is the null-id placeholder meaning a fresh citation; each loaded citation
            // follows with its own id.
            var choices = new List<CitationChoice> { new(null, Texts.Citations.ANewCitation, null) };
            choices.AddRange(citations.Select(c => new CitationChoice(c.Id, CitationName(c), c)));
            SourceCitations = choices;
            // Selecting the placeholder under the flag keeps OnSelectedCitationChanged from
            // clearing what the user has already typed.
            _filling = true;
            SelectedCitation = SourceCitations[0];
            _filling = false;
            _citationsSource = source.Id;
            if (_usesPersonalCitation && source.Id == _personal?.SourceId)
            {
                PickPersonalCitation();
            }
        }
        catch (Exception ex) when (ex is OperationCanceledException or InvalidOperationException or IOException)
        {
        }
    }

    private string CitationName(CitationRecord citation)
    {
        // Builds a label such as page, formatted date and fact count; a blank page shows the
        // no-page text.
        var parts = new[]
        {
            string.IsNullOrWhiteSpace(citation.Page) ? Texts.Citations.NoPageGiven : citation.Page,
            _dates.Format(citation.DateValue, citation.DatePhrase),
            Texts.Sources.FactCount(citation.Facts)
        };
        // Blank parts are dropped before joining, so an undated citation shows only two parts with
        // one separator.
        return string.Join(" · ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));
    }

    private void Fill(CitationRecord? citation)
    {
        Page = citation?.Page ?? "";
        Date = NewDate(citation);
        Transcription = citation?.Transcription ?? "";
        AccessedDate = citation?.AccessedDate ?? "";
        InformantName = citation?.InformantName ?? "";
        InformantRelation = citation?.InformantRelation ?? "";
        // A linked informant keeps the id; when no name was stored, a generic person-in-tree text
        // is shown.
        InformantPerson = citation?.InformantPersonId is { } id
            ? new PersonOption(id, citation.InformantPersonName is { } n ? PersonText.Name(n)
                                                             : Texts.Citations.APersonInTree,
                null, null, citation.InformantPersonName)
            : null;
        SelectedRecorded = Recorded.FirstOrDefault(r => r.Value == citation?.IsContemporary) ?? Recorded[0];
        Media?.Show(citation?.Id);
        Links.Clear();
        foreach (var link in citation?.Links ?? Array.Empty<WebLinkRecord>())
        {
            // A link whose id is Guid.Empty gets a null id, the same as a link added in the
            // dialog.
            Links.Add(NewLink(link.Id == Guid.Empty ? (Guid?)null : link.Id, link.Url, link.Type, link.Label));
        }
    }

    /// <summary>
    /// Each date field gets a Confirm callback, so confirming from the date field confirms the
    /// dialog only when CanConfirm allows it.
    /// </summary>
    private DateFieldViewModel NewDate(CitationRecord? citation) => new(
        citation?.DateValue, citation?.DatePhrase, _parser, _dates, _normalizeDates)
    {
        Confirm = () => { if (ConfirmCommand.CanExecute(null)) { ConfirmCommand.Execute(null); } }
    };

    [RelayCommand]
    private void AddLink() => Links.Add(NewLink(null, "", "image", null));

    /// <summary>
    /// Writes today in the same yyyy-MM-dd form that ReadDay accepts, so the filled value always
    /// passes the AccessedDate check.
    /// </summary>
    [RelayCommand] private void Today() => AccessedDate =
        DateOnly.FromDateTime(DateTime.Now).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

    public bool RemoveRequested { get; private set; }
    public bool DeleteRequested { get; private set; }
    /// <summary>
    /// Remove unlinks a citation that has an analysis; Delete applies only when editing without
    /// one. HasAnalysis makes the two never both available.
    /// </summary>
    public bool CanRemove => HasAnalysis && _isLinked;
    public bool CanDelete => !HasAnalysis && IsEdit;

    partial void OnSourceTextChanged(string value)
    {
        if (_filling)
        {
            return;
        }
        var text = value.Trim();
        // The match ignores case and surrounding spaces; text matching no source sets
        // SelectedSource to null, which makes IsNewSource true when the text is not blank.
        var match = Sources.FirstOrDefault(s => string.Equals(s.Name, text, StringComparison.CurrentCultureIgnoreCase));
        // Assigning only on a real change avoids restarting the citation load on every keystroke.
        if (match != SelectedSource)
        {
            SelectedSource = match;
        }
    }

    /// <summary>
    /// The load is started and not awaited; LoadSourceCitationsAsync handles its own cancellation
    /// and failures.
    /// </summary>
    partial void OnSelectedSourceChanged(SourceChoice? value) => _ = LoadSourceCitationsAsync(value);

    partial void OnSelectedCitationChanged(CitationChoice? value)
    {
        // Picking a citation to reuse copies its fields into the form; when editing an existing
        // citation the form is never replaced.
        if (!_filling && Existing is null)
        {
            Fill(value?.Citation);
        }
    }

    [RelayCommand]
    private void Remove()
    {
        if (CanRemove)
        {
            RemoveRequested = true;
            Close(true);
        }
    }

    [RelayCommand]
    private void Delete()
    {
        if (CanDelete)
        {
            DeleteRequested = true;
            Close(true);
        }
    }

    /// <summary>
    /// Confirm needs a source text and an AccessedDate that is blank or a valid day.
    /// </summary>
    protected override bool CanConfirm() => !string.IsNullOrWhiteSpace(SourceText) && !HasAccessedProblem;
    /// <summary>
    /// Null means a fresh citation; otherwise it is the edited citation or the one chosen for
    /// reuse.
    /// </summary>
    public Guid? CitationId => Existing?.Id ?? SelectedCitation?.Id;

    /// <summary>
    /// A selected source is sent by id alone; otherwise the new source is either the prepared
    /// personal source or one titled with the trimmed text.
    /// </summary>
    public CitationInput ToInput() => new(
        SelectedSource?.Id,
        SelectedSource is null ? IsPersonalSource
                    ? _newSource : new SourceInput(SourceText.Trim()) : null,
        Page,
        Date.ToColumns(),
        Transcription,
        AccessedDate,
        InformantName,
        InformantRelation,
        SelectedRecorded.Value,
        [.. Links.Where(l => !string.IsNullOrWhiteSpace(l.Url)).Select(l => l.ToInput())],
        IsNewCitation ? Note : null,
        InformantPerson?.Id,
        Media?.ToIds());

    /// <summary>The page's quality, kind of information and kind of evidence.</summary>
    public CitationAnalysis ToAnalysis() => new(
        SelectedQuality.Value, SelectedInformation.Value, SelectedEvidence.Value);

    /// <summary>
    /// Accepts only the exact invariant yyyy-MM-dd form; any other form or wording gives null.
    /// </summary>
    private static DateOnly? ReadDay(string text) =>
        DateOnly.TryParseExact(text.Trim(), "yyyy-MM-dd",
            CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null;

    private WebLinkRow NewLink(Guid? id, string url, string type, string? label)
    {
        var row = new WebLinkRow(id, url, type, label);
        // Each row removes itself from Links when its Removed event fires.
        row.Removed += (_, _) => Links.Remove(row);
        return row;
    }

    /// <summary>
    /// True when the citation backs any fact besides the current one.
    /// </summary>
    public bool IsShared => OtherFacts > 0;

    public string SharedText => Texts.Citations.SharedWith(OtherFacts);

    [ObservableProperty, NotifyPropertyChangedFor(nameof(QualityHelp))]
    public partial TreeChoice<int?> SelectedQuality { get; set; }

    public string QualityHelp =>
        SelectedQuality.Value is { } q ? CitationQualities.Help(q) : Texts.Citations.QualityHelp;

    public IReadOnlyList<TreeChoice<int?>> Qualities { get; }

    /// <summary>What kind of information the line gave, empty when that was not said.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(InformationHelp))]
    public partial TreeChoice<string?> SelectedInformation { get; set; }

    /// <summary>
    /// Shows help for a known information code; the null choice and any unknown code fall back to
    /// the general text.
    /// </summary>
    public string InformationHelp => SelectedInformation.Value switch
    {
        "primary" => Texts.Citations.PrimaryHelp,
        "secondary" => Texts.Citations.SecondaryHelp,
        "indeterminate" => Texts.Citations.IndeterminateHelp,
        _ => Texts.Citations.InformationHelp
    };

    public IReadOnlyList<TreeChoice<string?>> InformationKinds { get; }

    /// <summary>What kind of evidence the line is.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(EvidenceHelp))]
    public partial TreeChoice<string?> SelectedEvidence { get; set; }

    /// <summary>
    /// Shows help for a known evidence code; the null choice and any unknown code fall back to the
    /// general text.
    /// </summary>
    public string EvidenceHelp => SelectedEvidence.Value switch
    {
        "direct" => Texts.Citations.DirectHelp,
        "indirect" => Texts.Citations.IndirectHelp,
        "negative" => Texts.Citations.NegativeHelp,
        _ => Texts.Citations.EvidenceHelp
    };

    public IReadOnlyList<TreeChoice<string?>> EvidenceKinds { get; }

    /// <summary>
    /// A linked citation already counts the current fact, so one is subtracted: Facts 3 while
    /// linked gives 2 others, and with no citation the result is 0.
    /// </summary>
    private int OtherFacts => (Existing ?? SelectedCitation?.Citation)?.Facts - (_isLinked ? 1 : 0) ?? 0;

    /// <summary>
    /// A blank accessed date is allowed; any text that ReadDay cannot parse yields the problem
    /// message and blocks confirm.
    /// </summary>
    public string? AccessedProblem => string.IsNullOrWhiteSpace(AccessedDate) || ReadDay(AccessedDate) is not null
        ? null
        : Texts.Citations.AccessedProblem;
    public bool HasAccessedProblem => AccessedProblem is not null;

    [ObservableProperty]
    public partial string InformantName { get; set; } = "";

    [ObservableProperty]
    public partial string InformantRelation { get; set; } = "";

    /// <summary>Whether the page really was written when the event happened.</summary>
    public IReadOnlyList<TreeChoice<bool?>> Recorded { get; }

    [ObservableProperty]
    public partial TreeChoice<bool?> SelectedRecorded { get; set; }

    public ObservableCollection<WebLinkRow> Links { get; } = new();

    /// <summary>The note written on a new citation.</summary>
    [ObservableProperty]
    public partial string Note { get; set; } = "";
}
