/*
 * Loads everything a person's page shows and opens the dialogs that add, edit or delete the
 * person's events, names and notes. LoadAsync reads the record, the immediate family, their
 * details, vital and historical events, source coverage and event images in turn, builds a page,
 * and then hands the result to the UI thread. A shared version number makes any load that a newer
 * one has overtaken drop its result there. Each edit method takes the person's name before its
 * dialog opens, shows the dialog, and then deletes, adds or updates through the database with a
 * history text, reporting InvalidOperationException and IOException in an error dialog. Small
 * records carry per-section counts and place choices with optional hints.
 */
using System;
using System.IO;
using System.Threading;
using Solnolio.Core.History;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.Graph.Naming;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
    /// <summary>Reads the person, their immediate family and what the page shows of them, and
    /// shows the page unless a later load has started since.</summary>
    private async Task LoadAsync(Guid id, int version, CancellationToken cancellationToken)
    {
        // Stays null when the person is no longer on file, and the UI step below then clears the
        // page.
        Page? page = null;
        try
        {
            // Other exception types are not caught here and propagate to the caller.
            var record = await _database.ReadPersonAsync(id, cancellationToken);
            if (record is not null)
            {
                // Without a tree the person is shown without relatives.
                var family = _database.Graph?.FamilyOf(id) ?? ImmediateFamily.Empty(id);
                // The request covers the person and every relative, so one read serves the whole
                // page, and the family is then reordered by what it returns.
                var details = await _database.ReadTreeDetailsAsync(
                    new TreeDetailsRequest([id, .. family.Persons], family.Couples), cancellationToken);
                family = family.Ordered(details);
                // The person's own birth and death bound which of the relatives' events show.
                var vitals = await _database.ReadVitalEventsAsync([id, .. family.Persons], cancellationToken);
                var coverage = await _database.ReadSourceCoverageAsync(cancellationToken);
                // OfType keeps only the conversions that yield a HistoricalEvent and drops nulls
                // and other event kinds.
                var own = (await _database.ReadHistoricalEventsAsync(cancellationToken))
                    .Select(e => e.AsEvent()).OfType<HistoricalEvent>().ToList();
                // Images are needed both for the person's own events and for the vital events read
                // above, and Distinct keeps an event found in both lists from being requested
                // twice.
                var images = await _database.ReadEventImagesAsync(
                    [.. record.Events.Select(e => e.Id).Concat(vitals.Select(v => v.EventId)).Distinct()], cancellationToken);
                // The suggestions name their events by the tree's event type names.
                if (_tasks is not null) await _tasks.EnsureEventTypesAsync(cancellationToken);
                // Building happens off the UI thread, and only the finished page crosses over.
                page = Build(record, family, details, vitals, coverage, images, own);
            }
        }
        catch (OperationCanceledException)
        {
            // A cancelled load touches nothing on screen.
            return;
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // A read failure is shown in place of the page, but only if this load is still the
            // latest.
            _onUiThread(() =>
            {
                if (version != _version) return;
                Clear(ex.Message);
                IsLoading = false;
            });
            return;
        }
        _onUiThread(() =>
        {
            // A newer load has started since this one began, and its page is the one to show.
            if (version != _version) return;
            // A person no longer on file leaves the page empty.
            if (page is null) Clear(null);
            else Show(id, page);
            IsLoading = false;
        });
    }

    /// <summary>The kinship word for a relative found so many generations up and down from the
    /// person, as the relationship namers of the current language give it.</summary>
    private static string RelativeKin(FamilyGraph? graph, Guid personId, Guid relativeId,
        int up, int down, LineKind line, bool blood)
    {
        // Only the generations, line and blood flag are filled in, and the remaining parts of the
        // relationship are left empty or null.
        var relationship = new Relationship(personId, relativeId, up, down, line, [], null, [], [], blood, false);
        // Without a graph every sex is Unknown, and a namer that finds no word yields an empty
        // string.
        return RelationshipNamers.Current.Name(relationship, id => graph?.SexOf(id) ?? Sex.Unknown) ?? "";
    }

    /// <summary>Whether a relative's events go among the person's: someone other than the person
    /// who is still in the tree. A link that loops back to the person adds nothing.</summary>
    private static bool ShowsFamilyEvents(FamilyGraph? graph, Guid personId, FamilyRelative relative) =>
        relative.PersonId != personId && (graph is null || graph.Contains(relative.PersonId));

    /// <summary>Remembers which sources are open, so they stay open when the page is rebuilt.</summary>
    private void OnSourceToggled(PersonSourceGroup group)
    {
        // The set is keyed by source id, so a group rebuilt later with the same id reopens.
        if (group.IsExpanded) _openSources.Add(group.SourceId);
        else _openSources.Remove(group.SourceId);
    }

    /// <summary>Adds an event, or edits or deletes the one given.</summary>
    private async Task EditEventAsync(PersonEventRecord? existing)
    {
        // Without a dialog host, a person id or a loaded record, nothing happens.
        if (_showDialog is null || PersonId is not { } personId || _record is not { } record) return;
        // The name is taken before the dialog opens, so the title and the history text agree.
        var name = Name;
        IReadOnlyList<EventTypeRecord> types;
        EventDialogViewModel dialog;
        try
        {
            // All lookups the dialog needs are inside the try, so a failed read shows an error
            // instead of a half-filled dialog.
            types = await EventTypesAsync();
            var roles = await RolesAsync();
            var citations = await CitationsAsync("event", existing?.Id);
            var self = new ParticipantPerson(personId, name, _people.Find(personId)?.Life, record.Sex,
                record.PreferredName?.Parts) { Partners = _partners };
            // Captured once, so ShowNested and the AddTask closure use the same host.
            var nested = _showNestedDialog;
            dialog = new EventDialogViewModel(types, roles, self, existing, null, null, _dates,
                _datePreferences.NormalizesTypedDates,
                _places is null ? null : await PlacePreferences.PlacesAsync(),
                _places is null ? null : await _places.FormatterAsync(),
                _places?.DefaultCountry ?? "",
                _places?.CompleterAsync(), NewPersonSearch)
            {
                Title = existing is null ? Texts.Person.AddEventTitle
                    : Texts.Person.EditEventNamed(EventWord(existing.Type, existing.TypeName, existing.Descriptor ?? "")),
                ConfirmText = Texts.Common.Save,
                ShowNested = nested,
                Citations = citations,
                Life = LifeOf(record),
                FieldTasks = FieldTasksFor(record),
                AddTask = existing is null || nested is null ? null : () => AddEventTaskAsync(record, existing, nested),
                Media = EventMedia(existing?.Id, name),
                LivingRule = record.LivingRule,
            };
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Person.EventNotOpened, ex.Message);
            return;
        }

        // A cancelled dialog writes nothing.
        if (!await _showDialog(dialog)) return;
        // Delete only applies when editing, so a new event whose dialog asks for deletion falls
        // through and is saved.
        if (dialog.DeleteRequested && existing is not null)
        {
            await DeleteEventAsync(existing);
            return;
        }
        var input = dialog.ToInput();
        // When the chosen code matches no known type, the code itself becomes the name in the
        // history text.
        var type = types.FirstOrDefault(t => t.Code == input.Type);
        var what = EventWord(input.Type, type?.Name ?? input.Type, input.Descriptor ?? "");
        try
        {
            if (existing is null)
                await _database.AddEventAsync(personId, input, Texts.PersonHistory.AddedEvent(what, name));
            else
                await _database.UpdateEventAsync(personId, existing.Id, input, Texts.PersonHistory.ChangedEvent(what, name));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // The message tells adding and saving apart by whether an event was being edited.
            await ShowErrorAsync(existing is null ? Texts.Person.EventNotAdded : Texts.Person.EventNotSaved, ex.Message);
        }
    }

    /// <summary>Adds a name, or edits or deletes the one given.</summary>
    private async Task EditNameAsync(PersonNameRecord? existing)
    {
        if (_showDialog is null || PersonId is not { } personId || _record is not { } record) return;
        var person = Name;
        NameDialogViewModel dialog;
        try
        {
            // The second flag says the name being edited is the preferred one, and the third says
            // it is the person's only name.
            dialog = new NameDialogViewModel(existing, existing is not null && existing == record.PreferredName,
                existing is not null && record.Names.Count == 1, null, _dates, _datePreferences.NormalizesTypedDates)
            {
                Title = existing is null ? Texts.Person.AddNameTitle
                    : Texts.Person.EditTitle(PersonText.NameKindPhrase(existing.Type, existing.TypePhrase)),
                ConfirmText = Texts.Common.Save,
                FieldTasks = FieldTasksFor(record),
                Citations = await CitationsAsync("person_name", existing?.Id),
            };
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Person.NameNotOpened, ex.Message);
            return;
        }

        if (!await _showDialog(dialog)) return;
        if (dialog.DeleteRequested && existing is not null)
        {
            await DeleteNameAsync(existing, person);
            return;
        }
        var input = dialog.ToInput();
        var kind = PersonText.NameKindPhrase(input.Type, input.TypePhrase);
        try
        {
            if (existing is null)
                await _database.AddNameAsync(personId, input, Texts.PersonHistory.AddedName(kind, person));
            else
                await _database.UpdateNameAsync(existing.Id, input, Texts.PersonHistory.ChangedName(kind, person));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(existing is null ? Texts.Person.NameNotAdded : Texts.Person.NameNotSaved, ex.Message);
        }
    }

    /// <summary>Adds a note, starting from the prefill when one is given, or edits or deletes
    /// the one given. True when a note was written.</summary>
    private async Task<bool> EditNoteAsync(NoteRecord? existing, NotePrefill? prefill = null)
    {
        if (_showDialog is null || PersonId is not { } personId || _record is not { } record) return false;
        var person = Name;
        // The flag is true when some other biography note exists; for a new note existing?.Id is
        // null, so any biography counts.
        var dialog = new NoteDialogViewModel(existing,
            record.Notes.Any(n => n.Type == "biography" && n.Id != existing?.Id), "person",
            record.Tasks.Select(t => new NoteTaskChoice(t.Id, t.Title, ResearchTaskStatuses.Name(t.Status))))
        {
            // A prefill title replaces both the add and the edit titles.
            Title = prefill?.Title ?? (existing is null ? Texts.Person.AddNoteTitle
                : Texts.Person.EditNoteNamed(NoteTypes.Name(existing.Type))),
            ConfirmText = existing is null ? Texts.Common.Add : Texts.Common.Save,
        };
        // The prefill is applied after construction, overriding the text and type the dialog
        // started with.
        if (prefill is not null)
        {
            dialog.Text = prefill.Text;
            // A prefill type that matches none of the dialog's types leaves the dialog's own
            // choice in place.
            dialog.SelectedType = dialog.Types.FirstOrDefault(t => t.Value == prefill.Type) ?? dialog.SelectedType;
        }

        // The dialog is built outside any try, so unlike the event and name dialogs a setup
        // failure is not reported here.
        if (!await _showDialog(dialog)) return false;
        if (dialog.DeleteRequested && existing is not null)
        {
            await DeleteNoteAsync(personId, existing, person);
            // Deleting returns false because no note was written.
            return false;
        }
        var input = dialog.ToInput();
        var kind = NoteTypes.Kind(input.Type);
        try
        {
            if (existing is null)
                await _database.AddNoteAsync(personId, input, Texts.PersonHistory.AddedNote(kind, person));
            else
                await _database.UpdateNoteAsync(personId, existing.Id, input, Texts.PersonHistory.ChangedNote(kind, person));
            // True only after the add or update returned without throwing.
            return true;
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(existing is null ? Texts.Person.NoteNotAdded : Texts.Person.NoteNotSaved, ex.Message);
            return false;
        }
    }
}

/// <summary>
/// Counts for the page's sections, where only the event count must be given and the rest default to
/// zero.
/// </summary>
public sealed record PersonCounts(
    int Events,
    int Sources = 0,
    int Notes = 0,
    int Tasks = 0,
    int Names = 0,
    int Parents = 0,
    int Siblings = 0,
    int PartnersAndChildren = 0)
{
    /// <summary>
    /// Every count is zero, as new(0) sets Events to zero and leaves the rest at their defaults.
    /// </summary>
    public static PersonCounts None { get; } = new(0);
}

/// <summary>
/// A place reading paired with its display text and an optional hint.
/// </summary>
public sealed record PlaceChoice(PlaceReading Reading, string Text, string? Hint)
{
    /// <summary>
    /// True for any non-null hint, even an empty one.
    /// </summary>
    public bool HasHint => Hint is not null;
}

/// <summary>
/// A completion suggestion paired with its display text and optional hint, shaped like PlaceChoice.
/// </summary>
public sealed record PlaceCompletionRow(PlaceCompletion Suggestion, string Text, string? Hint)
{
    /// <summary>
    /// Same rule as PlaceChoice: any non-null hint counts.
    /// </summary>
    public bool HasHint => Hint is not null;
}
