using CommunityToolkit.Mvvm.ComponentModel;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Core.Localization;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One task in the copy-a-note picker: its whole title, the links it is about, and
/// its status.
/// </summary>
public sealed record CopyNoteTaskChoice(
    Guid Id,
    string Title,
    string About,
    string Status,
    bool IsOpen)
{
    public bool HasAbout => About.Length > 0;

    public override string ToString() => Title;
}

public sealed partial class CopyNoteDialogViewModel : DialogViewModel
{
    readonly IReadOnlyList<CopyNoteTaskChoice> _all;

    public CopyNoteDialogViewModel(ResearchTaskEntry from,
                                   IEnumerable<ResearchTaskEntry> tasks,
                                   IReadOnlyDictionary<Guid, NameParts> names,
                                   Func<string, string> eventType) {
        // The people the note's task concerns, walked ONCE into a set: "Concerns"
        // takes exactly that.
        HashSet<Guid> persons = from.Links.SelectMany(l => l.Persons)
                                    .Append(from.GoalPersonId ?? Guid.Empty)
                                    .Where(id => id != Guid.Empty)
                                    .ToHashSet();

        List<CopyNoteTaskChoice> choices = new();
        // The original index is captured before sorting so the last tie-break keeps the caller's
        // order within each group.
        choices.AddRange(tasks
            .Where(t => t.Id != from.Id)    // not onto the task the note comes from
            .Select((t, i) => (t, i, near: t.Concerns(persons)
                || t.GoalPersonId is Guid g && persons.Contains(g)))
            .OrderBy(x => x.near ? 0 : 1)   // a task on one of the same people first
            .ThenBy(x => x.t.IsOpen ? 0 : 1)
            .ThenBy(x => x.i)
            .Select(x => new CopyNoteTaskChoice(x.t.Id, x.t.Title,
                string.Join(", ", x.t.Links.Select(l => ResearchTaskText.Link(l, names, eventType))),
                ResearchTaskStatuses.Name(x.t.Status), x.t.IsOpen)));

        // Both start as the same list: an empty filter puts _all back rather than a copy.
        _all = choices;
        Tasks = choices;
    }

    /// <summary>The tasks matching <see cref="SearchText"/>, or all of them when it
    /// is empty: filtering HIDES a row rather than disabling it.</summary>
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(EmptyText), nameof(IsEmpty))]
    public partial IReadOnlyList<CopyNoteTaskChoice> Tasks { get; private set; }

    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    CopyNoteTaskChoice? selected;

    /// <summary>What the user types to find the task among many: every word must be in
    /// the title or in the links it is about, in either order, case-insensitively.</summary>
    [ObservableProperty] string searchText = "";

    /// <summary>True when the list shows no task.</summary>
    public bool IsEmpty => Tasks.Count == 0;

    /// <summary>Say WHICH reason there is nothing to copy onto: a filter that matched
    /// nothing is not the same as a file with no other tasks.</summary>
    public string EmptyText => _all.Count == 0
        ? Texts.Research.CopyNoteNone
        : Texts.Research.CopyNoteNoMatch;

    /// <summary>Resizable, like the search dialogs: a title is of unknown length.</summary>
    public override bool IsResizable => true;

    protected override bool CanConfirm() => Selected is not null;

    partial void OnSearchTextChanged(string value) {
        // Only spaces split words, so "Smith,John" is one word; an empty or all-space filter shows
        // every task.
        string[] words = value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every word must match in the title or the links, but different words may match different
        // fields.
        Tasks = words.Length == 0 ? _all
            : new List<CopyNoteTaskChoice>(_all.Where(t =>
                  words.All(w => t.Title.Contains(w, StringComparison.CurrentCultureIgnoreCase)
                              || t.About.Contains(w, StringComparison.CurrentCultureIgnoreCase))));
        // A selection hidden by the filter is cleared, so confirm cannot answer with a row the
        // user no longer sees; it is not restored when the filter widens again.
        if (Selected is CopyNoteTaskChoice s && !Tasks.Contains(s)) {
            Selected = null;    // the highlighted row is no longer in the list
        }
    }
}
