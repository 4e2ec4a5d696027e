using System.Linq;
using System.Runtime.CompilerServices;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

public sealed record AddPrefill(
    string Title,
    string Sex,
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
    /// <summary>Links someone found as a duplicate, the way the editor does (#24).</summary>
    private async Task<bool> LinkInsteadAsync(AddPersonDialogViewModel dialog, DuplicateCandidate candidate)
    {
        var linker = new RelativeLinker(database, people, onUiThread, showDialog);
        // Only rows with a chosen kind become links; a pedigree is carried only where the row
        // shows one, otherwise null.
        var relations = dialog.Relations
            .Where(r => r.SelectedKind is not null)
            .Select(r => (r.Person, r.SelectedKind.Value, r.ShowsPedigree ? r.SelectedPedigree.Value : null))
            .ToList();
        var shown = linker.Dialog(
            Texts.Edit.LinkTitle(candidate.Name),
            linker.Option(candidate.Id, candidate.Name, candidate.Life, candidate.Parts),
            relations, false, intro: Texts.Edit.LinkInsteadIntro);
        // True only when the link was made; any other outcome of the linker counts as not linked.
        return await linker.LinkAsync(shown) == RelativeLinker.Outcome.Linked;
    }

    /// <summary>
    /// An empty cancel text leaves the message with a single button to confirm.
    /// </summary>
    private Task ShowErrorAsync(string title, string message) =>
        showDialog(new MessageDialogViewModel { Title = title, Message = message, ConfirmText = Texts.Common.Ok, CancelText = "" });
}
