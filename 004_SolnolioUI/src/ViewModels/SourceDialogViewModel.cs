/*
 * Holds the editable state of a source dialog and turns it into a SourceInput. The constructor
 * seeds every field from the existing record, or leaves it blank when adding. Choice lists begin
 * with a null-valued "not set" or "none" entry, which is the fallback when nothing matches.
 * Coverage rows, link rows and chosen collections live in observable collections, and each row
 * removes itself when it raises Removed. ToInput reads all of this back when the dialog confirms,
 * while Delete only sets DeleteRequested and closes.
 */
using System.Collections.ObjectModel;
using Solnolio.Core.Dates;
using Solnolio.Core.Records;
using Solnolio.Core.Localization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// View model for the add/edit source dialog: classification, the first holding's repository and
/// call number, publisher (shown only when the source already has one), coverage, links and collections.
/// </summary>
public sealed partial class SourceDialogViewModel : DialogViewModel
{
    /// <summary>
    /// These four values are kept only to hand to each SourceCoverageRow built by NewCoverage, so
    /// added rows parse and format dates the same way as loaded rows.
    /// </summary>
    private readonly IReadOnlyList<EventTypeRecord> _eventTypes;
    private readonly DateInputParser? _parser;
    private readonly DateFormatter? _dates;
    private readonly bool _normalizeDates;

    public SourceDialogViewModel(SourceRecord? existing, IReadOnlyList<RepositoryRecord> repositories,
        IReadOnlyList<CollectionRecord> collections, IReadOnlyList<string> knownTypes, IReadOnlyList<EventTypeRecord> eventTypes,
        DateInputParser? parser = null, DateFormatter? dates = null, bool normalizeDates = false)
    {
        Existing = existing;
        _eventTypes = eventTypes;
        _parser = parser;
        _dates = dates;
        _normalizeDates = normalizeDates;
        KnownTypes = knownTypes;

        SourceTitle = existing?.Title ?? "";
        ShortTitle = existing?.Abbreviation ?? "";
        Author = existing?.Author ?? "";
        Publication = existing?.Publication ?? "";
        Publisher = existing?.Publisher ?? "";
        // Fixed once here, so the publisher field never appears while adding; ToInput then passes
        // Existing?.Publisher, which is null on add.
        ShowsPublisher = !string.IsNullOrWhiteSpace(existing?.Publisher);
        Type = existing?.Type ?? "";
        Agency = existing?.Agency ?? "";

        var classes = new List<TreeChoice<string>> { new(null, Texts.SourceDialogs.NotSet) };
        classes.AddRange(SourceClassifications.All.Select(c => new TreeChoice<string>(c, SourceClassifications.Name(c))));
        Classifications = classes;
        // A null or unknown classification matches the leading entry, or falls back to index 0, so
        // SelectedClassification is never null.
        SelectedClassification = Classifications.FirstOrDefault(c => c.Value == existing?.Classification) ?? Classifications[0];

        // Only the first holding is edited; the rest are just counted, e.g. 3 holdings give
        // OtherHoldings 2, and none give Math.Max(0, -1) = 0.
        var holding = existing?.Holdings.FirstOrDefault();
        var repos = new List<RepositoryChoice> { new(null, Texts.Common.None) };
        repos.AddRange(repositories.Select(r => new RepositoryChoice(r.Id, r.Name)));
        Repositories = repos;
        SelectedRepository = Repositories.FirstOrDefault(r => r.Id == holding?.RepositoryId) ?? Repositories[0];
        CallNumber = holding?.CallNumber ?? "";
        OtherHoldings = Math.Max(0, (existing?.Holdings.Count ?? 0) - 1);

        foreach (var c in existing?.Coverage ?? [])
        {
            Coverage.Add(NewCoverage(c));
        }

        foreach (var l in existing?.Links ?? [])
        {
            Links.Add(NewLink(l.Id, l.Url, l.Type, l.Label));
        }

        // Assigned collections are taken from this list, so both lists hold the same instances; an
        // assigned id missing from the supplied collections is dropped without notice.
        _allCollections = collections.Select(c => new CollectionChoice(c.Id, c.Name)).ToList();
        foreach (var chosen in existing?.Collections ?? [])
        {
            var match = _allCollections.FirstOrDefault(c => c.Id == chosen.Id);
            if (match is not null)
            {
                Collections.Add(match);
            }
        }

        // AvailableCollections is computed on each read, so its change must be raised by hand; the
        // adds above happen before this handler is attached.
        Collections.CollectionChanged += (_, _) => OnPropertyChanged(nameof(AvailableCollections));
    }

    /// <summary>The source being edited, or null when adding.</summary>
    public SourceRecord? Existing { get; }

    public bool IsEdit => Existing is not null;

    public bool IsAdd => Existing is null;

    public override bool IsResizable => true;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string SourceTitle { get; set; }

    [ObservableProperty]
    public partial string ShortTitle { get; set; }

    [ObservableProperty]
    public partial string Author { get; set; }

    [ObservableProperty]
    public partial string Publication { get; set; }

    [ObservableProperty]
    public partial string Publisher { get; set; }

    public bool ShowsPublisher { get; }

    [ObservableProperty]
    public partial string Type { get; set; }

    public IReadOnlyList<string> KnownTypes { get; }

    public IReadOnlyList<TreeChoice<string>> Classifications { get; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ClassificationHelp))]
    public partial TreeChoice<string> SelectedClassification { get; set; }

    /// <summary>
    /// A null or unrecognised value falls through to the general help text.
    /// </summary>
    public string ClassificationHelp => SelectedClassification.Value switch
    {
        "original" => Texts.SourceDialogs.OriginalHelp,
        "derivative" => Texts.SourceDialogs.DerivativeHelp,
        "authored" => Texts.SourceDialogs.AuthoredHelp,
        _ => Texts.SourceDialogs.ClassificationHelp,
    };

    public IReadOnlyList<RepositoryChoice> Repositories { get; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasRepository))]
    public partial RepositoryChoice SelectedRepository { get; set; }

    /// <summary>Whether a repository is chosen; the "None" entry has no id.</summary>
    public bool HasRepository => SelectedRepository?.Id is not null;

    [ObservableProperty]
    public partial string CallNumber { get; set; }

    public int OtherHoldings { get; }

    public bool HasOtherHoldings => OtherHoldings > 0;

    public string OtherHoldingsText => Texts.SourceDialogs.OtherHoldings(OtherHoldings);

    [ObservableProperty]
    public partial string Agency { get; set; }

    public ObservableCollection<SourceCoverageRow> Coverage { get; } = [];

    public ObservableCollection<WebLinkRow> Links { get; } = [];

    public ObservableCollection<CollectionChoice> Collections { get; } = [];

    /// <summary>Collections the source has not been assigned to yet, for the add picker.</summary>
    public IReadOnlyList<CollectionChoice> AvailableCollections => _allCollections.Where(c => !Collections.Contains(c)).ToList();

    public bool HasAnyCollection => _allCollections.Count > 0;

    [ObservableProperty]
    public partial CollectionChoice? CollectionToAdd { get; set; }

    private readonly List<CollectionChoice> _allCollections;

    /// <summary>
    /// Adds the picked collection and resets the picker to null; that reset calls this method again
    /// with null, which does nothing. A collection already chosen is ignored and stays selected.
    /// </summary>
    partial void OnCollectionToAddChanged(CollectionChoice? value)
    {
        if (value is not null && !Collections.Contains(value))
        {
            Collections.Add(value);
            CollectionToAdd = null;
        }
    }

    /// <summary>Free-text note, passed on only when adding.</summary>
    [ObservableProperty]
    public partial string Note { get; set; } = "";

    /// <summary>
    /// Delete closes with true just as confirming does, so the caller reads this flag to tell the
    /// two apart.
    /// </summary>
    public bool DeleteRequested { get; private set; }

    [RelayCommand]
    private void AddCoverage() => Coverage.Add(NewCoverage(null));

    [RelayCommand]
    private void AddLink() => Links.Add(NewLink(null, "", "image"));

    [RelayCommand]
    private void RemoveCollection(CollectionChoice? choice)
    {
        if (choice is not null)
        {
            Collections.Remove(choice);
        }
    }

    [RelayCommand]
    private void Delete()
    {
        // Deleting makes sense only for a source that already exists, so this is a no-op while
        // adding.
        if (!IsEdit)
        {
            return;
        }

        DeleteRequested = true;
        Close(true);
    }

    /// <summary>
    /// SourceTitle carries NotifyCanExecuteChangedFor, so this is re-checked on every title edit.
    /// </summary>
    protected override bool CanConfirm() => !string.IsNullOrWhiteSpace(SourceTitle);

    public SourceInput ToInput()
    {
        // Choosing the "None" entry yields no repository input, and the call number is then
        // dropped too.
        SourceRepositoryInput? repo = SelectedRepository.Id is { } id ? new(id, CallNumber) : null;

        return new(
            SourceTitle,
            ShortTitle,
            Author,
            Publication,
            ShowsPublisher ? Publisher : Existing?.Publisher,
            Type,
            SelectedClassification.Value,
            Agency,
            repo,
            [.. Coverage.Select(c => c.ToInput()).Where(c => c is not null).Select(c => c!)],
            [.. Links.Where(l => !string.IsNullOrWhiteSpace(l.Url)).Select(l => l.ToInput())],
            [.. Collections.Select(c => c.Id)],
            // Only an add passes the note on.
            IsAdd ? Note : null);
    }

    private SourceCoverageRow NewCoverage(SourceCoverageRecord? existing)
    {
        // Every row gets the same event types and date settings, whether it was loaded or newly
        // added.
        var row = new SourceCoverageRow(existing, _eventTypes, _parser, _dates, _normalizeDates);
        // The lambda captures this row, so Removed takes exactly that row out of Coverage.
        row.Removed += (_, _) => Coverage.Remove(row);

        return row;
    }

    /// <summary>
    /// AddLink passes a null id and an "image" type, which marks the link as new rather than
    /// loaded.
    /// </summary>
    private WebLinkRow NewLink(Guid? id, string url, string type, string? label = null)
    {
        var row = new WebLinkRow(id, url, type, label);
        row.Removed += (_, _) => Links.Remove(row);

        return row;
    }
}
