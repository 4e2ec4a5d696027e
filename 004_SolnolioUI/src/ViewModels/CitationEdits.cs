using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Edit, delete and add a <i>citation</i>, the source attached to a <i>note</i>.
/// Each records its change in the <i>change log</i>.
/// </summary>
public static class CitationEdits
{
    /// <summary>Edit a citation through the shared citation dialog.</summary>
    public static async Task EditAsync(IDatabaseService database,
        Func<DialogViewModel, Task<bool>> showDialog, CitationRecord citation,
        CitationEditing editing)
    {
        CitationDialogViewModel dialog =
            new(citation, null, sources: editing.Sources, dates: editing.Dates,
                normalizeDates: editing.NormalizeDates, personSearch: editing.PersonSearch,
                personal: editing.Personal, media: editing.Media?.Invoke())
            { Title = Texts.Citations.EditCitation, ConfirmText = Texts.Common.Save };
        if (!await showDialog(dialog))
        {
            return;
        }
        // The description is taken from the record as passed in, before the dialog's edits are
        // written, so the log names the citation as it was.
        Phrase what = Describe(citation);
        // Deleting from the edit dialog goes through the usual confirmation, so a confirmed dialog
        // can still end with nothing changed.
        if (dialog.DeleteRequested)
        {
            await DeleteAsync(database, showDialog, citation);
            return;
        }
        await Run(showDialog, Texts.Citations.CitationNotSaved,
            () => database.UpdateCitationAsync(citation.Id, dialog.ToInput(),
                Texts.SourcesHistory.ChangedCitation(what)));
    }

    /// <summary>
    /// Delete a citation, asking first, and naming how many facts rest on it.
    /// </summary>
    public static async Task DeleteAsync(IDatabaseService database,
        Func<DialogViewModel, Task<bool>> showDialog, CitationRecord citation)
    {
        Phrase what = Describe(citation);
        MessageDialogViewModel ask = new()
        {
            IsUndoable = true,
            Title = Texts.Citations.DeleteCitationTitle,
            Message = citation.Facts == 0
                ? Texts.Citations.DeleteCitationMessage(what)
                : Texts.Citations.DeleteCitationWithFacts(what, citation.Facts),
            ConfirmText = Texts.Common.Delete, IsDestructive = true
        };
        if (await showDialog(ask))
        {
            await Run(showDialog, Texts.Citations.CitationNotDeleted,
                () => database.DeleteCitationAsync(citation.Id, Texts.SourcesHistory.DeletedCitation(what)));
        }
    }

    /// <summary>
    /// Add a citation to a source through the citation dialog, from a
    /// source's own screen.
    /// </summary>
    public static async Task AddAsync(IDatabaseService database,
        Func<DialogViewModel, Task<bool>> showDialog, Guid? sourceId, CitationEditing editing)
    {
        CitationDialogViewModel dialog = new(null, null, sources: editing.Sources,
            sourceId: sourceId, dates: editing.Dates, normalizeDates: editing.NormalizeDates,
            personSearch: editing.PersonSearch, personal: editing.Personal, media: editing.Media?.Invoke())
            { Title = Texts.Sources.AddCitation, ConfirmText = Texts.Common.Add };
        if (!await showDialog(dialog))
        {
            return;
        }
        CitationInput input = dialog.ToInput();
        // A source typed rather than picked from the list is named by its trimmed text, since the
        // citation has no record yet to read its title from.
        string source = dialog.SelectedSource?.Name ?? dialog.SourceText.Trim();
        Phrase what = Describe(input.Page, source);
        await Run(showDialog, Texts.Citations.CitationNotAdded,
            () => database.AddCitationAsync(input, Texts.SourcesHistory.AddedCitation(what)));
    }

    /// <summary>
    /// The user's own person, with the source for what they know first-hand
    /// if there is one; null when no person is set as the user, it cannot be
    /// read, or it has no preferred name.
    /// </summary>
    public static async Task<PersonalKnowledgeChoice?> PersonalAsync(IDatabaseService database,
        Guid? me, SourceCatalog catalog)
    {
        if (me is not Guid id)
        {
            return null;
        }
        PersonRecord? person = await database.ReadPersonAsync(id, default);
        PersonNameRecord? name = person?.PreferredName;
        if (name is null)
        {
            return null;
        }
        string text = PersonText.Name(name.Parts);
        // Only the first source that matches the user's name is taken; when none matches, the
        // choice carries a null source id.
        Guid? sourceId = catalog.Sources.FirstOrDefault(s => PersonalKnowledge.IsOf(s, text))?.Id;
        return new PersonalKnowledgeChoice(id, text, sourceId);
    }

    /// <summary>
    /// Create the source for the user's first-hand knowledge, unless it
    /// already exists or the user's person has no name.
    /// </summary>
    public static async Task EnsurePersonalSourceAsync(IDatabaseService database, Guid me)
    {
        SourceCatalog catalog = await database.ReadSourcesAsync(default);
        PersonalKnowledgeChoice? personal = await PersonalAsync(database, me, catalog);
        // A null choice means no user person or no preferred name, and a set source id means the
        // source already exists; in either case nothing is added, so calling this twice adds at
        // most one source.
        if (personal is not null && personal.SourceId is null)
        {
            await database.AddSourceAsync(PersonalKnowledge.NewSource(personal.MeName),
                Texts.SourcesHistory.CreatedPersonalSource(personal.MeName));
        }
    }

    /// <summary>How a citation is named: its page, if any, and its <i>source</i>.</summary>
    public static Phrase Describe(CitationRecord citation) =>
        Describe(citation.Page, citation.SourceTitle);

    /// <summary>
    /// A blank or whitespace-only page counts as no page, so the citation is named by its source
    /// alone.
    /// </summary>
    private static Phrase Describe(string? page, string? source) =>
        string.IsNullOrWhiteSpace(page)
            ? Texts.SourcesHistory.CitationOf(source)
            : Texts.SourcesHistory.CitationPageOf(page.Trim(), source);

    /// <summary>Run a write, showing why it failed if it could not be made.</summary>
    private static async Task Run(Func<DialogViewModel, Task<bool>> showDialog, string failure,
        Func<Task> write)
    {
        try
        {
            await write();
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // An empty cancel text leaves the message with a single button, and the answer is
            // ignored because there is nothing to choose.
            await showDialog(new MessageDialogViewModel
            {
                Title = failure, Message = ex.Message,
                ConfirmText = Texts.Common.Ok, CancelText = ""
            });
        }
    }
}
