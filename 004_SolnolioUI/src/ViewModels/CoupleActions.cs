/*
 * Opens a couple's editor and carries out what the user chose there: it reads the record and the
 * couple's citations, shows the dialog nested, then either removes the couple after a confirmation
 * or saves the dialog's changes. The dialog also gets a callback that creates a research task
 * linked to the couple and each partner, and hands back a short record of that task. Saving and
 * removing catch only InvalidOperationException and IOException, and report them in a message
 * dialog instead of letting them propagate.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Couple dialogues, commands and tasks. A couple is a database record with its own editor
/// (<see cref="CoupleDialogViewModel"/>).
/// </summary>
internal sealed class CoupleActions(IDatabaseService database, Action<Action> onUiThread,
   Func<DialogViewModel, Task<bool>> showDialog, Func<DialogViewModel, Task<bool>> showNested,
   Func<Func<DialogViewModel, Task<bool>>, Task<CitationEditing>> citationEditing,
   DateFormatter? dates = null)
{
   public async Task EditAsync(Guid coupleId)
   {
      CoupleRecord? couple = await database.ReadCoupleAsync(coupleId);
      // An id with no record opens nothing.
      if (couple is null)
      {
         return;
      }
      // Citations are looked up under the "couple" kind; their own dialogs open above this one.
      FactCitationsViewModel citations = new(
         await database.ReadFactCitationsAsync("couple", couple.Id), await citationEditing(showNested));
      var dialog = new CoupleDialogViewModel(couple, citations, dates, () => AddTaskAsync(couple, showNested))
      {
         Title = Texts.Couples.EditTitle,
         ConfirmText = Texts.Common.Save
      };
      // A cancelled dialog leaves the record as it was.
      if (!await showNested(dialog))
      {
         return;
      }
      // The remove request is checked before saving, so a removal never saves the dialog's
      // changes.
      if (dialog.RemoveRequested)
      {
         await RemoveAsync(couple, dialog);
         return;
      }
      try
      {
         await database.ChangeCoupleAsync(couple.Id, dialog.ToChange(), dialog.Description());
      }
      catch (Exception exception) when (exception is InvalidOperationException or IOException)
      {
         await ShowErrorAsync(Texts.Couples.NotSaved, exception.Message);
      }
   }

   private async Task RemoveAsync(CoupleRecord couple, CoupleDialogViewModel dialog)
   {
      // The event count picks the message: 0 events gives the plain one, and 3 gives the one that
      // states the count of 3.
      var eventCount = couple.Family.Events.Count;
      var confirmation = new MessageDialogViewModel
      {
         Title = Texts.Couples.RemoveTitle,
         Message = eventCount == 0
            ? Texts.Couples.RemoveMessage(dialog.FirstName, dialog.SecondName)
            : Texts.Couples.RemoveMessageEvents(dialog.FirstName, dialog.SecondName, eventCount),
         ConfirmText = Texts.Common.Remove, IsDestructive = true, IsUndoable = true
      };
      if (!await showDialog(confirmation))
      {
         return;
      }
      try
      {
         await database.RemoveCoupleAsync(
            couple.Id, Texts.EditHistory.RemovedCouple(dialog.FirstName, dialog.SecondName));
      }
      catch (Exception exception) when (exception is InvalidOperationException or IOException)
      {
         await ShowErrorAsync(Texts.Couples.NotRemoved, exception.Message);
      }
   }

   private async Task<ResearchTaskRecord?> AddTaskAsync(
      CoupleRecord couple, Func<DialogViewModel, Task<bool>> nested)
   {
      var names = couple.Names;
      // OfType drops null ids, so a couple with one partner gets one person link.
      var partnerIds = (new[] { couple.Partner1Id, couple.Partner2Id }).OfType<Guid>().ToArray();
      var links = new List<TaskLinkRow>
      {
         new("couple", couple.Id,
            ResearchTaskText.Link(new ResearchTaskLink("couple", couple.Id, partnerIds), names, null), null)
      };
      // A partner with no stored name gets an all-null NameParts for its text, and the last
      // argument stays null.
      links.AddRange(partnerIds.Select(id => new TaskLinkRow("person", id,
         PersonText.Name(names.GetValueOrDefault(id) ?? new Core.Names.NameParts(null, null, null, null, null, null)),
         names.GetValueOrDefault(id))));

      ResearchTaskActions tasks = new(database, onUiThread, nested);
      Guid? taskId = await tasks.AddAsync(links);
      // A null id means no task was added, so there is nothing to read back.
      if (taskId is not { } id)
      {
         return null;
      }
      try
      {
         // Only the first entry is used, and a failed read returns null instead of an error.
         ResearchTaskEntry? entry = (await database.ReadResearchTaskAsync(id)).Tasks.FirstOrDefault();
         return entry is null ? null : new ResearchTaskRecord(entry.Id, entry.Title, entry.Status, entry.Priority);
      }
      catch (Exception exception) when (exception is InvalidOperationException or IOException)
      {
         return null;
      }
   }

   /// <summary>
   /// Only the dialog's completion matters, because its bool result is discarded.
   /// </summary>
   private Task ShowErrorAsync(string title, string message)
      => showDialog(new MessageDialogViewModel { Title = title, Message = message, ConfirmText = Texts.Common.Ok, CancelText = "" });
}
