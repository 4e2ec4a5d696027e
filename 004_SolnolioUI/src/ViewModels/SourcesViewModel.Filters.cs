/*
 * Rebuilds and applies the Sources page's filters and keeps the pane's saved state in step with
 * them. BuildFilters rebuilds the type, repository, collection and cited-source choices from the
 * catalogue. It carries over either a pending saved arrangement in _restore, which it takes once
 * and clears, or the picks already made. ApplyFilters recomputes the rows of the selected view and
 * reselects the remembered ids. It then writes the filters and selection back to the pane and
 * reloads the detail pane when that pane no longer matches the list. The _applying flag makes
 * ApplyFilters return at once while either method is setting properties.
 */
using System.Collections.Concurrent;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>The Sources section: sources, repositories and collections on one page.</summary>
public sealed partial class SourcesViewModel : ViewModelBase, IDisposable, IPagePanels, IListPlaces
{
    /// <summary>
    /// Writes the four remembered ids under fixed list keys, but only while _remembers is set. A
    /// null id is passed on as it is.
    /// </summary>
    private void RememberSelection()
    {
        if (!_remembers) return;
        _pane.RememberSelected("sources", _sourceId);
        _pane.RememberSelected("citations", _citationId);
        _pane.RememberSelected("repositories", _repositoryId);
        _pane.RememberSelected("collections", _collectionId);
    }

    /// <summary>
    /// Scroll places are kept per list name by the pane, so this view model only hands them
    /// through.
    /// </summary>
    public SavedListPlace ListPlace(string list) => _pane.ListPlace(list);

    public void RememberScroll(string list, double x, double y) => _pane.RememberScroll(list, x, y);

    /// <summary>The filters by what the catalogue holds.</summary>
    private void BuildFilters()
    {
        // The narrowing that was open before returns with the data: a restored value with
        // nothing left in the catalogue to narrow by becomes all the sources again.
        SavedSourceFilters? restore = _restore;
        _restore = null;
        // A pending saved arrangement wins over the current checks. Type names compare
        // case-insensitively in the current culture, so "Book" and "BOOK" select the same filter.
        var types = (restore?.Types ?? TypeFilters.Where(t => t.IsChecked).Select(t => t.Key!)).ToHashSet(StringComparer.CurrentCultureIgnoreCase);
        bool noType = restore?.NoType ?? TypeFilters.Any(t => t.IsChecked && t.Key is null);
        // Types are trimmed and grouped without regard to case. For example, "Book" and " book "
        // make one filter with a count of 2, keyed by the spelling seen first.
        var extra = _catalog.Sources.Where(s => !string.IsNullOrWhiteSpace(s.Type))
            .GroupBy(s => s.Type!.Trim(), StringComparer.CurrentCultureIgnoreCase)
            .Select(g => new SourceTypeFilter(g.Key, g.Key, g.Count()))
            .OrderBy(t => t.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
        int unspecified = _catalog.Sources.Count(s => string.IsNullOrWhiteSpace(s.Type));
        // The "no type" entry is added only beside at least one real type. If every source lacks a
        // type, there are no type filters at all.
        if (unspecified > 0 && extra.Count > 0)
        {
            extra.Add(new SourceTypeFilter(null, Texts.Sources.NoType, unspecified));
        }
        foreach (var filter in extra)
        {
            // Fresh filter objects are made on each build, so the checked state is copied over. A
            // handler is hooked up so that each later toggle reapplies the filters.
            filter.IsChecked = filter.Key is null ? noType : types.Contains(filter.Key);
            filter.PropertyChanged += (_, _) => ApplyFilters();
        }
        TypeFilters = extra;
        // With a saved arrangement, a placeholder built from its id and its "none" flag stands in
        // for the current choice. Only kind and id are compared when it is matched against the
        // rebuilt list below.
        ListFilter repository = restore is null ? RepositoryFilter : Saved(restore.RepositoryId, restore.NoRepository);
        RepositoryFilters =
        [
            AllRepositories,
            .. _catalog.Repositories.Select(r => new ListFilter(ListFilterKind.One, r.Id, r.Name)),
            NoRepository,
        ];
        _applying = true;
        // If the chosen repository no longer exists, nothing matches and the filter falls back to
        // all repositories.
        RepositoryFilter = RepositoryFilters.FirstOrDefault(f => f.Kind == repository?.Kind && f.Id == repository?.Id) ?? AllRepositories;
        ListFilter collection = restore is null ? CollectionFilter : Saved(restore.CollectionId, restore.NoCollection);
        CollectionFilters =
        [
            AllCollections,
            .. _catalog.Collections.Select(c => new ListFilter(ListFilterKind.One, c.Id, c.Name)),
            NoCollection,
        ];
        CollectionFilter = CollectionFilters.FirstOrDefault(f => f.Kind == collection?.Kind && f.Id == collection?.Id) ?? AllCollections;
        Guid? sourceId = restore is null ? SourceFilter?.Id : restore.SourceId;
        // Only sources with at least one citation are offered, sorted by title.
        SourceFilters = [.. _catalog.Sources.Where(s => s.Citations > 0).Select(s => new SourceFilterChoice(s.Id, s.Title, s.Citations))
            .OrderBy(s => s.Title, StringComparer.CurrentCultureIgnoreCase)];
        // A remembered source that has lost all its citations is no longer offered, so the filter
        // clears. The typed text is replaced only when the source is found.
        SourceFilter = sourceId is null ? null : SourceFilters.FirstOrDefault(s => s.Id == sourceId);
        if (SourceFilter is { } source)
        {
            SourceFilterText = source.Title;
        }
        _applying = false;
    }

    /// <summary>
    /// An id takes precedence over the "none" flag, and neither gives "all". The name is left empty
    /// because matching ignores it.
    /// </summary>
    private static ListFilter Saved(Guid? id, bool none) =>
        new(id is not null ? ListFilterKind.One : none ? ListFilterKind.None : ListFilterKind.All, id, "");

    /// <summary>Keeps the arrangement of the filters; one equal to the empty arrangement is kept as none.</summary>
    private void RememberFilters()
    {
        if (!_remembers) return;
        SavedSourceFilters? restore = _restore;
        var filters = new SavedSourceFilters
        {
            Search = SearchText,
            Types = restore?.Types ?? [.. TypeFilters.Where(t => t.IsChecked && t.Key is not null).Select(t => t.Key!)],
            NoType = restore?.NoType ?? TypeFilters.Any(t => t.IsChecked && t.Key is null),
            RepositoryId = restore is null ? RepositoryFilter?.Id : restore.RepositoryId,
            NoRepository = restore?.NoRepository ?? RepositoryFilter?.Kind == ListFilterKind.None,
            CollectionId = restore is null ? CollectionFilter?.Id : restore.CollectionId,
            NoCollection = restore?.NoCollection ?? CollectionFilter?.Kind == ListFilterKind.None,
            FromYear = FromYear.Trim(),
            ToYear = ToYear.Trim(),
            SourceId = restore is null ? SourceFilter?.Id : restore.SourceId,
            SourceText = SourceFilterText,
            OnlyPersons = OnlyPersons,
        };
        // An arrangement equal to a fresh default is stored as null, so untouched filters leave
        // nothing saved.
        SavedSourceFilters? stored = filters.SameAs(new SavedSourceFilters()) ? null : filters;
        // The pane is written only when the stored value actually differs from what it holds.
        if (stored is null ? _pane.SourceFilters is not null : !stored.SameAs(_pane.SourceFilters))
        {
            _pane.SourceFilters = stored;
        }
    }

    private void ApplyFilters(bool reloadDetails = false)
    {
        if (_applying) return;
        // Words are split on spaces with empty entries dropped, so a search of only spaces gives
        // no words.
        string[] words = SearchText.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        _applying = true;
        switch (SelectedView.Value)
        {
            case SourceView.Repositories:
                RepositoryRows = [.. _catalog.Repositories.Where(r => Matches(words, r.Name, r.Type, r.Address, r.Description)).Select(r => new RepositoryRow(r))];
                OnPropertyChanged(nameof(RepositoryRows));
                // The remembered id reselects its row. If the filters hide that row, the selection
                // becomes null, while _repositoryId itself is left unchanged here.
                SelectedRepository = RepositoryRows.FirstOrDefault(r => r.Id == _repositoryId);
                break;
            case SourceView.Collections:
                CollectionRows = [.. _catalog.Collections.Where(c => Matches(words, c.Name, c.Description)).Select(c => new CollectionRow(c))];
                OnPropertyChanged(nameof(CollectionRows));
                SelectedCollection = CollectionRows.FirstOrDefault(c => c.Id == _collectionId);
                break;
            case SourceView.Citations:
                // Until citations are loaded, the citation view is empty.
                CitationRows = _citations is { } c ? CitationRowsOf(c, words) : [];
                OnPropertyChanged(nameof(CitationRows));
                SelectedCitation = CitationRows.FirstOrDefault(c => c.Id == _citationId);
                break;
            default:
                // When filtering by persons, sources are limited to those cited by a fact that
                // concerns the chosen persons. If citations are not loaded, the set is empty and
                // every source is hidden. A null set means no limit.
                HashSet<Guid>? cited = FiltersByPersons
                    ? _citations?.Citations.Where(c => c.Facts.Any(f => f.Concerns(_persons!))).Select(c => c.SourceId).ToHashSet() ?? []
                    : null;
                IEnumerable<SourceRow> rows = _catalog.Sources.Where(s => (cited is null || cited.Contains(s.Id)) && SourceMatches(s, words)).Select(s => new SourceRow(s));
                SourceRows = [.. Sorted(rows)];
                OnPropertyChanged(nameof(SourceRows));
                SelectedSource = SourceRows.FirstOrDefault(s => s.Id == _sourceId);
                break;
        }
        // The flag is cleared before the notifications and the saving steps, so changes they cause
        // can apply the filters again.
        _applying = false;
        OnPropertyChanged(nameof(Heading));
        OnPropertyChanged(nameof(IsEmpty));
        OnPropertyChanged(nameof(EmptyText));
        OnPropertyChanged(nameof(IsFiltered));
        RememberFilters();
        RememberSelection();
        UpdateTransfer();
        // The detail pane is loaded again when asked, or when it no longer shows
        // what the list selects.
        if (reloadDetails || !DetailsFollowSelection())
        {
            LoadDetails();
        }
    }

    /// <summary>Whether the detail pane shows what the list selects now.</summary>
    private bool DetailsFollowSelection()
    {
        // Hidden details never need reloading.
        if (!ShowDetails) return true;
        Guid? shown = Details switch
        {
            SourceDetails d => d.Record.Id,
            RepositoryDetails d => d.Record.Id,
            CollectionDetails d => d.Record.Id,
            CitationDetails d => d.Record.Id,
            _ => null,
        };
        Guid? selected = SelectedView.Value switch
        {
            SourceView.Repositories => SelectedRepository?.Id,
            SourceView.Collections => SelectedCollection?.Id,
            SourceView.Citations => SelectedCitation?.Id,
            _ => SelectedSource?.Id,
        };
        // The shown and selected ids must be equal. When something is shown, the kind of details
        // must also belong to the current view. For example, source details showing id X are stale
        // in the repository view even if a repository happens to have id X.
        return shown == selected && (shown is null || Details is SourceDetails == (SelectedView.Value == SourceView.Sources)
            && (Details is not RepositoryDetails || SelectedView.Value == SourceView.Repositories)
            && (Details is not CitationDetails || SelectedView.Value == SourceView.Citations)
            && (Details is not CollectionDetails || SelectedView.Value == SourceView.Collections));
    }

    /// <summary>Whether a source's record lines and its repository hold <paramref name="words"/>,
    /// and whether it is kept by its type, its holding repository and the years it covers.</summary>
    private bool SourceMatches(SourceListEntry source, string[] words) =>
        Matches(words, source.Title, source.Abbreviation, source.Author, source.Type, source.RepositoryName, source.CallNumber)
        && SourceFiltersMatch(source) && YearsMatch(source.FromYear, source.ToYear);

    /// <summary>Whether the wanted years, when there are any, touch the years covered;
    /// a record that gives none only with none asked for.</summary>
    private bool YearsMatch(int? first, int? last)
    {
        // With no bound asked for, every record passes.
        int? from = Year(FromYear), to = Year(ToYear);
        if (from is null && to is null) return true;
        // A record giving no years passes only when no bound is asked, which the line above
        // already settled.
        if (first is null && last is null) return false;
        // A missing first or last year leaves that side open. For example, 1850 with no last year
        // and a "from" of 1900 is kept, since the end counts as int.MaxValue. The span 1800 to
        // 1820 with a "from" of 1830 is dropped.
        int covered = first ?? int.MinValue, end = last ?? int.MaxValue;
        return (from is null || end >= from) && (to is null || covered <= to);
    }

    /// <summary>The citation rows that the filters keep, by source, then by date and page.</summary>
    private List<CitationRow> CitationRowsOf(CitationCatalog catalog, string[] words)
    {
        Dictionary<Guid, SourceListEntry> sources = _catalog.Sources.ToDictionary(s => s.Id);
        DateFormatter formatter = _datePreferences.Formatter;
        // A chosen source id takes precedence over the typed source text. The text is used only
        // when no source is chosen.
        Guid? source = SourceFilter?.Id;
        string text = SourceFilterText.Trim();
        var rows = new List<CitationRow>();
        foreach (CitationListEntry c in catalog.Citations)
        {
            // Citations whose source is missing from the catalogue are skipped. The year is
            // DateSort divided by 10000, so 18500312 gives 1850. An undated citation gives null
            // and is dropped whenever a year bound is set.
            if (!sources.TryGetValue(c.SourceId, out SourceListEntry? theSource) || !SourceFiltersMatch(theSource)
                || (source is { } id ? c.SourceId != id : text.Length > 0 && !theSource.Title.Contains(text, StringComparison.CurrentCultureIgnoreCase))
                || !YearsMatch(c.DateSort / 10000, c.DateSort / 10000) || (FiltersByPersons && !c.Facts.Any(f => f.Concerns(_persons!))))
            {
                continue;
            }
            // The support text is built before the search so that words can match the facts'
            // wording as well.
            string support = SupportsText(catalog, c);
            if (Matches(words, c.SourceTitle, c.Page, c.InformantName, support))
            {
                rows.Add(new CitationRow(c, formatter.Format(c.DateValue, c.DatePhrase), support));
            }
        }
        // Sorting is by source title, then dated citations before undated ones (false sorts
        // first), then by date, then by page.
        return [.. rows.OrderBy(r => r.SourceTitle, StringComparer.CurrentCultureIgnoreCase).ThenBy(r => !r.Entry.DateSort.HasValue).ThenBy(r => r.Entry.DateSort).ThenBy(r => r.Entry.Page, StringComparer.CurrentCultureIgnoreCase)];
    }

    /// <summary>The first two facts the citation supports, those about the chosen persons first, put into words.</summary>
    private string SupportsText(CitationCatalog catalog, CitationListEntry citation)
    {
        // When filtering by persons, facts about the chosen persons move to the front; true sorts
        // first when descending. The ordering is stable, so the original order holds within each
        // group.
        IReadOnlyList<CitedFact> facts = FiltersByPersons
            ? [.. citation.Facts.OrderByDescending(f => f.Concerns(_persons!))]
            : citation.Facts;
        List<string> texts = [.. facts.Take(2).Select(f => FactText(catalog, f))];
        // With five facts, the first two are joined by "; " and FactsAndMore is given 3 for the
        // rest.
        return facts.Count <= 2 ? string.Join("; ", texts) : Texts.Sources.FactsAndMore(string.Join("; ", texts), facts.Count - 2);
    }

    /// <summary>
    /// A principal whose name is not in the catalogue is written as an unknown person.
    /// </summary>
    private string FactText(CitationCatalog catalog, CitedFact fact) => FactSentence(fact, fact.Principals.Select(id =>
        catalog.Names.TryGetValue(id, out NameParts name) ? PersonText.Name(name) : Texts.Sources.UnknownPerson));
}
