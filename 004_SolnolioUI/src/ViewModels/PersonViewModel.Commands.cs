/*
 * Commands for a person page: editing or deleting the person, names, notes, events, tags and
 * tasks, research suggestions, and linking another parent to a couple's children. Most commands
 * follow one pattern. They check that a dialog host, the person id, the loaded record or CanEdit
 * is present. Destructive steps ask in an undoable confirmation dialog. The change goes to the
 * database with a history phrase. InvalidOperationException and IOException are caught and shown
 * through ShowErrorAsync rather than thrown. Commands marked with CanExecute = CanEdit are
 * generated by the toolkit and disabled while CanEdit is false.
 */
namespace Solnolio.UI.ViewModels;

using System.ComponentModel;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
    /// <summary>
    /// Sections can only be rearranged in the overview; outside it this is false whatever the
    /// layout would allow.
    /// </summary>
    public bool CanMoveSection(PersonSection section, PersonSection target, SectionDrop drop) =>
        IsOverview && _layout.CanMove(section, target, drop);

    public void MoveSection(PersonSection section, PersonSection target, SectionDrop drop)
    {
        // Mirrors CanMoveSection: outside the overview the request is silently ignored instead of
        // reaching the layout.
        if (IsOverview) _layout.Move(section, target, drop);
    }

    [RelayCommand]
    private async Task LinkOtherParent(UnionRow? union)
    {
        // Only unions that allow linking another parent proceed, and only when a dialog can be
        // shown.
        if (union == null || !union.CanLinkOtherParent || _showDialog == null) return;
        RelativeLinker linker = new(_database, _people, _onUiThread, _showDialog);
        // Each child of the union becomes a prefilled option related as Child, with no extra
        // detail in the third slot.
        List<(PersonOption, RelationKind, string?)> children = union.Children.Select(c => (
            linker.Option(c.PersonId, c.Name, c.Life, c.Parts),
            RelationKind.Child,
            (string?)null)).ToList();
        // Candidate parents are the partners across all of this person's unions; OfType drops
        // partners that are not RelativeRow, and DistinctBy keeps one entry when the same partner
        // appears in two unions.
        List<PersonOption> others = Unions.Select(u => u.Partner).OfType<RelativeRow>()
            .Select(p => linker.Option(p.PersonId, p.Name, p.Life, p.Parts)).DistinctBy(p => p.Id).ToList();
        // The list pattern matches exactly one child: one child gives its name for singular
        // wording, while zero or two children give null and the plural texts.
        string? only = children is [var c] ? c.Item1.Name : null;
        LinkRelativesDialogViewModel dialog = linker.Dialog(
            only == null ? Texts.Person.OtherParentOfChildren(Name) : Texts.Person.OtherParentOfChild(only),
            null, children, true, others, union.CoupleId,
            Texts.Person.OtherParentIntro(Name), true, FamilyNames());
        RelativeLinker.Outcome outcome = await linker.LinkAsync(dialog);
        // AddNew means the user chose to create the parent instead of picking one, so a new-person
        // dialog opens with the same children prefilled as Child links.
        if (outcome == RelativeLinker.Outcome.AddNew)
        {
            string title = only == null
                ? Texts.Person.AddOtherParentOfChildren(Name)
                : Texts.Person.AddOtherParentOfChild(only);
            await AddPersonAsync(new AddPrefill(title, null, children.Select(c => (c.Item1, RelationKind.Child)).ToArray()));
        }
    }

    private async Task AddPersonAsync(AddPrefill? prefill)
    {
        if (_showDialog == null) return;
        // Hands the whole add flow to PersonAdder, sharing this view model's database, people
        // list, date settings and dialog host.
        AddOutcome outcome = await new PersonAdder(_database, _people, _datePreferences, _onUiThread, _today,
            _showDialog, EventTypesAsync, _places).AddAsync(prefill);
        // If the user picked an existing person instead, that person opens. A newly added person
        // opens only when there was no prefill, so linking flows keep the user on this page.
        if (outcome.OpenInstead is { } existing) OpenPerson(existing);
        else if (outcome.Added is { } id && prefill == null) OpenPerson(id);
    }

    [RelayCommand(CanExecute = nameof(CanEdit))]
    private async Task EditPerson()
    {
        if (_showDialog is null || PersonId is not { } personId || _record is not { } record) return;
        // The name is captured before the dialog so the title and any delete texts use the name as
        // it was when editing began.
        string name = Name;
        EditPersonDialogViewModel dialog = new(record, _today)
        {
            Title = Texts.Person.EditPersonTitle(name),
            ConfirmText = Texts.Common.Save,
        };

        if (!await _showDialog(dialog)) return;
        // Deleting from the edit dialog still goes through its own confirmation in
        // DeletePersonAsync.
        if (dialog.DeleteRequested)
        {
            await DeletePersonAsync(personId, name);
            return;
        }
        // When the dialog yields no description, nothing is saved.
        if (dialog.Description(name) is not { } description) return;

        try { await _database.UpdatePersonAsync(personId, dialog.ToUpdate(), description); }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        { await ShowErrorAsync(Texts.Person.PersonNotSaved, ex.Message); }
    }

    /// <summary>Deletes a person, after asking, and leaves their page. Undoable, like deleting a photo.</summary>
    private async Task DeletePersonAsync(Guid personId, string name)
    {
        if (_showDialog == null) return;
        MessageDialogViewModel dialog = new()
        {
            IsUndoable = true,
            Title = Texts.Person.DeletePersonTitle(name),
            Message = Texts.Person.DeletePersonMessage(name),
            ConfirmText = Texts.Common.Delete,
            IsDestructive = true,
        };
        if (!await _showDialog(dialog)) return;

        try
        {
            await _database.DeletePersonAsync(personId, Texts.PersonHistory.DeletedPerson(name));
            // If the side pane is showing this person's record, it is cleared so it doesn't show a
            // deleted person.
            if (_pane.RecordId == personId) _pane.ShowRecord(null);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        { await ShowErrorAsync(Texts.Person.PersonNotDeleted, ex.Message); }
    }

    [RelayCommand]
    private void ResetLayout() => _layout.Reset();

    [RelayCommand(CanExecute = nameof(CanEdit))]
    private Task AddName() => EditNameAsync(null);

    [RelayCommand]
    private Task EditName(PersonNameRow? row) => row is { IsEditable: true } && CanEdit
        && _record?.Names.FirstOrDefault(n => n.Id == row.Id) is { } name ? EditNameAsync(name) : Task.CompletedTask;

    private async Task DeleteNameAsync(PersonNameRecord name, string person)
    {
        if (_showDialog == null) return;
        // The name's type phrase is used for the dialog title, the message and the history entry.
        Phrase kind = PersonText.NameKindPhrase(name.Type, name.TypePhrase);
        MessageDialogViewModel dialog = new()
        {
            IsUndoable = true,
            Title = Texts.Person.DeleteTitle(kind),
            Message = Texts.Person.DeleteNameMessage(kind, PersonText.Name(name.Parts), person),
            ConfirmText = Texts.Common.Delete,
            IsDestructive = true,
        };
        if (!await _showDialog(dialog)) return;

        try { await _database.DeleteNameAsync(name.Id, Texts.PersonHistory.DeletedName(kind, person)); }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        { await ShowErrorAsync(Texts.Person.NameNotDeleted, ex.Message); }
    }

    [RelayCommand]
    private async Task AddTask()
    {
        if (_tasks == null || PersonId is not { } personId || _record is not { } record) return;
        NameParts? name = record.PreferredName?.Parts;
        string about = name == null ? Texts.Person.Unnamed : PersonText.Name(name);
        // The new task is linked to the person, described by their preferred name or the unnamed
        // text.
        await _tasks.AddAsync([new TaskLinkRow("person", personId, about, name) { PersonId = personId }]);
    }

    /// <summary>What a new task about one of this person's fields can link and be assigned from, and the
    /// dialog to do it in — null where there's nothing to link or nowhere to show the dialog.</summary>
    private FieldTasks? FieldTasksFor(PersonRecord? record)
    {
        // Returns null unless there is a record, a nested dialog host, the tasks service and the
        // field-tasks research setting.
        if (record is null || _showNestedDialog is null || _tasks is null || !_research.FieldTasks) return null;
        NameParts? name = record.PreferredName?.Parts;
        return new FieldTasks(
            _database, _onUiThread, _showNestedDialog, record.Id,
            name == null ? Texts.Person.Unnamed : PersonText.Name(name), record.Tasks);
    }

    /// <summary>A new task about `e`, and about the person too.</summary>
    private Task AddEventTaskAsync(PersonRecord record, PersonEventRecord e, Func<DialogViewModel, Task<bool>> nested)
    {
        NameParts? name = record.PreferredName?.Parts;
        string about = name == null ? Texts.Person.Unnamed : PersonText.Name(name);
        ResearchTaskActions actions = new(_database, _onUiThread, nested);
        // Two links are created, one to the person and one to the event, and both carry the person
        // id.
        return actions.AddAsync([new TaskLinkRow("person", record.Id, about, name) { PersonId = record.Id },
            new TaskLinkRow("event", e.Id, Texts.Person.EventOfPerson(e.TypeName, about), null) { PersonId = record.Id }]);
    }

    [RelayCommand]
    private Task EditTask(PersonTaskRow? row) => row is not null && _tasks is not null ? _tasks.EditAsync(row.Id) : Task.CompletedTask;

    [RelayCommand]
    private void ToggleSuggestions() => ShowSuggestions = !ShowSuggestions;

    [RelayCommand]
    private Task MakeSuggestionTask(ResearchSuggestionRow? row) =>
        row is not null && _tasks is not null ? _tasks.MakeTaskAsync(row) : Task.CompletedTask;

    [RelayCommand]
    private Task DismissSuggestion(ResearchSuggestionRow? row) =>
        row is not null && _tasks is not null ? _tasks.DismissAsync(row) : Task.CompletedTask;

    /// <summary>Marks a task done.</summary>
    [RelayCommand]
    private Task CloseResolvedTask(PersonTaskRow? row)
    {
        // The task is looked up in the loaded record so its current title and status go along with
        // the new status.
        if (row is null || _tasks is null || _record?.Tasks.FirstOrDefault(t => t.Id == row.Id) is not { } task)
            return Task.CompletedTask;
        return _tasks.SetStatusAsync(task.Id, task.Title, task.Status, "done");
    }

    private ResearchSuggestionRow SuggestionRow(PersonRecord record, ResearchGap gap, NameParts name)
    {
        // The unnamed text is used whenever the record has no preferred name, even though a name
        // is still passed along for the row.
        string about = record.PreferredName == null ? Texts.Person.Unnamed : PersonText.Name(name);
        return new ResearchSuggestionRow(gap, ResearchTaskText.GapTitle(gap, about, _tasks?.EventTypeName), ResearchTaskText.GapLabel(gap, _tasks?.EventTypeName), about, name);
    }

    /// <summary>Whether this view can turn a gap into a task at all (needs the tasks service).</summary>
    public bool CanEditTasks => _tasks is not null;

    [RelayCommand(CanExecute = nameof(CanEdit))]
    private Task AddNote() => EditNoteAsync(null);

    [RelayCommand]
    private Task EditNote(PersonNoteRow? row) => row is { IsEditable: true } && CanEdit
        && _record?.Notes.FirstOrDefault(n => n.Id == row.Id) is { } note ? EditNoteAsync(note) : Task.CompletedTask;

    private async Task DeleteNoteAsync(Guid personId, NoteRecord note, string person)
    {
        if (_showDialog == null) return;
        Phrase kind = NoteTypes.Kind(note.Type);
        MessageDialogViewModel dialog = new()
        {
            IsUndoable = true,
            Title = Texts.Person.DeleteTitle(kind),
            Message = note.SharedWith > 0 ? Texts.Person.RemoveSharedNoteMessage(kind, person)
                                              : Texts.Person.DeleteNoteMessage(kind, person),
            ConfirmText = Texts.Common.Delete,
            IsDestructive = true,
        };
        if (!await _showDialog(dialog)) return;

        try { await _database.DeleteNoteAsync(personId, note.Id, Texts.PersonHistory.DeletedNote(kind, person)); }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        { await ShowErrorAsync(Texts.Person.NoteNotDeleted, ex.Message); }
    }

    private async Task OpenTagPickerAsync()
    {
        // Ids of tags already on the person let the picker tell which ones are already applied.
        List<Guid> has = Tags.Select(t => t.Id).ToList();
        IReadOnlyList<TagRecord> all;
        try { all = await _database.ReadTagsAsync(); }
        catch (Exception ex) when (ex is InvalidOperationException or IOException) { all = []; }
        TagPicker.Load(all, has);
    }

    private async Task AddTagAsync(TagRecord tag)
    {
        if (!CanEdit || PersonId is not { } id) return;
        try { await _database.AddTagAsync("person", id, tag.Id, Texts.TagsHistory.AddedTag(tag.Name, Name)); }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        { await ShowErrorAsync(Texts.Tags.NotAdded, ex.Message); }
    }

    private async Task CreateTagAsync(string name)
    {
        if (!CanEdit || PersonId is not { } id) return;
        // The new tag is created without a color and attached to this person in one call.
        try { await _database.AddNewTagAsync("person", id, name, null, Texts.TagsHistory.AddedTag(name, Name)); }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        { await ShowErrorAsync(Texts.Tags.NotAdded, ex.Message); }
    }

    [RelayCommand]
    private async Task RemoveTag(TagChip? tag)
    {
        if (tag is null || !CanEdit || PersonId is not { } personId) return;
        try { await _database.RemoveTagAsync("person", personId, tag.Id, Texts.TagsHistory.RemovedTag(tag.Name, Name)); }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        { await ShowErrorAsync(Texts.Tags.NotRemoved, ex.Message); }
    }

    [RelayCommand]
    private Task SetTagColor(TagColorChoice? choice)
    {
        // Picking the color the tag already has does nothing, so no history entry is written.
        if (choice is null || choice.IsCurrent || !CanEdit) return Task.CompletedTask;
        return UpdateTagAsync(choice.Tag.Id, choice.Tag.Name, choice.Swatch.Color, Texts.TagsHistory.ChangedTagColor(choice.Tag.Name));
    }

    [RelayCommand]
    private async Task RenameTag(TagChip? tag)
    {
        if (tag is null || !CanEdit || _showDialog == null) return;
        TextDialogViewModel dialog = new()
        {
            Title = Texts.Tags.RenameTitle,
            Label = Texts.Common.Name,
            Help = Texts.Tags.Shared,
            Text = tag.Name,
            ConfirmText = Texts.Common.Save,
        };
        // Stops when the dialog is cancelled, when TagRules.Clean returns null for the text, or
        // when the cleaned name equals the current one.
        if (!await _showDialog(dialog) || TagRules.Clean(dialog.Text) is not { } name || name == tag.Name) return;
        // The history phrase records both the old and the new name; the color is kept.
        await UpdateTagAsync(tag.Id, name, tag.Color, Texts.TagsHistory.RenamedTag(tag.Name, name));
    }

    private async Task UpdateTagAsync(Guid tagId, string name, string? color, Phrase description)
    {
        try { await _database.UpdateTagAsync(tagId, name, color, description); }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        { await ShowErrorAsync(Texts.Tags.NotChanged, ex.Message); }
    }

    [RelayCommand(CanExecute = nameof(CanEdit))]
    private Task AddEvent() => EditEventAsync(null);

    [RelayCommand]
    private Task EditEvent(PersonEventRow? row) => row is { IsEditable: true } && CanEdit
        && Event(row.Id) is { } found ? EditEventAsync(found) : Task.CompletedTask;

    /// <summary>
    /// Returns null when no record is loaded or no event has this id.
    /// </summary>
    private PersonEventRecord? Event(System.Guid id) => _record?.Events.FirstOrDefault(e => e.Id == id);

    private EditorMediaViewModel? EventMedia(Guid? eventId, string name)
    {
        // Without a nested dialog host the event editor gets no media section.
        if (_showNestedDialog == null) return null;
        EditorMediaViewModel media = new(_database, _thumbnails!, _onUiThread, _showNestedDialog, _fileDialogs!, _dates)
        {
            Words = EditorMediaWords.Event,
            First = () => [..Media.AllEntries.Select(e => e.Id)],
            FirstHeading = Texts.MediaDialogs.LinkedToName(name),
        };
        // Loads media for the given event; a new event has no id yet and passes null.
        media.Show(eventId);
        return media;
    }

    /// <summary>Whether this person's life is open or settled.</summary>
    private LifeWindow LifeOf(PersonRecord? record)
    {
        // With no record loaded, life is treated as open.
        if (record is null) return LifeWindow.Open;
        DateOnly today = _today();
        // Today is packed as year*10000+month*100+day so that larger numbers are later days; month
        // 3, day 7 of a year ends in 0307.
        bool? living = record.IsLiving(today.Year * 10000 + today.Month * 100 + today.Day);
        ValueTuple<PersonEventRecord, bool>? b = record.Birth;
        // Birth and death dates are parsed from their GEDCOM value and phrase only when that event
        // exists; the tuple's bool is not used here.
        DateColumns? birth = b is { } pair ? DateColumns.FromGedcom(pair.Item1.DateValue, pair.Item1.DatePhrase) : null;
        ValueTuple<PersonEventRecord, bool>? d = record.Death;
        DateColumns? death = d is { } pair2 ? DateColumns.FromGedcom(pair2.Item1.DateValue, pair2.Item1.DatePhrase) : null;
        // The possible lifespan is derived from whichever of birth, death and living status are
        // known.
        return CommonSources.PossibleLife(birth, death, living);
    }

    private async Task DeleteEventAsync(PersonEventRecord e)
    {
        if (_showDialog == null || PersonId is not { } personId) return;
        string name = Name;
        // One word for the event, built from its type, type name and descriptor, is used in the
        // title, message and history.
        string what = EventWord(e.Type, e.TypeName, e.Descriptor);
        MessageDialogViewModel dialog = new()
        {
            IsUndoable = true,
            Title = Texts.Person.DeleteTitle(what),
            Message = Texts.Person.DeleteEventMessage(what, name),
            ConfirmText = Texts.Common.Delete,
            IsDestructive = true,
        };
        if (!await _showDialog(dialog)) return;

        try { await _database.DeleteEventAsync(personId, e.Id, Texts.PersonHistory.DeletedEvent(what, name)); }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        { await ShowErrorAsync(Texts.Person.EventNotDeleted, ex.Message); }
    }
}
