using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

/// <summary>Connects a person to new relatives from another person's page.</summary>
internal sealed class RelativeLinker
{
    /// <summary>
    /// What LinkAsync reports back: nothing written, links written, or the user asked to create a
    /// new person rather than pick one.
    /// </summary>
    public enum Outcome
    {
        Cancelled,
        Linked,
        AddNew
    }

    private readonly IDatabaseService _database;
    private readonly PeopleDirectory _people;
    private readonly Action<Action> _onUiThread;
    private readonly Func<DialogViewModel, Task<bool>> _showDialog;

    public RelativeLinker(
        IDatabaseService database,
        PeopleDirectory people,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>> showDialog)
    {
        _database = database;
        _people = people;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
    }

    /// <summary>The window-free way to find who is who: the picker's names, lifespans and a
    /// person's facts straight from the database. Shared by every place that connects
    /// relatives.</summary>
    public static RelativeLookup Lookup(IDatabaseService database, Action<Action> onUiThread) =>
        new(
            choose => new PersonSearchViewModel(database, onUiThread, choose),
            (id, cancellationToken) =>
                RelativeFactsReader.ReadAsync(database, id, cancellationToken),
            // Without a loaded tree nobody is related to anybody yet.
            (ancestor, person) =>
                database.Graph?.IsAncestorOf(ancestor, person, Traversal.BloodAndAdoption) == true,
            // No tree means no marriages to know about.
            (a, b) => database.Graph?.Partners(a).Contains(b) == true,
            // No tree means a new person is no one's anything either.
            id => database.Graph?.FamilyOf(id) ?? ImmediateFamily.Empty(id));

    /// <summary>
    /// Without a loaded tree the sex is read as null, and the code is whatever PersonText gives for
    /// that.
    /// </summary>
    public PersonOption Option(Guid id, string name, string life, NameParts parts) =>
        new(id, name, life, PersonText.SexCode(_database.Graph?.SexOf(id)), parts);

    /// <summary>
    /// Relatives are added to the table in the order given. Names passed in win over the directory,
    /// so a person not yet in the directory can still be shown by name.
    /// </summary>
    public LinkRelativesDialogViewModel Dialog(
        string title,
        PersonOption person,
        IReadOnlyList<(PersonOption person, RelationKind relation, string relationText)> relatives,
        bool choosesPerson = false,
        IReadOnlyList<PersonOption>? suggestions = null,
        Guid? completesCouple = null,
        string? intro = null,
        bool offersNewPerson = false,
        IReadOnlyDictionary<Guid, string>? names = null)
    {
        var dialog = new LinkRelativesDialogViewModel(
            Lookup(_database, _onUiThread), _onUiThread, person,
            // Names come from whoever called first, then from the directory.
            id => names?.GetValueOrDefault(id) ??
                  _people.All.FirstOrDefault(p => p.Id == id)?.Name,
            choosesPerson,
            suggestions)
        {
            Title = title,
            ConfirmText = Texts.Links.Link,
            Intro = intro,
            CompletesCouple = completesCouple,
            OffersNewPerson = offersNewPerson
        };

        foreach (var (relatedPerson, relation, relationText) in relatives)
            dialog.Table.Add(relatedPerson, relation, relationText);

        return dialog;
    }

    /// <summary>Shows the dialog and writes the chosen links to the database.</summary>
    public async Task<Outcome> LinkAsync(LinkRelativesDialogViewModel dialog)
    {
        // With no open database there is nothing to write to, so the dialog is never shown.
        if (_database.Current is null)
            return Outcome.Cancelled;

        // A dismissed dialog is only AddNew when the user chose that path; any other close counts
        // as cancelled.
        if (!await _showDialog(dialog))
            return dialog.AddNewInstead ? Outcome.AddNew : Outcome.Cancelled;

        // Only InvalidOperationException and IOException are turned into a message. Anything else
        // escapes to the caller.
        try
        {
            await _database.LinkRelativesAsync(dialog.ToLink(), dialog.Description());
            return Outcome.Linked;
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // An empty CancelText leaves the message with only its confirm button. The returned
            // choice is ignored, since either way nothing was linked.
            await _showDialog(new MessageDialogViewModel
            {
                Title = Texts.Links.RelativesNotLinked,
                Message = ex.Message,
                ConfirmText = Texts.Common.Ok,
                CancelText = ""
            });
            return Outcome.Cancelled;
        }
    }
}
