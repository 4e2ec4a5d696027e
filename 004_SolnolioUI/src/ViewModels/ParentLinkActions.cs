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
    /// Reads the link fresh, then shows the dialog; nothing is written unless some field differs
    /// from what was read.
    /// </summary>
    public async Task EditAsync(Guid parentId, Guid childId)
    {
        Records.ParentLinkRecord? link;
        try
        {
            link = await _database.ReadParentLinkAsync(parentId, childId);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.ParentLinks.EditParent, ex.Message);
            return;
        }

        // A link removed since the list was shown reads back as null and ends with an error
        // message, not a dialog.
        if (link is null)
        {
            await ShowErrorAsync(Texts.ParentLinks.EditParent, Texts.ParentLinks.MissingTitle);
            return;
        }

        var citations = new FactCitationsViewModel();
        citations.Set(link.Citations);

        var dialog = new ParentLinkDialogViewModel
        {
            Links = LinkActions.Rows(link.Links),
            Conclusion = link.Conclusion,
        };
        dialog.SetParentName(PersonText.Name(link.Names.GetValueOrDefault(parentId)
            ?? new NameParts(null, null, null, null, null, null)));
        // Citation editing wraps the dialog: Discard drops every change, Keep reuses the stored
        // citations and links unchanged, and anything else takes the edited citations with no
        // citation links.
        var editing = await _citationEditing(_ => _showDialog(dialog));
        if (editing == CitationEditing.Discard)  return;

        var conclusion = dialog.Conclusion.Trim();
        // A blank or whitespace-only conclusion is saved as null rather than as an empty string.
        var conclusionText = conclusion.Length == 0 ? null : conclusion;
        var citationValues = editing == CitationEditing.Keep
            ? link.Citations
            : citations.Values;
        var citationText = editing == CitationEditing.Keep
            ? link.CitationText
            : citations.Text;
        var citationLinks = editing == CitationEditing.Keep
            ? link.CitationLinks
            : Array.Empty<Guid>();
        // Compared field by field so that closing the dialog without changes writes nothing; a
        // blank conclusion counts as unchanged when the stored one is null.
        var changed = link.Kind != dialog.Kind
            || link.ConclusionId != dialog.ConclusionId
            || link.Certainty != dialog.Certainty
            || (conclusion.Length == 0 ? link.Conclusion is not null : link.Conclusion != conclusion)
            || !CitationValues.Same(citationValues, link.Citations)
            || !Links.Same(citationLinks, link.CitationLinks)
            || dialog.Dates.Date != link.Date
            || dialog.Dates.DateNote != link.DateNote
            || dialog.Places.Place != link.Place
            || !Citations.Equivalent(citationText, link.CitationText)
            || dialog.Dates.DateFact != link.DateFact
            || dialog.Dates.DateFactId != link.DateFactId
            || dialog.Places.PlaceFact != link.PlaceFact
            || dialog.Places.PlaceFactId != link.PlaceFactId;
        if (!changed)  return;

        // Only Birth is passed as a kind; every other kind goes to the save as null.
        Records.ParentLinkKind? valueToSave = dialog.Kind == Records.ParentLinkKind.Birth ? dialog.Kind : null;

        Records.ResearchTaskRecord? task = null;
        // A research task is offered only when the link newly becomes Marriage and carries a date,
        // and only if the nested prompt is confirmed.
        if (dialog.Kind == Records.ParentLinkKind.Marriage && dialog.Dates.Date is not null
                && link.Kind != Records.ParentLinkKind.Marriage
                && await _showNested(new MessageDialogViewModel
                {
                    Title = Texts.Marriages.OfferTitle,
                    Message = Texts.Marriages.Missing,
                    ConfirmText = Texts.Links.MissingTask,
                    CancelText = Texts.Marriages.Skip,
                }))
            task = await AddTaskAsync(link, _showNested);

        try
        {
            // The two bool-like flags after the place say whether the citation text and the date
            // and place fact links changed, so the store can skip the unchanged ones.
            await _database.EditParentLinkAsync(link, valueToSave, dialog.ConclusionId,
                conclusionText, dialog.Certainty, citationValues, citationText,
                citationLinks, dialog.Dates.Date, dialog.Dates.DateNote, dialog.Places.Place,
                !Citations.Equivalent(citationText, link.CitationText), null,
                dialog.Dates.DateFact,
                dialog.Places.PlaceFact,
                Citations.LinkChanged(dialog.Dates.DateFact, link.DateFact, dialog.Dates.DateFactId, link.DateFactId),
                Citations.LinkChanged(dialog.Places.PlaceFact, link.PlaceFact, dialog.Places.PlaceFactId, link.PlaceFactId));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // The task was added before the save; if the save fails it is taken out again, and a
            // failure of that cleanup is swallowed so the original error is the one shown.
            if (task is not null)
                try { await _database.RemoveResearchTaskAsync(task.Id); }
                catch (Exception cleanup) when (cleanup is InvalidOperationException or IOException) { }
            await ShowErrorAsync(Texts.ParentLinks.EditParent, ex.Message);
            return;
        }

        // The dialog's task list is bound to the UI, so the new task is added on the UI thread.
        _onUiThread(() =>
        {
            if (task is not null)
            {
                dialog.AddTask(task);
            }
        });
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

    /// <summary>Removing a parent cannot be undone and the link may hold
    /// citations, so it asks first.</summary>
    private async Task RemoveAsync(Records.ParentLinkRecord link, ParentLinkDialogViewModel dialog)
    {
        string Name(Guid id) => PersonText.Name(link.Names.GetValueOrDefault(id) ?? new NameParts(null, null, null, null, null, null));

        // Each couple the parent forms with another partner of this child becomes a question
        // whether to remove that couple too.
        var couples = await _database.ReadParentLinkCouplesAsync(link.ChildId, link.ParentId);
        var questions = couples.Select(c => new LooseCoupleChoice(c.CoupleId, Texts.Links.AlsoRemoveCouple(
            dialog.ParentName, Name(c.PartnerId)))).ToList();
        var remove = new RemoveParentLinkDialogViewModel(
            Name(link.ParentId),
            Name(link.ChildId),
            link.Citations.Count, questions);
        if (!await _showDialog(remove))  return;

        var remaining = remove.SelectedCouples.Select(q => q.Id).ToList();
        var count = couples.Count(c => remaining.Contains(c.CoupleId));
        // No couple ticked keeps them all, every couple ticked removes them all, anything between
        // removes only the ticked ones.
        var choice = count == 0 ? ParentLinkRemoval.Keep : count == couples.Count ? ParentLinkRemoval.Remove : ParentLinkRemoval.Selected;
        await _database.RemoveParentLinkAsync(link.ParentId, link.ChildId, [], choice, remaining);
        _onUiThread(dialog.Finish);
    }
}
