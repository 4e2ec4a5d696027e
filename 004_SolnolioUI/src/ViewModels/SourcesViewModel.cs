using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.Graph;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>The source catalog page.</summary>
public sealed partial class SourcesViewModel : ViewModelBase, IDisposable, IPagePanels, IListPlaces
{
    /// <summary>
    /// Null and empty mean the same here: use the highlighted row instead.
    /// </summary>
    private HashSet<Guid>? _selectedSourceIds;

    /// <summary>Takes the rows selected in the list for the transfer actions.</summary>
    public void SelectSources(IEnumerable<SourceRow> rows)
    {
        _selectedSourceIds = rows.Select(r => r.Id).ToHashSet();
        // The export texts and commands depend on the selection, so they are refreshed on every
        // change.
        UpdateTransfer();
    }

    /// <summary>Every selected source, or else the highlighted one.</summary>
    private List<SourceRow> SelectedSources
    {
        get
        {
            HashSet<Guid>? ids = _selectedSourceIds;
            // An empty or null selection falls back to the highlighted row. Selected ids that the
            // current list no longer shows are dropped, so the count can be lower than the number
            // of ids held.
            return ids is { Count: > 0 }
                ? SourceRows.Where(r => ids.Contains(r.Id)).ToList()
                : SelectedSource is null ? [] : [SelectedSource];
        }
    }

    /// <summary>The collection the open list holds, when exactly one.</summary>
    private CollectionRecord? CollectionToExport => SelectedView.Value == SourceView.Collections
        ? SelectedCollection?.Record
        : SelectedView.Value == SourceView.Sources && CollectionFilter is { Kind: ListFilterKind.One, Id: { } id }
            ? _catalog.Collections.FirstOrDefault(c => c.Id == id)
            : null;

    /// <summary>Export or import, when the catalog itself is shown.</summary>
    public bool ShowsExport => IsDatabaseOpen && SelectedView.Value is SourceView.Sources or SourceView.Collections;

    /// <summary>What the selected export will write.</summary>
    public string ExportSelectedText => Texts.Sources.ExportSelected(Math.Max(1, SelectedSources.Count));

    /// <summary>What the open list's export will write.</summary>
    public string ExportShownText => IsFiltered && SourceRows.Count != _catalog.Sources.Count
        ? Texts.Sources.ExportShown(SourceRows.Count)
        : Texts.Sources.ExportAll;

    /// <summary>What exporting the open collection will write.</summary>
    public string ExportCollectionText => CollectionToExport is { } record
        ? Texts.Sources.ExportCollectionNamed(record.Name)
        : Texts.Sources.ExportCollection;

    /// <summary>Export is offered when there is a collection to write.</summary>
    public bool CanExportCollection => CollectionToExport is not null;

    /// <summary>Exporting needs an open database and a dialog to ask for the file.</summary>
    private bool CanExport => IsDatabaseOpen && _fileDialogs?.Invoke() is not null;

    /// <summary>Export the selection needs sources on the screen.</summary>
    private bool CanExportSelected() => CanExport && IsSourcesView && SelectedSources.Count > 0;

    /// <summary>Export the shown sources needs sources on the screen.</summary>
    private bool CanExportShown() => CanExport && IsSourcesView && SourceRows.Count > 0;

    /// <summary>Export the collection needs one to write.</summary>
    private bool CanExportCollectionNow() => CanExport && CollectionToExport is not null;

    /// <summary>
    /// Unlike adding a census, importing from a file also needs a dialog to pick the file.
    /// </summary>
    private bool CanImport() => CanChange && _fileDialogs?.Invoke() is not null;

    /// <summary>Import is offered when this catalog can change — the census menu needs no file dialog.</summary>
    public bool CanImportAny => CanChange;

    /// <summary>Whether the catalog already holds every source in a census.</summary>
    public bool HasCensuses(CensusSet set)
    {
        // The ids are gathered into a set once, so checking every census source costs one lookup
        // each.
        HashSet<Guid> held = [.. _catalog.Sources.Select(s => s.Id)];
        return set.Sources.All(held.Contains);
    }

    /// <summary>The census in the menu, marked once added.</summary>
    public string CensusText(CensusSet set) => HasCensuses(set)
        ? Texts.Sources.CensusSetAdded(set.Name, set.FirstYear, set.LastYear, set.Sources.Count)
        : Texts.Sources.CensusSet(set.Name, set.FirstYear, set.LastYear, set.Sources.Count);

    /// <summary>
    /// The command stays enabled while even one census source is missing, so a partly added census
    /// can be completed. It is disabled once every source is held.
    /// </summary>
    private bool CanAddCensuses(CensusSet? set) => CanChange && set is not null && !HasCensuses(set);

    /// <summary>Adds a bundled census — and with it the repositories it copies from.</summary>
    [RelayCommand(CanExecute = nameof(CanAddCensuses))]
    private async Task AddCensuses(CensusSet? set)
    {
        if (set is null) return;
        SourceImportResult result;
        try
        {
            result = await _database.ImportSourcesAsync(
                set.Read(), Texts.SourcesHistory.AddedCensuses(set.Name));
        }
        catch (Exception e) when (e is InvalidOperationException or IOException or UnauthorizedAccessException)
        {
            // A failure stops the method before the success message, so only one dialog is ever
            // shown.
            await ShowErrorAsync(Texts.Sources.CensusesNotAdded, e.Message);
            return;
        }
        await ShowMessageAsync(Texts.Sources.CensusesAdded, ImportSummary(result));
    }

    /// <summary>Refreshes the transfer texts and commands.</summary>
    private void UpdateTransfer()
    {
        OnPropertyChanged(nameof(ShowsExport));
        OnPropertyChanged(nameof(ExportSelectedText));
        OnPropertyChanged(nameof(ExportShownText));
        OnPropertyChanged(nameof(ExportCollectionText));
        OnPropertyChanged(nameof(CanExportCollection));
        ExportSelectedCommand.NotifyCanExecuteChanged();
        ExportShownCommand.NotifyCanExecuteChanged();
        ExportCollectionCommand.NotifyCanExecuteChanged();
        ImportSourcesCommand.NotifyCanExecuteChanged();
        AddCensusesCommand.NotifyCanExecuteChanged();
        OnPropertyChanged(nameof(CanImportAny));
    }

    /// <summary>Exports the selected sources to one carrying file.</summary>
    [RelayCommand(CanExecute = nameof(CanExportSelected))]
    private Task ExportSelected()
    {
        List<SourceRow> selected = SelectedSources;
        return ExportAsync(
            [.. selected.Select(r => r.Id)], [],
            selected.Count == 1 ? selected[0].Title : Texts.Sources.SourcesFileName);
    }

    /// <summary>Exports every source the open list shows.</summary>
    [RelayCommand(CanExecute = nameof(CanExportShown))]
    private Task ExportShown() => ExportAsync([.. SourceRows.Select(r => r.Id)], [], Texts.Sources.SourcesFileName);

    /// <summary>Exports the open collection — and every source in it.</summary>
    [RelayCommand(CanExecute = nameof(CanExportCollectionNow))]
    private Task ExportCollection()
    {
        CollectionRecord? record = CollectionToExport;
        // The collection is read again at run time, and a null result ends quietly instead of
        // writing an empty file.
        return record is null ? Task.CompletedTask : ExportAsync([], [record.Id], record.Name);
    }

    /// <summary>Asks for the file, then writes the chosen sources and collections.</summary>
    private async Task ExportAsync(IReadOnlyCollection<Guid> sources, IReadOnlyCollection<Guid> collections, string name)
    {
        IFileDialogs? dialogs = _fileDialogs?.Invoke();
        if (dialogs is null) return;
        // Both FileName and the dialog can give back nothing. A cancelled dialog returns null and
        // ends the export without a message.
        string? path = await dialogs.SaveSourcesFileAsync(FileName(name) + ".json");
        if (path is null) return;
        try
        {
            SourceExportResult result = await _database.ExportSourcesAsync(sources, collections, path);
            // A successful export says nothing unless private sources were left out. Then the
            // message reports both the count written and the count withheld.
            if (result.Private > 0)
                await ShowMessageAsync(Texts.Sources.SourcesExported,
                    Texts.Sources.SourcesWereExported(result.Sources) + " " + Texts.Sources.PrivateLeftOut(result.Private));
        }
        catch (Exception e) when (e is InvalidOperationException or IOException or UnauthorizedAccessException)
        {
            await ShowErrorAsync(Texts.Sources.SourcesNotExported, e.Message);
        }
    }

    /// <summary>Asks for a carrying file, then adds the sources it brings — and files them.</summary>
    [RelayCommand(CanExecute = nameof(CanImport))]
    private async Task ImportSources()
    {
        IFileDialogs? dialogs = _fileDialogs?.Invoke();
        if (dialogs is null) return;
        string? path = await dialogs.PickSourcesFileAsync();
        if (path is null) return;
        SourceImportResult result;
        try
        {
            // FormatException is caught here as well as in the census path because this file comes
            // from outside the app and may not parse. Exceptions of any other type are not caught.
            result = await _database.ImportSourcesAsync(path, Texts.SourcesHistory.ImportedSources(Path.GetFileName(path)));
        }
        catch (Exception e) when (e is InvalidOperationException or IOException or UnauthorizedAccessException or FormatException)
        {
            await ShowErrorAsync(Texts.Sources.SourcesNotImported, e.Message);
            return;
        }
        await ShowMessageAsync(Texts.Sources.SourcesImported, ImportSummary(result));
    }

    /// <summary>What a census or a file brought, in words.</summary>
    public static string ImportSummary(SourceImportResult result)
    {
        // The first part is always present, so the summary is never empty, even when nothing was
        // added.
        List<string> parts =
        [
            result.Added == 0 ? Texts.Sources.NoSourcesAdded : Texts.Sources.SourcesAdded(result.Added),
        ];
        if (result.RepositoriesAdded > 0) parts.Add(Texts.Sources.RepositoriesAdded(result.RepositoriesAdded));
        if (result.Existing > 0) parts.Add(Texts.Sources.SourcesExisting(result.Existing));
        // One name is shown on its own. Several names are joined with commas.
        if (result.CollectionsAdded.Count > 0)
            parts.Add(result.CollectionsAdded.Count == 1
                ? Texts.Sources.NewCollection(result.CollectionsAdded[0])
                : Texts.Sources.NewCollections(Names(result.CollectionsAdded)));
        if (result.CollectionsJoined.Count > 0)
            parts.Add(result.CollectionsJoined.Count == 1
                ? Texts.Sources.PutInCollection(result.CollectionsJoined[0])
                : Texts.Sources.PutInCollections(Names(result.CollectionsJoined)));
        return string.Join(" ", parts);
    }

    private static string Names(IReadOnlyList<string> names) => string.Join(", ", names);

    /// <summary>A title made safe as a file name.</summary>
    private static string FileName(string name)
    {
        // The Windows-reserved characters are added to the platform's own set, so the same title
        // gives the same file name on every system.
        HashSet<char> invalid =
            [.. Path.GetInvalidFileNameChars(), .. (char[])['<', '>', ':', '"', '/', '\\', '|', '?', '*']];
        string safe = new([.. name.Select(c => invalid.Contains(c) || char.IsControl(c) ? ' ' : c)]);
        // Trimming before TrimEnd('.') lets a title ending in ". " lose its dot, and splitting
        // then rejoining squeezes runs of spaces. For example, "Parish: 1801?" becomes "Parish
        // 1801 " after replacement, then "Parish 1801".
        safe = string.Join(" ", safe.Trim().TrimEnd('.').Split(' ', StringSplitOptions.RemoveEmptyEntries));
        // A name made only of invalid characters or dots falls back to the generic file name.
        // Longer names are cut to 100 characters and trimmed again, so the cut never leaves a
        // trailing space.
        return safe.Length == 0
            ? Texts.Sources.SourcesFileName
            : safe.Length <= 100 ? safe : safe[..100].TrimEnd();
    }

    private Task ShowMessageAsync(string title, string message) => ShowErrorAsync(title, message);
}
