/*
 * Adds people to the tree through a dialog. AddAsync loads the event types and their uses once,
 * then loops: it builds an add-person dialog from the people directory, the date preferences and,
 * when given, the place preferences. If the dialog is cancelled, it can open someone already in
 * the tree, or link a duplicate through LinkInsteadAsync and RelativeLinker. If it is confirmed,
 * the person is written to the database, and the loop runs again without the prefill while the
 * dialog asks to add another. A failed write shows a message dialog and ends the loop.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Title, sex and relatives to seed the first dialog; Sex is matched against the dialog's choice
/// values.
/// </summary>
public sealed record AddPrefill(
    string Title,
    string? Sex,
    IReadOnlyList<(PersonOption Person, RelationKind Kind)> Relatives);

/// <summary>The outcome of an add: what to open, or what to open instead.</summary>
public readonly record struct AddOutcome(Guid? Added, Guid? OpenInstead, Guid? Linked = null);

internal sealed class PersonAdder(
    IDatabaseService database,
    PeopleDirectory people,
    DatePreferences dates,
    Action<Action> onUiThread,
    Func<DateOnly> today,
    Func<DialogViewModel, Task<bool>> showDialog,
    Func<Task<IReadOnlyList<EventTypeRecord>>> eventTypes,
    PlacePreferences? places = null)
{
    /// <summary>
    /// Asks for a new person and writes them with the relatives the dialog holds. The dialog may
    /// instead open someone already in the tree, or link that someone as the relative; Save and
    /// add another asks again, without the prefill, for the next person.
    /// </summary>
    public async Task<AddOutcome> AddAsync(AddPrefill? prefill = null)
    {
        var types = await eventTypes();
        var uses = await database.ReadEventTypeUsesAsync();
        // Keeps the last person written across rounds, so cancelling after a Save and add another
        // still reports the earlier person. For example, adding A with add another and then
        // cancelling returns Added = A.
        Guid? added = null;
        while (true)
        {
            var dialog = new AddPersonDialogViewModel(people.All, types, onUiThread, null, dates.Formatter,
                dates.NormalizesTypedDates, today, RelativeLinker.Lookup(database, onUiThread),
                places is null ? null : await PlacePreferences.PlacesAsync(),
                places is null ? null : await places.FormatterAsync(),
                places?.DefaultCountry, places?.CompleterAsync(), uses,
                people.GuessesSexFromName ? id => PersonText.SexCode(database.Graph?.SexOf(id)) : null,
                people.SuggestsSurnames ? SurnameFamilyReader.Lookup(database, people) : null)
            {
                Title = prefill?.Title ?? Texts.Edit.AddPersonTitle,
                ConfirmText = Texts.Common.Add
            };
            // A sex that matches no choice leaves the dialog's default selected.
            if (prefill?.Sex is { } sex)
                dialog.SelectedSex = dialog.SexChoices.FirstOrDefault(c => c.Value == sex) ?? dialog.SelectedSex;
            foreach (var (person, kind) in prefill?.Relatives ?? [])
                dialog.AddRelative(person, kind);

            if (!await showDialog(dialog))
            {
                if (dialog.OpenInstead is { } open)
                    return new AddOutcome(added, open);
                // A duplicate counts as linked only when LinkAsync reports Linked; otherwise the
                // plain outcome follows.
                if (dialog.UseInstead is { } candidate && await LinkInsteadAsync(dialog, candidate))
                    return new AddOutcome(added, null, candidate.Id);
                return new AddOutcome(added, null);
            }
            try
            {
                // Only InvalidOperationException and IOException are caught here; any other
                // exception propagates to the caller.
                added = await database.AddPersonAsync(dialog.ToInput(),
                    Texts.EditHistory.AddedPerson(PersonText.Name(dialog.Name.Parts)));
            }
            catch (Exception e) when (e is InvalidOperationException or IOException)
            {
                await ShowErrorAsync(Texts.Edit.NotAdded, e.Message);
                return new AddOutcome(added, null);
            }
            if (!dialog.AddAnother)
                return new AddOutcome(added, null);
            // Without the prefill, the next round uses the default title, the default sex and no
            // relatives.
            prefill = null;
        }
    }

    /// <summary>Links someone found as a duplicate, the way the editor does.</summary>
    private async Task<bool> LinkInsteadAsync(AddPersonDialogViewModel dialog, DuplicateCandidate candidate)
    {
        var linker = new RelativeLinker(database, people, onUiThread, showDialog);
        // Rows with no chosen kind are dropped, and a pedigree is passed only for rows that show
        // one.
        var relations = dialog.Relations
            .Where(r => r.SelectedKind is not null)
            .Select(r => (r.Person, r.SelectedKind.Value, r.ShowsPedigree ? r.SelectedPedigree.Value : null))
            .ToList();
        var shown = linker.Dialog(
            Texts.Edit.LinkTitle(candidate.Name),
            linker.Option(candidate.Id, candidate.Name, candidate.Life, candidate.Parts),
            relations, false, intro: Texts.Edit.LinkInsteadIntro);
        return await linker.LinkAsync(shown) == RelativeLinker.Outcome.Linked;
    }

    /// <summary>
    /// The dialog's bool result is discarded, so the caller only awaits its closing.
    /// </summary>
    private Task ShowErrorAsync(string title, string message) =>
        showDialog(new MessageDialogViewModel { Title = title, Message = message, ConfirmText = Texts.Common.Ok, CancelText = "" });
}
