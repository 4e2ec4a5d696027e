using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

// The add/edit/delete/status/note behaviour of research tasks, shared by the screens that list
// them. Each action shows its prompts, writes the change with a history description and reports
// a failure in a dialog.
internal sealed class ResearchTaskActions
{
    private readonly IDatabaseService _database;
    // Marshals work that runs off the dispatcher back onto the UI thread.
    private readonly Action<Action> _onUiThread;
    // Shows a dialog and answers with whether it was confirmed.
    private readonly Func<DialogViewModel, Task<bool>> _showDialog;

    public ResearchTaskActions(
        IDatabaseService database,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>> showDialog)
    {
        _database = database;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
    }

    // The event types, loaded once on first need.
    private IReadOnlyList<EventTypeRecord>? _eventTypes;

    // An event type's name for its code, or the code itself when the types are not loaded or the
    // code is unknown.
    public Func<string, string> EventTypeName => code =>
        _eventTypes?.FirstOrDefault(t => t.Code == code)?.Name ?? code;

    /// <summary>
    /// The ??= keeps the first loaded list; a failed read leaves it null so the next call tries
    /// again.
    /// </summary>
    public async Task EnsureEventTypesAsync(CancellationToken cancellationToken = default) =>
        _eventTypes ??= await _database.ReadEventTypesAsync(cancellationToken).ConfigureAwait(false);

    // The links a task holds, as the rows the link section lists.
    public IEnumerable<TaskLinkRow> Rows(ResearchTaskEntry task, IReadOnlyDictionary<Guid, Core.Names.NameParts> names) =>
        task.Links.Select(l => new TaskLinkRow(l.EntityType, l.EntityId,
            ResearchTaskText.Link(l, names, EventTypeName),
            ResearchTaskText.PersonName(l, names))
        {
            PersonId = l.Persons.Count > 0 ? l.Persons[0] : null,
            WebLinks = l.WebLinks?.Select(w => new DetailLink(
                w.Url, string.IsNullOrWhiteSpace(w.Label) ? w.Url : w.Label.Trim(),
                WebLinkTypes.Name(w.Type))).ToArray()
                ?? Array.Empty<DetailLink>()
        });

    // Opens the add-task dialog and logs the task it creates. Returns the new task's id when one
    // was created, or null when the dialog was cancelled.
    public async Task<Guid?> AddAsync(IReadOnlyList<TaskLinkRow> links)
    {
        if (await SourcesAsync(Texts.Research.ErrorAdd) is not { } sources) return null;
        var dialog = new ResearchTaskDialogViewModel(
            null, links, PersonSearch, sources, SourceCitationsAsync)
        {
            Title = Texts.Research.AddTitle,
            ConfirmText = Texts.Common.Add,
        };
        // A cancelled dialog writes nothing and returns null, the same as a failed write, so
        // callers cannot tell the two apart.
        if (!await _showDialog(dialog))
            return null;
        try
        {
            // The history description names the task by the title the user entered.
            var id = await _database.AddResearchTaskAsync(dialog.ToInput(), Texts.ResearchHistory.Added(dialog.TaskTitle.Trim()));
            return id;
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Research.ErrorAdd, ex.Message);
            return null;
        }
    }

    // Opens the edit dialog for an open task and saves what it returns. Nothing happens when the
    // task is no longer open.
    public async Task EditAsync(Guid taskId)
    {
        // The catalog is read fresh, so a task closed or deleted since the list was shown is not
        // edited.
        var catalog = await _database.ReadResearchTasksAsync();
        // Only open tasks can be edited; a done or cancelled task is ignored here.
        var task = catalog.Tasks.FirstOrDefault(t => t.Id == taskId && t.IsOpen);
        if (task is null) return;
        await EnsureEventTypesAsync();
        // Stops when the event types could not be loaded, so the dialog never opens with link text
        // that falls back to raw codes.
        if (_eventTypes is null || await SourcesAsync(Texts.Research.ErrorOpen) is not { } sources) return;
        var dialog = new ResearchTaskDialogViewModel(
            task, Rows(task, catalog.Names).ToArray(), PersonSearch, sources, SourceCitationsAsync)
        {
            Title = Texts.Research.EditTitle,
            ConfirmText = Texts.Common.Save
        };
        if (!await _showDialog(dialog)) return;
        if (dialog.DeleteRequested)
        {
            await DeleteAsync(task);
            return;
        }
        try
        {
            // The history entry is worded as a change and names the task by its edited title.
            await _database.UpdateResearchTaskAsync(task.Id, dialog.ToInput(), Texts.ResearchHistory.Changed(dialog.TaskTitle.Trim()));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Research.ErrorSave, ex.Message);
        }
    }

    public async Task DeleteAsync(ResearchTaskEntry task)
    {
        var dialog = new MessageDialogViewModel
        {
            IsUndoable = true,
            Title = Texts.Research.DeleteTitle,
            Message = Texts.Research.DeleteMessage(task.Title),
            ConfirmText = Texts.Common.Delete,
            IsDestructive = true
        };
        // The task is deleted only after confirmation; the dialog marks the step as undoable.
        if (!await _showDialog(dialog)) return;
        try
        {
            await _database.DeleteResearchTaskAsync(task.Id,
                Texts.ResearchHistory.Deleted(task.Title));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Research.ErrorDelete, ex.Message);
        }
    }

    // Logs a task for a suggested gap. Returns the new task's id, or null when it could not be
    // logged.
    public async Task<Guid?> MakeTaskAsync(ResearchSuggestionRow suggestion)
    {
        try
        {
            // Logged under the person and gap key with fixed defaults: to do, medium priority, no
            // links.
            var id = await _database.AddResearchGapTaskAsync(suggestion.PersonId, suggestion.Gap.Key,
                new ResearchTaskInput(suggestion.Title, "", "todo", "medium", "", Array.Empty<ResearchTaskLinkInput>()),
                Texts.ResearchHistory.Added(suggestion.Title));
            return id;
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Research.ErrorAdd, ex.Message);
            return null;
        }
    }

    // Decides a suggestion no: logs a cancelled task under its key so it stops being suggested.
    public async Task DismissAsync(ResearchSuggestionRow suggestion)
    {
        try
        {
            // The cancelled task is stored under the gap's key like a real one, so the gap is
            // recorded as decided; a failure leaves it undecided and it can be dismissed again.
            await _database.AddResearchGapTaskAsync(suggestion.PersonId, suggestion.Gap.Key,
                new ResearchTaskInput(suggestion.Title, "", "cancelled", "low", "", Array.Empty<ResearchTaskLinkInput>()),
                Texts.ResearchHistory.Dismissed(suggestion.Title));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Research.ErrorDismiss, ex.Message);
        }
    }

    public Task SetStatusAsync(ResearchTaskEntry task, string status) =>
        SetStatusAsync(task.Id, task.Title, task.Status, status);

    public async Task SetStatusAsync(Guid taskId, string title, string current, string status)
    {
        // Choosing the status a task already has writes nothing, so no history entry is logged for
        // a change that did not happen.
        if (current == status) return;
        try
        {
            await _database.SetResearchTaskStatusAsync(taskId, status,
                StatusDescription(title, status));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Research.ErrorChange, ex.Message);
        }
    }

    // Opens the note dialog in add mode and appends the note it returns to the task.
    public async Task AddNoteAsync(ResearchTaskEntry task)
    {
        var dialog = new NoteDialogViewModel(null, false, "research task", onTask: true)
        {
            Title = Texts.Research.AddNote,
            ConfirmText = Texts.Common.Add
        };
        if (!await _showDialog(dialog)) return;
        // The input is read before the write, so a failure shows its error without reopening the
        // dialog and the entered note is lost.
        var input = dialog.ToInput();
        try
        {
            await _database.AddTaskNoteAsync(task.Id, input,
                Texts.ResearchHistory.AddedNote(NoteTypes.Kind(input.Type), task.Title));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Research.ErrorNoteAdd, ex.Message);
        }
    }

    // Opens the note dialog over an existing note and saves the edit or, on request, removes the
    // note.
    public async Task EditNoteAsync(ResearchTaskEntry task, NoteRecord note)
    {
        var dialog = new NoteDialogViewModel(note, false, "research task", onTask: true)
        {
            Title = Texts.Research.EditNoteTitle(NoteTypes.Kind(note.Type)),
            ConfirmText = Texts.Common.Save
        };
        if (!await _showDialog(dialog)) return;
        // The history kind for delete comes from the stored note's type, while an update uses the
        // type chosen in the dialog.
        var kind = NoteTypes.Kind(note.Type);
        try
        {
            // The delete branch returns before ToInput, so a note the user asked to remove is
            // never also saved with the dialog's edits.
            if (dialog.DeleteRequested)
            {
                // A shared note answers differently: its copies on the other records stay, so it is
                // removed from this task, not deleted.
                var shared = note.SharedWith > 0;
                var confirm = new MessageDialogViewModel
                {
                    IsUndoable = true,
                    Title = shared ? Texts.Research.RemoveNoteTitle(kind) : Texts.Research.DeleteNoteTitle(kind),
                    Message = shared
                        ? Texts.Research.RemoveNoteMessage(kind, task.Title)
                        : Texts.Research.DeleteNoteMessage(kind, task.Title),
                    ConfirmText = shared ? Texts.Common.Remove : Texts.Common.Delete,
                    IsDestructive = true
                };
                // Declining the confirmation leaves the note as it was and still returns, so no
                // update is written for a delete that was called off.
                if (await _showDialog(confirm))
                    await _database.DeleteTaskNoteAsync(task.Id, note.Id,
                        shared ? Texts.ResearchHistory.RemovedNote(kind, task.Title)
                            : Texts.ResearchHistory.DeletedNote(kind, task.Title));
                return;
            }
            var input = dialog.ToInput();
            await _database.UpdateTaskNoteAsync(task.Id, note.Id, input,
                Texts.ResearchHistory.ChangedNote(NoteTypes.Kind(input.Type), task.Title));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // The error title follows DeleteRequested, so a failure during removal reads as a
            // delete failure and any other failure as a save failure.
            await ShowErrorAsync(dialog.DeleteRequested ? Texts.Research.ErrorNoteDelete : Texts.Research.ErrorNoteSave,
                ex.Message);
        }
    }

    // Copies a note to another task chosen from the catalog. Returns the target task's id, or null
    // when nothing was copied.
    public async Task<Guid?> CopyNoteAsync(
        ResearchTaskEntry task, NoteRecord note, ResearchTaskCatalog catalog)
    {
        var kind = NoteTypes.Kind(note.Type);
        var dialog = new CopyNoteDialogViewModel(
            task, catalog.Tasks, catalog.Names, EventTypeName)
        {
            Title = Texts.Research.CopyNoteTitle(kind),
            ConfirmText = Texts.Research.CopyNoteConfirm
        };
        // A false or unanswered dialog and a confirmed one with no task selected both end here, so
        // nothing is copied or logged without a chosen target.
        if (await _showDialog(dialog) is not true || dialog.Selected is not { } target) return null;
        try
        {
            await _database.CopyNoteToTaskAsync(note.Id, target.Id,
                Texts.ResearchHistory.CopiedNote(kind, target.Title));
            return target.Id;
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Research.ErrorNoteCopy, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Any status other than the four named ones is logged as waiting, so a new status value gets
    /// the waiting description until it has its own case.
    /// </summary>
    private static Phrase StatusDescription(string title, string status) => status switch
    {
        "done" => Texts.ResearchHistory.MarkedDone(title),
        "cancelled" => Texts.ResearchHistory.Cancelled(title),
        "todo" => Texts.ResearchHistory.Reopened(title),
        "in_progress" => Texts.ResearchHistory.MarkedInProgress(title),
        _ => Texts.ResearchHistory.MarkedWaiting(title)
    };

    // The dialogs' lookups: a person search over the database, and the sources and citations
    // read from it.
    private PersonSearchViewModel PersonSearch(Action<PersonOption> choose)
        => new(_database, _onUiThread, choose);

    private async Task<IReadOnlyList<CitationRecord>> SourceCitationsAsync(Guid sourceId)
    {
        try
        {
            // On failure the dialog gets an empty list, so a source whose citations cannot be read
            // looks like one with none.
            return await _database.ReadSourceCitationsAsync(sourceId);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Research.ErrorCitations, ex.Message);
            return Array.Empty<CitationRecord>();
        }
    }

    private async Task<IReadOnlyList<SourceListEntry>?> SourcesAsync(string failure)
    {
        try
        {
            // Null, not an empty list, signals a read failure so the dialog can tell it apart from
            // a database with no sources.
            return (await _database.ReadSourcesAsync()).Sources;
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(failure, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// An empty cancel text leaves the error dialog with only its confirm button.
    /// </summary>
    private Task ShowErrorAsync(string title, string message) => _showDialog(new MessageDialogViewModel
    {
        Title = title,
        Message = message,
        CancelText = ""
    });
}
