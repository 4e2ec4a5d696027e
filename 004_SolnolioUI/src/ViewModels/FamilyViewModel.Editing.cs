/*
 * Holds the family screen's commands and its loading path. Print, add task, add child, edit couple
 * and the note commands each return quietly when the dialog host, the open family or the record
 * they need is absent. Otherwise they hand the work to helper action objects that are built fresh
 * on each call. Reload tags each load with a new version and its own cancellation token before
 * starting LoadAsync. ResolveAsync and Ordered decide which family stands for a chosen key or
 * person.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The main screen's content when a family is open. Three panels sit side by
/// side - the partners in couple order, the children by birth and the history
/// linked to the family.
///
/// Only the couple is editable here. Every other part of the family is another
/// person's record, so it opens in the Person page instead.
/// </summary>
public sealed partial class FamilyViewModel : ViewModelBase, IDisposable, IPagePanels
{
    /// <summary>
    /// Printing goes by the open family's key, and does nothing without a printing service or an
    /// open family.
    /// </summary>
    [RelayCommand]
    private Task Print() => _printing is { } p && _family is { } f ? p.PrintFamilyAsync(f.Key) : Task.CompletedTask;

    // ---- adding a record -------------------------------------------------

    [RelayCommand]
    private Task AddTask()
    {
        if (_showDialog is null || _family is not { } f)
        {
            return Task.CompletedTask;
        }
        // Cards with a null PersonId are dropped, so the null-forgiving PersonId below is never
        // null.
        var partners = new[] { Partner1, Partner2 }.OfType<FamilyPartnerCard>().Where(p => p.PersonId is not null).ToList();
        // A family with a couple record gets one "couple" link carrying the first partner's id,
        // labelled TwoPartners(A, B) for two partners or their comma-joined names otherwise.
        // Without a couple, each remaining partner gets its own "person" link.
        List<TaskLinkRow> links = f.CoupleId is { } cid
            ? [new TaskLinkRow("couple", cid, partners.Count == 2 ? Texts.Family.TwoPartners(partners[0].Name, partners[1].Name) : string.Join(", ", partners.Select(p => p.Name))) { PersonId = partners.FirstOrDefault()?.PersonId }]
            : partners.Select(p => new TaskLinkRow("person", p.PersonId!.Value, p.Name)).ToList();
        return new ResearchTaskActions(_database, _onUiThread, _showDialog).AddAsync(links);
    }

    // ---- adding a child --------------------------------------------------

    [RelayCommand(CanExecute = nameof(CanAddChild))]
    private async Task AddChild(string sex)
    {
        // The graph is needed to read each partner's sex.
        if (_showDialog is null || _family is not { } f || _database.Graph is not { } graph)
        {
            return;
        }
        // Each partner becomes a PersonOption paired with a parent kind taken from its sex code,
        // and these prefill the new child's parents.
        var parents = f.Partners.Select(id =>
        {
            string code = PersonText.SexCode(graph.SexOf(id));
            return (new PersonOption(id, NameOf(id), _people.Find(id)?.Life, code, _people.Find(id)?.Parts), QuickActions.ParentKind(code));
        }).ToList();
        // This relies on the family having at least one partner.
        string first = parents[0].Item1.Name;
        string? second = parents.Count == 2 ? parents[1].Item1.Name : null;
        // The wording depends on sex and partner count. For example, "F" with two partners gives
        // AddDaughterOfTwo(first, second), and any other sex string falls to the neutral child
        // wording.
        string heading = sex switch
        {
            "M" when second is null => Texts.Family.AddSonOfOne(first),
            "M" => Texts.Family.AddSonOfTwo(first, second),
            "F" when second is null => Texts.Family.AddDaughterOfOne(first),
            "F" => Texts.Family.AddDaughterOfTwo(first, second),
            _ when second is null => Texts.Family.AddChildOfOne(first),
            _ => Texts.Family.AddChildOfTwo(first, second),
        };
        var adder = new PersonAdder(_database, _people, _datePreferences, _onUiThread, _today, _showDialog, EventTypesAsync, _places);
        // Only "M" or "F" is passed as the preset sex, and any other value leaves the sex unset.
        AddOutcome outcome = await adder.AddAsync(new AddPrefill(heading, (sex == "M" || sex == "F") ? sex : null, parents));
        // The adder can answer with an existing person to open instead of a new one, and the page
        // then moves there.
        if (outcome.OpenInstead is { } id)
        {
            OpenPerson(id);
        }
    }

    // ---- the couple ------------------------------------------------------

    [RelayCommand(CanExecute = nameof(CanEditCouple))]
    private Task EditCouple()
    {
        // Copying into locals makes the null check and the call see the same values.
        Func<DialogViewModel, Task<bool>>? show = _showDialog;
        FamilyRecord? record = _record;
        // The citation factory is handed over so that the couple editor can build citation editing
        // for whichever dialog function it supplies.
        return show is null || record is null
            ? Task.CompletedTask
            : new CoupleActions(_database, _onUiThread, show, _showNestedDialog, r => CitationEditingAsync(r), _datePreferences.Formatter).EditAsync(record.CoupleId);
    }

    /// <summary>
    /// Gathers everything a citation editor needs. The reads run one after another, and the
    /// personal knowledge choice is built from the catalog read first.
    /// </summary>
    private async Task<CitationEditing> CitationEditingAsync(Func<DialogViewModel, Task<bool>> show)
    {
        SourceCatalog catalog = await _database.ReadSourcesAsync(default);
        Func<DialogViewModel, Task<bool>>? nested = _showNestedDialog;
        // A media editor is offered only when a nested dialog host exists.
        Func<EditorMediaViewModel>? media = nested is null
            ? null
            : () => new EditorMediaViewModel(_database, _thumbnails, _onUiThread, nested, _fileDialogs, _datePreferences.Formatter);
        IReadOnlyList<SourceChoice> sources = SourceChoice.Of(catalog.Sources);
        Func<Guid, CancellationToken, Task<IReadOnlyList<CitationRecord>>> citations = _database.ReadSourceCitationsAsync;
        DateFormatter formatter = _datePreferences.Formatter;
        bool normalizes = _datePreferences.NormalizesTypedDates;
        Func<Action<PersonOption>, PersonSearchViewModel> search = choose => new PersonSearchViewModel(_database, _onUiThread, choose);
        PersonalKnowledgeChoice personal = await CitationEdits.PersonalAsync(_database, _people.Me, catalog);
        IReadOnlyList<SourceCoverageEntry> coverage = await _database.ReadSourceCoverageAsync(default);
        return new CitationEditing(sources, show, citations, formatter, normalizes, search, personal, coverage, media);
    }

    // ---- the couple's notes ----------------------------------------------

    [RelayCommand(CanExecute = nameof(CanEditNotes))]
    private Task AddNote() => EditNoteAsync(null);

    /// <summary>
    /// The row is matched by id against the current record's notes. A missing record or a vanished
    /// note makes this do nothing.
    /// </summary>
    [RelayCommand]
    private Task EditNote(PersonNoteRow? row)
    {
        NoteRecord? note = row is null ? null : _record?.Notes.FirstOrDefault(n => n.Id == row.Id);
        return note is null ? Task.CompletedTask : EditNoteAsync(note);
    }

    /// <summary>
    /// Adding and editing share one path, and a null existing note means adding.
    /// </summary>
    private async Task EditNoteAsync(NoteRecord? existing)
    {
        if (_showDialog is null || _record is not { } record || !CanEditNotes)
        {
            return;
        }
        // The family title is captured once and used in the dialog texts and history phrases
        // below.
        string family = Title;
        var dialog = new NoteDialogViewModel(existing, false, "family")
        {
            Title = existing is null ? Texts.Family.AddNote : Texts.Family.EditNoteTitle(NoteWord(existing.Type)),
            ConfirmText = existing is null ? Texts.Common.Add : Texts.Common.Save,
        };
        // A cancelled dialog changes nothing.
        if (!await _showDialog(dialog))
        {
            return;
        }
        try
        {
            // Delete is honoured only for an existing note and needs a second confirmation. The
            // message differs when the note is shared (SharedWith > 0). The return means a delete
            // never also saves.
            if (dialog.DeleteRequested && existing is { } gone)
            {
                var word = NoteWord(gone.Type);
                var sure = new MessageDialogViewModel
                {
                    IsUndoable = true,
                    Title = Texts.Family.DeleteNoteTitle(word),
                    Message = gone.SharedWith > 0 ? Texts.Family.DeleteSharedNote(word, family) : Texts.Family.DeleteNote(word, family),
                    ConfirmText = Texts.Common.Delete,
                    IsDestructive = true,
                };
                if (await _showDialog(sure))
                {
                    await _database.DeleteCoupleNoteAsync(record.CoupleId, gone.Id, Texts.FamilyHistory.DeletedNote(word, family));
                }
                return;
            }
            NoteInput input = dialog.ToInput();
            // The kind comes from the submitted input, so a note whose type changed in the dialog
            // is described by its new type.
            Phrase kind = NoteWord(input.Type);
            if (existing is null)
            {
                await _database.AddCoupleNoteAsync(record.CoupleId, input, Texts.FamilyHistory.AddedNote(kind, family));
            }
            else
            {
                await _database.UpdateCoupleNoteAsync(record.CoupleId, existing.Id, input, Texts.FamilyHistory.ChangedNote(kind, family));
            }
        }
        catch (Exception e) when (e is InvalidOperationException or IOException)
        {
            // Only InvalidOperationException and IOException become an error dialog, and other
            // exceptions propagate.
            await ShowErrorAsync(existing is null ? Texts.Family.NoteNotAdded : Texts.Family.NoteNotSaved, e.Message);
        }
    }

    /// <summary>The kind, spelled for the sentence it appears in.</summary>
    private static Phrase NoteWord(string type) => type switch
    {
        "biography" => Texts.KindsHistory.NoteBiography,
        "research" => Texts.KindsHistory.NoteResearch,
        "analysis" => Texts.KindsHistory.NoteAnalysis,
        "transcript" => Texts.KindsHistory.NoteTranscript,
        "story" => Texts.KindsHistory.NoteStory,
        _ => Texts.KindsHistory.NoteGeneral,
    };

    /// <summary>
    /// The family is always set. The record is shown only when a focus person is given and differs
    /// from the record already shown.
    /// </summary>
    private void Open(FamilyKey key, Guid? focus)
    {
        if (focus is { } person && _pane.RecordId != person)
        {
            _pane.Family = key;
            _pane.ShowRecord(person);
        }
        else
        {
            _pane.Family = key;
        }
    }

    /// <summary>
    /// The partner whose page this is when the clicked line counts them,
    /// otherwise one of this family's own people.
    /// </summary>
    private Guid? Focus(FamilyListEntry entry) =>
        _pane.RecordId is { } current && entry.HasPartner(current) ? current : entry.Partner1Id ?? entry.Partner2Id;

    /// <summary>
    /// A detached view only marks itself stale. The version number tags this load, and LoadAsync
    /// receives it.
    /// </summary>
    public void Reload()
    {
        if (!_attached)
        {
            _stale = true;
            return;
        }
        _stale = false;
        int version = ++_version;
        FamilyGraph? graph = _database.Graph;
        // With no database, no graph, or neither a family nor a person chosen, the pending load is
        // cancelled and the panels are cleared.
        if (_database.Current is null || graph is null || (_pane.Family is null && _pane.RecordId is null))
        {
            Cancel(ref _load);
            Clear();
            IsLoading = false;
            return;
        }
        CancellationTokenSource pending = Replace(ref _load);
        // The loading state shows only when the displayed family will change: none is loaded, the
        // key differs, or the requested person is not a partner in it. Refreshing the same family
        // does not turn it on.
        if (_family is null || _family.Key != _pane.Family || (_pane.RecordId is { } person && !_family.HasPartner(person)))
        {
            IsLoading = true;
        }
        // The load is started without awaiting, and its token comes from the source just stored in
        // _load.
        _ = LoadAsync(graph, _pane.Family, _pane.RecordId, version, pending.Token);
    }

    /// <summary>
    /// An explicit key wins when it resolves and, if a person was asked for, includes that person.
    /// Otherwise the person's families decide: none gives null, one gives that family, and for
    /// several, details for their couples are read and the first from Ordered is chosen.
    /// </summary>
    private async Task<FamilyUnit?> ResolveAsync(FamilyGraph graph, FamilyKey? key, Guid? personId, CancellationToken cancellationToken)
    {
        if (key is { } chosen)
        {
            // Graph lookups run on the thread pool.
            FamilyUnit? given = await Task.Run(() => graph.Family(chosen), cancellationToken).ConfigureAwait(false);
            if (given is not null && (personId is not { } asked || given.HasPartner(asked)))
            {
                return given;
            }
        }
        if (personId is not { } person)
        {
            return null;
        }
        IReadOnlyList<FamilyUnit> families = await Task.Run(() => graph.FamiliesOf(person), cancellationToken).ConfigureAwait(false);
        if (families.Count <= 1)
        {
            return families.FirstOrDefault();
        }
        TreeDetails details = await _database.ReadTreeDetailsAsync(new TreeDetailsRequest([], [.. families.Select(f => f.CoupleId).OfType<Guid>()]), cancellationToken).ConfigureAwait(false);
        return Ordered(families, person, details)[0];
    }

    /// <summary>
    /// Sorts families that have a couple first, by their place from CoupleOrdering. Next come
    /// families where the person has a partner, and the key's couple id or first parent id breaks
    /// ties. Example: X (couple, place 1), Y (couple, place 0) and Z (no couple) sort as Y, X, Z.
    /// </summary>
    internal static List<FamilyUnit> Ordered(IReadOnlyCollection<FamilyUnit> families, Guid personId, TreeDetails details)
    {
        Dictionary<Guid, int> couplePlaces = CoupleOrdering.Places(personId, families.Select(f => f.CoupleId).OfType<Guid>(), details);
        // Families without a couple take int.MaxValue, so the dictionary is read only for couple
        // ids that were passed to Places.
        return families
            .OrderBy(f => f.CoupleId is null ? 1 : 0)
            .ThenBy(f => f.CoupleId is { } c ? couplePlaces[c] : int.MaxValue)
            .ThenBy(f => f.OtherPartner(personId) is null ? 1 : 0)
            .ThenBy(f => f.Key.CoupleId ?? f.Key.Parent1Id)
            .ToList();
    }

    /// <summary>
    /// The avatar uses initials from the name in details, and its sex falls back to Unknown when no
    /// graph is loaded.
    /// </summary>
    private PersonAvatar? Avatar(TreeDetails details, Guid personId, int pixels) =>
        new(PersonText.Initials(details.Person(personId).Name), details.Picture(personId), _thumbnails, _onUiThread, pixels, _database.Graph?.SexOf(personId) ?? Sex.Unknown);
}
