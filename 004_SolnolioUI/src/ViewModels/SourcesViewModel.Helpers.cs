/*
 * Handles the sources page's add and edit commands, the details-panel width, and the generated
 * property-change hooks of the view model. The research-task, citation and note actions open
 * dialogs through _showDialog and do nothing when it is null. Note changes are written with a
 * history text to _database, and only InvalidOperationException or IOException is turned into an
 * error dialog. Selection hooks store the chosen row's id, remember the selection and reload
 * details, but skip all of that while _applying is set. Filter hooks reapply the filters on every
 * change.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Avalonia.Media;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Solnolio.Core.Localization;

using Solnolio.Core.Dates;

using Solnolio.Core.Names;

using Solnolio.Core.Records;

using Solnolio.Core.Text;

using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Browses citations, sources, repositories, and source collections. A citations page links to sources, and a source page lists its citations.
/// </summary>
public sealed partial class SourcesViewModel : ViewModelBase, IDisposable, IPagePanels, IListPlaces
{
    [RelayCommand] private Task AddTask()
    {
        if (_showDialog is null) return Task.CompletedTask;
        // A citation is labelled with CitationName only when its Page is non-empty, and otherwise
        // with its source title. Any other details type gives no link, so the command finishes
        // without opening a dialog.
        TaskLinkRow? link = Details switch
        {
            SourceDetails source => new TaskLinkRow("source", source.Record.Id, source.Record.Title),
            CitationDetails citation => new TaskLinkRow("citation", citation.Record.Id,
                !string.IsNullOrEmpty(citation.Record.Page) ? Texts.Sources.CitationName(citation.Record.SourceTitle, citation.Record.Page) : citation.Record.SourceTitle),
            _ => null
        };
        return link is null ? Task.CompletedTask
            : new ResearchTaskActions(_database, _onUiThread, _showDialog).AddAsync([link]);
    }

    private async Task AddCitationAsync(Guid? sourceId)
    {
        // The editing context is built only after both checks pass, and it is finished before
        // AddAsync is called.
        if (CanChange && _showDialog is not null)
            await CitationEdits.AddAsync(_database, _showDialog, sourceId, await CitationEditingAsync());
    }

    private async Task<CitationEditing> CitationEditingAsync()
    {
        PersonalKnowledgeChoice? personal = null;
        // If the personal-knowledge lookup fails with one of the two caught exception types,
        // personal stays null and citation editing still opens.
        try { personal = await CitationEdits.PersonalAsync(_database, _people?.Me, _catalog); }
        catch (Exception exception) when (exception is InvalidOperationException or IOException) { }
        var sources = SourceChoice.Of(_catalog.Sources);
        Func<DialogViewModel, Task<bool>> dialog = _showDialog ?? (_ => Task.FromResult(false));
        // Media stays null unless a nested-dialog callback exists, because the media view model
        // needs it.
        var nested = _showNestedDialog;
        return new CitationEditing(sources, dialog, Dates: _datePreferences.Formatter,
            NormalizeDates: _datePreferences.NormalizesTypedDates,
            PersonSearch: choose => new PersonSearchViewModel(_database, _onUiThread, choose), Personal: personal,
            Media: nested is null ? null
                : () => new EditorMediaViewModel(_database, _thumbnails, _onUiThread, nested, _fileDialogs,
                    _datePreferences.Formatter));
    }

    [RelayCommand] private Task AddNote()
        => Details is SourceDetails details ? EditNoteAsync(details.Record, null) : Task.CompletedTask;

    [RelayCommand] private Task EditNote(DetailNote note)
    {
        // The note is looked up again by Id in the current record. A row whose note is no longer
        // on the selected source does nothing.
        if (Details is SourceDetails details && note is not null
            && details.Record.Notes.FirstOrDefault(n => n.Id == note.Id) is { } existing)
            return EditNoteAsync(details.Record, existing);
        return Task.CompletedTask;
    }

    private async Task EditNoteAsync(SourceRecord source, NoteRecord? existing)
    {
        if (!CanChange || _showDialog is null) return;
        var dialog = new NoteDialogViewModel(existing, false, "source", null, false)
        {
            Title = existing is null ? Texts.Sources.AddNote : Texts.Sources.EditNote(NoteTypes.Kind(existing.Type)),
            ConfirmText = existing is null ? Texts.Common.Add : Texts.Common.Save
        };
        if (!await _showDialog(dialog)) return;
        // Errors of the two caught types become a NoteNotSaved error dialog, and any other
        // exception propagates to the caller.
        try
        {
            // Deleting asks for a second, destructive confirmation. Its message names the sharing
            // when SharedWith > 0, and the method returns so nothing is saved after a delete.
            if (dialog.DeleteRequested && existing is not null)
            {
                var kind = NoteTypes.Kind(existing.Type);
                var confirm = new MessageDialogViewModel
                {
                    IsUndoable = true,
                    Title = Texts.Sources.DeleteNoteTitle(kind),
                    Message = existing.SharedWith > 0
                        ? Texts.Sources.DeleteSharedNoteMessage(kind, source.Title)
                        : Texts.Sources.DeleteNoteMessage(kind, source.Title),
                    ConfirmText = Texts.Common.Delete,
                    IsDestructive = true
                };
                if (await _showDialog(confirm))
                    await _database.DeleteSourceNoteAsync(source.Id, existing.Id,
                        Texts.SourcesHistory.DeletedNote(kind, source.Title));
                return;
            }
            var input = dialog.ToInput();
            // The kind in the history text comes from the edited input, since the dialog may have
            // changed the note's type.
            var newKind = NoteTypes.Kind(input.Type);
            if (existing is null) await _database.AddSourceNoteAsync(source.Id, input, Texts.SourcesHistory.AddedNote(newKind, source.Title));
            else await _database.UpdateSourceNoteAsync(source.Id, existing.Id, input, Texts.SourcesHistory.ChangedNote(newKind, source.Title));
        }
        catch (Exception exception) when (exception is InvalidOperationException or IOException)
        { await ShowErrorAsync(Texts.Sources.NoteNotSaved, exception.Message); }
    }

    /// <summary>Sizes the details panel by dragging its inside edge.</summary>
    public void ResizeDetails(double width)
        => DetailsWidth = _settings.DetailsWidth = ClampDetailsWidth(width);

    /// <summary>Restores the details panel to its sensible default width.</summary>
    public void ResetDetailsWidth() => ResizeDetails(360);

    /// <summary>
    /// ResizeDetails writes the result to both the live width and the settings. For example, 900
    /// becomes 720, 100 becomes 280, and NaN or an infinity falls back to 360.
    /// </summary>
    private static double ClampDetailsWidth(double width)
        => double.IsFinite(width) ? Math.Clamp(width, 280, 720) : 360;

    /// <summary>
    /// When there is no dialog host, a completed task is returned so callers can always await the
    /// result.
    /// </summary>
    private Task ShowErrorAsync(string title, string message)
        => _showDialog?.Invoke(new MessageDialogViewModel { Title = title, Message = message, ConfirmText = Texts.Common.Ok, CancelText = "" }) ?? Task.CompletedTask;

    /// <summary>
    /// The field is passed by ref so the caller's slot is updated: the previous source is cancelled
    /// and then replaced with a fresh one.
    /// </summary>
    private static CancellationTokenSource Replace(ref CancellationTokenSource? current)
    {
        Cancel(ref current);
        current = new CancellationTokenSource();
        return current;
    }

    private static void Cancel(ref CancellationTokenSource? current)
    {
        current?.Cancel();
        current = null;
    }

    partial void OnSelectedViewChanged(SourceViewChoice value)
    {
        // The view is saved as the lowercase name of its value.
        _settings.View = value.Value.ToString().ToLowerInvariant();
        OnPropertyChanged(nameof(PersonsTip));
        ApplyFilters(reloadDetails: true);
        EnsureCitations();
    }

    partial void OnSelectedCitationChanged(CitationRow? value)
    {
        // This guard keeps selections changed during a filter pass from overwriting the remembered
        // ids or reloading details.
        if (_applying) return;
        _citationId = value?.Id;
        RememberSelection();
        LoadDetails();
    }

    partial void OnSelectedSourceChanged(SourceRow? value)
    {
        if (_applying) return;
        _sourceId = value?.Id;
        RememberSelection();
        LoadDetails();
        // Source and collection selections also refresh the transfer state. Citation and
        // repository selections do not.
        UpdateTransfer();
    }

    partial void OnSelectedRepositoryChanged(RepositoryRow? value)
    {
        if (_applying) return;
        _repositoryId = value?.Id;
        RememberSelection();
        LoadDetails();
    }

    partial void OnSelectedCollectionChanged(CollectionRow? value)
    {
        if (_applying) return;
        _collectionId = value?.Id;
        RememberSelection();
        LoadDetails();
        UpdateTransfer();
    }

    partial void OnDetailsChanged(ViewModelBase value)
    {
        if (value is SourceDetails source)
        {
            // The source is the media target, and each of its citations is passed in the list
            // beside it.
            DetailsMedia.Show(new MediaLinkTarget("source", source.Record.Id), source.Record.Title,
                [.. source.Record.Citations.Select(c => new MediaLinkTarget("citation", c.Id))], true, false);
        }
        else if (value is CitationDetails citation)
        {
            // Here only a null Page falls back to the source title, and an empty Page still goes
            // through CitationName.
            string? page = citation.Record.Page;
            var title = page is not null ? Texts.Sources.CitationName(citation.Record.SourceTitle, page) : citation.Record.SourceTitle;
            DetailsMedia.Show(new MediaLinkTarget("citation", citation.Record.Id), title, null, true, false);
        }
        else DetailsMedia.Clear();
    }

    partial void OnShowDetailsChanged(bool value)
    {
        // The panel state is saved only when _remembers is set, but details reload in every case.
        if (_remembers) { _settings.ShowDetails = value; _pane.RememberPanel(PagePanel.Right, value); }
        LoadDetails();
    }

    partial void OnShowFiltersChanged(bool value)
    {
        if (_remembers) { _settings.ShowFilters = value; _pane.RememberPanel(PagePanel.Left, value); }
    }

    partial void OnSearchTextChanged(string value) => ApplyFilters();

    partial void OnRepositoryFilterChanged(ListFilter value) => ApplyFilters();

    partial void OnCollectionFilterChanged(ListFilter value) => ApplyFilters();

    partial void OnSourceFilterChanged(SourceFilterChoice? value) => ApplyFilters();

    partial void OnSourceFilterTextChanged(string value)
    {
        // Typing text that no longer matches the chosen source's title drops that choice.
        if (SourceFilter is { } filter && value != filter.Title)
        {
            // The previous flag value is restored instead of false, so a change made inside an
            // outer pass keeps that pass's guard. The filters are then applied with the typed
            // text.
            var previous = _applying;
            _applying = true;
            SourceFilter = null;
            _applying = previous;
        }
        ApplyFilters();
    }

    partial void OnFromYearChanged(string value) => ApplyFilters();

    partial void OnToYearChanged(string value) => ApplyFilters();

    partial void OnOnlyPersonsChanged(bool value)
    {
        // Citations are ensured before filtering here, and after filtering in
        // OnSelectedViewChanged.
        EnsureCitations();
        ApplyFilters();
    }
}
