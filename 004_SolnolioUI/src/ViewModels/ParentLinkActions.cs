using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Records = Solnolio.Core.Records;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.UI.Services;
using System.Linq;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Edits a parent of one person, carrying the link's fact citations along.
/// Removing the parent is its own dialog.
/// </summary>
internal sealed class ParentLinkActions
{
    private IDatabaseService _database;
    private Action<Action> _onUiThread;
    private Func<DialogViewModel, Task<bool>> _showDialog;
    private Func<DialogViewModel, Task<bool>> _showNested;
    private Func<Func<DialogViewModel, Task<bool>>, Task<CitationEditing>> _citationEditing;

    public ParentLinkActions(
        IDatabaseService database,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>> showDialog,
        Func<DialogViewModel, Task<bool>> showNested,
        Func<Func<DialogViewModel, Task<bool>>, Task<CitationEditing>> citationEditing)
    {
        _database = database;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        _showNested = showNested;
        _citationEditing = citationEditing;
    }

    /// <summary>
    /// Reads the link fresh, then shows the dialog; nothing is written unless something differs
    /// from what was read.
    /// </summary>
    public async Task EditAsync(Guid parentId, Guid childId)
    {
        Records.ParentLinkRecord? link;
        FactCitationsViewModel citations;
        try
        {
            link = await _database.ReadParentLinkAsync(parentId, childId);
            // The link's citations are edited in dialogs opened above the link's own.
            citations = new FactCitationsViewModel(link?.Citations, await _citationEditing(_showNested));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Links.NotOpened, ex.Message);
            return;
        }

        // A link removed since the list was shown reads back as null and ends with an error
        // message, not a dialog.
        if (link is null)
        {
            await ShowErrorAsync(Texts.Links.NotOpened, Texts.Links.NoLongerLinked);
            return;
        }

        var dialog = new ParentLinkDialogViewModel(link, citations, () => AddTaskAsync(link, _showNested))
        {
            Title = Texts.Links.EditTitle,
            ConfirmText = Texts.Common.Save,
        };
        if (!await _showDialog(dialog)) return;
        if (dialog.RemoveRequested)
        {
            await RemoveAsync(link, dialog);
            return;
        }

        var change = dialog.ToChange();
        // Closing the dialog without changes writes nothing.
        if (!dialog.StatusChanged && !dialog.KindChanged && change.Reason is null
            && change.Tasks is null && !citations.IsChanged) return;
        try
        {
            await _database.ChangeParentLinkAsync(link.Id, change, dialog.Description());
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Links.NotSaved, ex.Message);
        }
    }

    /// <summary>
    /// A new research task linked to the parent link and to both of its people,
    /// or null when none was added or it could not be read back.
    /// </summary>
    private async Task<Records.ResearchTaskRecord?> AddTaskAsync(Records.ParentLinkRecord link, Func<DialogViewModel, Task<bool>> nested)
    {
        // The task links to the parent-child relation first, then to the child and the parent as
        // people.
        var names = link.Names;
        var links = new List<TaskLinkRow>
        {
            new("parent_child", link.Id, ResearchTaskText.Link(new Records.ResearchTaskLink(
                "parent_child", link.Id, [link.ChildId, link.ParentId], null, null, null), names, null), null),
            Link(link.ChildId),
            Link(link.ParentId),
        };
        var tasks = new ResearchTaskActions(_database, _onUiThread, nested);
        var added = await tasks.AddAsync(links);
        if (added is null)  return null;

        try
        {
            var list = await _database.ReadResearchTaskAsync(added.Value);
            var task = list.Tasks.FirstOrDefault();
            // Only id, title, status and priority are kept from the read-back task; the last field
            // is left null.
            return task is null ? null : new Records.ResearchTaskRecord(
                task.Id, task.Title, task.Status, task.Priority, null);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // The task exists by now; failing to read it back only means it is not shown in the
            // dialog.
            return null;
        }

        // A person with no stored name still gets a row, named from empty name parts.
        TaskLinkRow Link(Guid id) => new("person", id,
            PersonText.Name(names.GetValueOrDefault(id) ?? new NameParts(null, null, null, null, null, null)),
            names.GetValueOrDefault(id));
    }

    private Task ShowErrorAsync(string title, string message)
        => _showDialog(new MessageDialogViewModel { Title = title, Message = message, ConfirmText = Texts.Common.Ok, CancelText = "" });

    /// <summary>Removing a parent may leave couples the parent formed only through this child,
    /// so it asks first, and asks which of those couples go too.</summary>
    private async Task RemoveAsync(Records.ParentLinkRecord link, ParentLinkDialogViewModel dialog)
    {
        string Name(Guid id) => PersonText.Name(link.Names.GetValueOrDefault(id) ?? new NameParts(null, null, null, null, null, null));

        var remove = new RemoveParentLinkDialogViewModel
        {
            Title = Texts.Links.RemoveTitle,
            Message = Texts.Links.RemoveMessage(dialog.ParentName, dialog.ChildName),
            ConfirmText = Texts.Common.Remove,
            IsDestructive = true,
            Couples = [.. link.LooseCouples.Select(c => new LooseCoupleChoice(c.CoupleId,
                Texts.Links.AlsoRemoveCouple(dialog.ParentName, Name(c.PartnerId))))],
        };
        if (!await _showDialog(remove)) return;

        var couples = remove.ChosenCouples;
        // The history names the partners of the couples removed along with the link.
        var partners = string.Join(", ", link.LooseCouples.Where(c => couples.Contains(c.CoupleId)).Select(c => Name(c.PartnerId)));
        var description = couples.Count == 0
            ? Texts.EditHistory.RemovedLink(dialog.ParentName, dialog.ChildName)
            : Texts.EditHistory.RemovedLinkAndCouple(dialog.ParentName, dialog.ChildName, partners);
        try
        {
            await _database.RemoveParentLinkAsync(link.Id, couples, description);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Links.NotRemoved, ex.Message);
        }
    }
}
