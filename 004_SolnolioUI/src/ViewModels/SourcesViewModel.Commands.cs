/*
 * Builds the detail panels for a loaded source or repository and runs the sources page's commands:
 * panel toggles, sorting, filter resets, jumps to linked records, and adding, editing, copying and
 * deleting repositories, collections, sources and citations. Groups of filter writes are wrapped
 * in _applying being set true then false, and ApplyFilters is called once afterwards. Each change
 * first goes through _showDialog, which returns whether the user confirmed, and then through
 * _database. InvalidOperationException and IOException from the database are caught and shown
 * through ShowErrorAsync. Ids of newly created records are kept in _sourceId, _repositoryId or
 * _collectionId.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The source list for one open database.
/// </summary>
public sealed partial class SourcesViewModel : ViewModelBase, IDisposable, IPagePanels, IListPlaces
{
    /// <summary>Fields, citations, notes, and links for a loaded source.</summary>
    private SourceDetails SourceDetailsOf(SourceRecord record, IReadOnlyList<CitationMerge> identical, IReadOnlyList<CitationPair> likely)
    {
        // The formatter is read once, so every date in this panel, including coverage lines and
        // citation rows, is formatted by the same instance.
        var dates = _datePreferences.Formatter;
        // Fields appear in the order they are added, and Add drops any blank value, so the panel
        // lists only the fields that are filled in.
        var fields = new List<DetailField>();
        Add(fields, Texts.Sources.FieldShortTitle, record.Abbreviation);
        Add(fields, Texts.Sources.FieldAuthor, record.Author);
        Add(fields, Texts.Common.Type, record.Type);
        // A missing classification passes null, which Add skips, rather than a name for an empty
        // value.
        Add(fields, Texts.Sources.FieldClassification, record.Classification is { } classification ? SourceClassifications.Name(classification) : null);
        Add(fields, Texts.Sources.FieldPublication, record.Publication);
        Add(fields, Texts.Sources.FieldPublisher, record.Publisher);
        // Each holding becomes one line, "Name · CallNumber", or just the name when the call
        // number is blank; two holdings give two lines, and none gives null so the field is left
        // out.
        Add(fields, Texts.Common.Repository,
            record.Holdings.Count == 0 ? null : string.Join('\n', record.Holdings.Select(h =>
                string.IsNullOrWhiteSpace(h.CallNumber) ? h.RepositoryName : h.RepositoryName + " · " + h.CallNumber)));
        // One line per coverage entry, built by CoverageText; an empty coverage list leaves the
        // field out.
        Add(fields, Texts.Sources.FieldRecords,
            record.Coverage.Count == 0 ? null : string.Join('\n', record.Coverage.Select(c => CoverageText(c, dates))));
        Add(fields, Texts.Sources.FieldAgency, record.Agency);
        Add(fields, Texts.Common.Collections,
            record.Collections.Count == 0 ? null : string.Join(", ", record.Collections.Select(c => c.Name)));

        // A citation with a blank page shows the NoPageGiven text instead of an empty cell, and
        // its date is formatted from both the value and the phrase.
        var citations = record.Citations.Select(c => new DetailCitation(
            c.Id,
            string.IsNullOrWhiteSpace(c.Page) ? Texts.Sources.NoPageGiven : c.Page,
            dates.Format(c.DateValue, c.DatePhrase),
            Texts.Sources.FactCount(c.Facts))).ToList();

        // The last flag is true only when SharedWith is above zero.
        var notes = record.Notes.Select(n => new DetailNote(n.Id, NoteTypes.Name(n.Type), n.Text, n.SharedWith > 0)).ToList();
        // The duplicate check works on the catalog's list entry for this id; if the source is not
        // in that list, no duplicate is offered, and otherwise only the first likely match is
        // kept.
        var listed = _catalog.Sources.FirstOrDefault(s => s.Id == record.Id);
        var duplicate = listed is null
            ? null
            : SourceDuplicates.LikelySame(listed, _catalog.Sources).FirstOrDefault();
        return new SourceDetails(record, fields, Links(record.Links), citations, notes, identical, likely, duplicate);
    }

    /// <summary>
    /// The event types, date, and place a source covers, joined in one line.
    /// </summary>
    private string CoverageText(SourceCoverageRecord coverage, DateFormatter dates)
    {
        // An event type the translation table does not know keeps its code
        // rather than vanishing from the summary.
        var eventTypes = coverage.EventTypes
            .Select(code => _eventTypes?.FirstOrDefault(t => t.Code == code)?.Name ?? code);
        // Blank parts are dropped before joining, so codes and a place with no date give "Birth,
        // Death · Town" with no empty segment between them.
        var parts = new[] { string.Join(", ", eventTypes), dates.Format(coverage.DateValue, coverage.DatePhrase), coverage.Place };
        return string.Join(" · ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));
    }

    /// <summary>
    /// Builds the repository panel in the same way as the source panel, with blank fields left out
    /// and only the first likely duplicate from the catalog's repositories kept.
    /// </summary>
    private RepositoryDetails RepositoryDetailsOf(RepositoryRecord record)
    {
        var fields = new List<DetailField>();
        Add(fields, Texts.Common.Type, record.Type);
        Add(fields, Texts.Common.Address, record.Address);
        Add(fields, Texts.Sources.FieldPhone, record.Phone);
        Add(fields, Texts.Sources.FieldEmail, record.Email);
        Add(fields, Texts.Common.Description, record.Description);
        var duplicate = SourceDuplicates.LikelySame(record, _catalog.Repositories).FirstOrDefault();
        return new RepositoryDetails(record, fields, Links(record.Links), duplicate);
    }

    /// <summary>Detail rows for a record's web links; a link without a label shows its address.</summary>
    private static IReadOnlyList<DetailLink> Links(IReadOnlyList<WebLinkRecord> links) => [.. links.Select(l =>
        new DetailLink(l.Url, string.IsNullOrWhiteSpace(l.Label) ? l.Url : l.Label, WebLinkTypes.Name(l.Type)))];

    /// <summary>
    /// The value is trimmed before it is stored, and a value that is null, empty or only whitespace
    /// adds no row.
    /// </summary>
    private static void Add(List<DetailField> fields, string label, string? value)
    {
        if (!string.IsNullOrWhiteSpace(value)) fields.Add(new DetailField(label, value.Trim()));
    }

    /// <summary>
    /// Each of these commands flips its flag, so invoking it twice returns the panel to where it
    /// was.
    /// </summary>
    [RelayCommand] private void ToggleDetails() => ShowDetails = !ShowDetails;
    [RelayCommand] private void ToggleFilters() => ShowFilters = !ShowFilters;

    /// <summary>
    /// The left panel is the filter pane and the right panel is the details pane; all three
    /// IPagePanels members here return true.
    /// </summary>
    bool IPagePanels.ToggleLeftPanel()
    {
        ToggleFilters();
        return true;
    }

    bool IPagePanels.ToggleRightPanel()
    {
        ToggleDetails();
        return true;
    }

    /// <summary>
    /// Unlike the toggle, this only opens the filter pane and never closes it.
    /// </summary>
    bool IPagePanels.RevealSearch()
    {
        ShowFilters = true;
        return true;
    }

    [RelayCommand]
    private void SortBy(SourceSort column)
    {
        // Clicking the current column flips the direction, while a new column resets it: choosing
        // Citations starts descending, and any other column starts ascending.
        if (Sort == column) SortDescending = !SortDescending;
        else
        {
            Sort = column;
            // Counts read most naturally most-first; names and times are ascending.
            SortDescending = column == SourceSort.Citations;
        }

        // The column is saved as its lowercase enum name, so SourceSort.Citations is stored as
        // "citations".
        _settings.Sort = Sort.ToString().ToLowerInvariant();
        _settings.SortDescending = SortDescending;
        ApplyFilters();
    }

    [RelayCommand]
    private void ClearFilters()
    {
        // Every filter is reset between setting _applying and clearing it, and ApplyFilters then
        // runs once at the end.
        _applying = true;
        SearchText = "";
        foreach (var type in TypeFilters) type.IsChecked = false;
        RepositoryFilter = AllRepositories;
        CollectionFilter = AllCollections;
        SourceFilter = null;
        SourceFilterText = "";
        FromYear = "";
        ToYear = "";
        OnlyPersons = false;
        _applying = false;
        ApplyFilters();
    }

    // ---- Linked records -----------------------------------------------------

    [RelayCommand]
    private void OpenPerson(Guid personId)
    {
        // The record is handed to the pane before the section is switched to Person.
        _pane.ShowRecord(personId);
        _pane.Section = AppSection.Person;
    }

    [RelayCommand]
    private void ShowRepositorySources(Guid repositoryId)
    {
        ShowSourcesWhere(repository: repositoryId);
    }

    [RelayCommand]
    private void ShowCollectionSources(Guid collectionId)
    {
        ShowSourcesWhere(collection: collectionId);
    }

    [RelayCommand]
    private void ShowSourceCitations(Guid sourceId)
    {
        // ClearFilters runs first so the source filter is the only one left; it ends with its own
        // ApplyFilters call.
        ClearFilters();
        _applying = true;
        // An id missing from SourceFilters leaves SourceFilter null and the text empty, so the
        // citations list is then not narrowed to any source.
        SourceFilter = SourceFilters.FirstOrDefault(s => s.Id == sourceId);
        SourceFilterText = SourceFilter?.Title ?? "";
        _applying = false;

        // Views must contain a Citations entry, since First throws when nothing matches.
        var citations = Views.First(v => v.Value == SourceView.Citations);
        // The filters are re-run here only when the selected view stays the same.
        if (SelectedView != citations) SelectedView = citations;
        else ApplyFilters();
    }

    /// <summary>
    /// Lands on one source in the sources list, with the filters cleared so
    /// its row is there.
    /// </summary>
    [RelayCommand]
    private void OpenSource(Guid sourceId)
    {
        // The target id is stored before the filters are reset and the view is switched.
        _sourceId = sourceId;
        // No repository or collection filter is set, so the source is listed
        // whichever it belongs to.
        ShowSourcesWhere();
    }

    private void ShowSourcesWhere(Guid? repository = null, Guid? collection = null)
    {
        ClearFilters();
        _applying = true;
        if (repository is { } repositoryId)
        {
            // An id with no matching filter entry falls back to all repositories rather than
            // leaving the filter empty.
            RepositoryFilter = RepositoryFilters.FirstOrDefault(f => f.Id == repositoryId) ?? AllRepositories;
        }

        if (collection is { } collectionId)
        {
            CollectionFilter = CollectionFilters.FirstOrDefault(f => f.Id == collectionId)
                ?? AllCollections;
        }

        _applying = false;

        // Repositories and collections hold no citations; whichever is open,
        // the way back into its sources is the sources list.
        var sources = Views[0];
        if (SelectedView != sources) SelectedView = sources;
        else ApplyFilters();
    }

    /// <summary>
    /// Changes need both a dialog callback and an open database.
    /// </summary>
    private bool CanChange => _showDialog is not null && IsDatabaseOpen;

    /// <summary>
    /// Checks the selection that belongs to the open view; any view not named here, Sources
    /// included, uses SelectedSource.
    /// </summary>
    private bool HasSelection => SelectedView.Value switch
    {
        SourceView.Repositories => SelectedRepository is not null,
        SourceView.Collections => SelectedCollection is not null,
        SourceView.Citations => SelectedCitation is not null,
        _ => SelectedSource is not null,
    };

    private bool CanEditSelected() => CanChange && HasSelection;

    /// <summary>Adds the kind of record the open view is of.</summary>
    [RelayCommand]
    private Task Add() => SelectedView.Value switch
    {
        SourceView.Repositories => EditRepositoryAsync(null),
        SourceView.Collections => EditCollectionAsync(null),
        SourceView.Citations => AddCitationAsync(null),
        _ => EditSourceAsync(null),
    };

    /// <summary>
    /// The when guards re-read the selection as the command runs, and if it has been cleared the
    /// command does nothing and returns a completed task. Repositories and collections pass the
    /// whole record, while sources and citations pass an id.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanEditSelected))]
    private Task Edit() => SelectedView.Value switch
    {
        SourceView.Repositories when SelectedRepository is { } row => EditRepositoryAsync(row.Record),
        SourceView.Collections when SelectedCollection is { } row => EditCollectionAsync(row.Record),
        SourceView.Sources when SelectedSource is { } row => EditSourceAsync(row.Id),
        SourceView.Citations when SelectedCitation is { } row => EditCitationAsync(row.Id),
        _ => Task.CompletedTask,
    };

    /// <summary>
    /// Sources are deleted by list entry because the confirmation message needs the entry's title
    /// and counts.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanEditSelected))]
    private Task Delete() => SelectedView.Value switch
    {
        SourceView.Repositories when SelectedRepository is { } row => DeleteRepositoryAsync(row.Record),
        SourceView.Collections when SelectedCollection is { } row => DeleteCollectionAsync(row.Record),
        SourceView.Sources when SelectedSource is { } row => DeleteSourceAsync(row.Entry),
        SourceView.Citations when SelectedCitation is { } row => DeleteCitationAsync(row.Id),
        _ => Task.CompletedTask,
    };

    /// <summary>
    /// Copying is offered only in the sources view with a source selected.
    /// </summary>
    private bool CanCopy() => CanChange && IsSourcesView && SelectedSource is not null;

    /// <summary>
    /// Copies the selected source and opens the copy's editor.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCopy))]
    private async Task Copy()
    {
        // CanCopy is checked again and the selection captured once, so the copy uses the row that
        // was selected when the command started.
        if (!CanCopy() || SelectedSource is not { } source) return;
        Guid copy;
        try
        {
            // The history text names the title of the source being copied.
            copy = await _database.CopySourceAsync(source.Id, Texts.SourcesHistory.CopiedSource(source.Title));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Sources.SourceNotCopied, ex.Message);
            return;
        }
        // Land on the copy before opening it.
        _sourceId = copy;
        await EditSourceAsync(copy);
    }

    private async Task DeleteSourceAsync(SourceListEntry source)
    {
        if (_showDialog is null) return;

        // The message follows the counts. With 0 citations the plain message is used whatever the
        // fact count; (3, 0) gives the citations-only message; (1, 4) gives the
        // single-citation-with-facts message; (3, 4) gives the message naming both counts.
        var citationCount = source.Citations;
        var factCount = source.Facts;
        var detail = (citationCount, factCount) switch
        {
            (0, _) => Texts.Sources.DeleteSourceMessage(source.Title),
            _ when factCount == 0 => Texts.Sources.DeleteSourceWithCitations(source.Title, citationCount),
            (1, _) => Texts.Sources.DeleteSourceWithCitationFacts(source.Title, factCount),
            _ => Texts.Sources.DeleteSourceWithCitationsFacts(source.Title, citationCount, factCount),
        };
        // The dialog is marked undoable and destructive and uses the Delete label on its confirm
        // button.
        var dialog = new MessageDialogViewModel
        {
            IsUndoable = true,
            Title = Texts.Sources.DeleteSourceTitle,
            Message = detail,
            ConfirmText = Texts.Common.Delete,
            IsDestructive = true,
        };
        // A false result means the user cancelled, and nothing is deleted.
        if (!await _showDialog(dialog)) return;
        try
        {
            await _database.DeleteSourceAsync(source.Id, Texts.SourcesHistory.DeletedSource(source.Title));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Sources.SourceNotDeleted, ex.Message);
        }
    }

    private async Task EditRepositoryAsync(RepositoryRecord? existing)
    {
        if (!CanChange || _showDialog is null) return;

        // Type suggestions come from existing repositories, trimmed, de-duplicated and sorted
        // ignoring case, so " Archive" and "archive" become one entry.
        var types = _catalog.Repositories
            .Select(r => r.Type)
            .Where(t => !string.IsNullOrWhiteSpace(t))
            .Select(t => t.Trim())
            .Distinct(StringComparer.CurrentCultureIgnoreCase)
            .Order(StringComparer.CurrentCultureIgnoreCase)
            .ToList();
        var dialog = new RepositoryDialogViewModel(existing, types)
        {
            Title = existing is null ? Texts.Sources.AddRepository : Texts.Sources.EditRepository,
            ConfirmText = existing is null ? Texts.Common.Add : Texts.Common.Save,
        };
        if (!await _showDialog(dialog)) return;
        // A delete chosen from inside the editor goes through the usual delete path, which asks
        // for confirmation again; for a new record the flag is ignored.
        if (dialog.DeleteRequested && existing is not null)
        {
            await DeleteRepositoryAsync(existing);
            return;
        }

        var input = dialog.ToInput();
        // The trimmed name is used only in the history text.
        var name = input.Name.Trim();
        try
        {
            if (existing is null)
            {
                var repository = await _database.AddRepositoryAsync(input, Texts.SourcesHistory.AddedRepository(name));
                // The new repository's id is kept once the add succeeds.
                _repositoryId = repository;
            }
            else
            {
                await _database.UpdateRepositoryAsync(existing.Id, input, Texts.SourcesHistory.ChangedRepository(name));
            }
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // The error title shows whether an add or a save failed.
            await ShowErrorAsync(existing is null ? Texts.Sources.RepositoryNotAdded : Texts.Sources.RepositoryNotSaved, ex.Message);
        }
    }

    private async Task DeleteRepositoryAsync(RepositoryRecord repository)
    {
        if (_showDialog is null) return;

        // Here Sources is a count, and a repository with none gets the shorter message.
        var detail = repository.Sources == 0
            ? Texts.Sources.DeleteRepositoryMessage(repository.Name)
            : Texts.Sources.DeleteRepositoryWithSources(repository.Name, repository.Sources);
        var dialog = new MessageDialogViewModel
        {
            IsUndoable = true,
            Title = Texts.Sources.DeleteRepositoryTitle,
            Message = detail,
            ConfirmText = Texts.Common.Delete,
            IsDestructive = true,
        };
        if (!await _showDialog(dialog)) return;
        try
        {
            await _database.DeleteRepositoryAsync(repository.Id, Texts.SourcesHistory.DeletedRepository(repository.Name));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Sources.RepositoryNotDeleted, ex.Message);
        }
    }

    private async Task EditCollectionAsync(CollectionRecord? existing)
    {
        // Same flow as the repository editor, without a list of type suggestions.
        if (!CanChange || _showDialog is null) return;

        var dialog = new CollectionDialogViewModel(existing)
        {
            Title = existing is null ? Texts.Sources.AddCollection : Texts.Sources.EditCollection,
            ConfirmText = existing is null ? Texts.Common.Add : Texts.Common.Save,
        };
        if (!await _showDialog(dialog)) return;
        if (dialog.DeleteRequested && existing is not null)
        {
            await DeleteCollectionAsync(existing);
            return;
        }

        var input = dialog.ToInput();
        var name = input.Name.Trim();
        try
        {
            if (existing is null)
            {
                var collection = await _database.AddCollectionAsync(input, Texts.SourcesHistory.AddedCollection(name));
                // The new collection's id is kept once the add succeeds.
                _collectionId = collection;
            }
            else
            {
                await _database.UpdateCollectionAsync(existing.Id, input, Texts.SourcesHistory.ChangedCollection(name));
            }
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(existing is null ? Texts.Sources.CollectionNotAdded : Texts.Sources.CollectionNotSaved, ex.Message);
        }
    }

    private async Task DeleteCollectionAsync(CollectionRecord collection)
    {
        if (_showDialog is null) return;

        // A collection holds its sources as a list, so its count decides the message.
        var detail = collection.Sources.Count == 0
            ? Texts.Sources.DeleteCollectionMessage(collection.Name)
            : Texts.Sources.DeleteCollectionWithSources(collection.Name, collection.Sources.Count);
        var dialog = new MessageDialogViewModel
        {
            IsUndoable = true,
            Title = Texts.Sources.DeleteCollectionTitle,
            Message = detail,
            ConfirmText = Texts.Common.Delete,
            IsDestructive = true,
        };
        if (!await _showDialog(dialog)) return;
        try
        {
            await _database.DeleteCollectionAsync(collection.Id, Texts.SourcesHistory.DeletedCollection(collection.Name));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Sources.CollectionNotDeleted, ex.Message);
        }
    }

    /// <summary>Opens the citation a row of the cited source's list stands for.</summary>
    [RelayCommand]
    private Task EditCitation(DetailCitation? row) => row is null
        ? Task.CompletedTask
        : EditCitationAsync(row.Id);

    private async Task DeleteCitationAsync(Guid citationId)
    {
        // The citation is read fresh before CitationEdits asks about deleting it.
        if (!CanChange || _showDialog is null) return;

        // A null result has already been reported by ReadCitationAsync, so this just stops.
        if (await ReadCitationAsync(citationId) is not { } citation) return;
        await CitationEdits.DeleteAsync(_database, _showDialog, citation);
    }

    /// <summary>The citation, or null -- a stale id, or the database refusing.</summary>
    private async Task<CitationRecord?> ReadCitationAsync(Guid citationId)
    {
        try
        {
            // A missing citation and a database error both show CitationNotOpened and end with
            // null; only the detail text differs.
            if (await _database.ReadCitationAsync(citationId) is { } citation) return citation;

            await ShowErrorAsync(Texts.Sources.CitationNotOpened, Texts.SourceMessages.CitationGone);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Sources.CitationNotOpened, ex.Message);
        }

        return null;
    }

    private async Task EditCitationAsync(Guid citationId)
    {
        // Reads the citation as ReadCitationAsync does, with the same two error messages, before
        // loading the editing data and opening the editor.
        if (!CanChange || _showDialog is null) return;

        CitationRecord? citation;
        try
        {
            citation = await _database.ReadCitationAsync(citationId);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Sources.CitationNotOpened, ex.Message);
            return;
        }

        if (citation is null)
        {
            await ShowErrorAsync(Texts.Sources.CitationNotOpened, Texts.SourceMessages.CitationGone);
            return;
        }

        // CitationEditingAsync is awaited only after the citation has been read successfully.
        await CitationEdits.EditAsync(_database, _showDialog, citation, await CitationEditingAsync());
    }

    /// <summary>Records a use of the cited source.</summary>
    [RelayCommand]
    private Task AddCitation()
    {
        // The details shown are the source being cited against.
        return Details is not SourceDetails source
            ? Task.CompletedTask
            : AddCitationAsync(source.Record.Id);
    }
}
