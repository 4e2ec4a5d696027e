/*
 * Supplies the view models behind a research task board: filter toggles with a count, board
 * columns holding task rows, a compact row per task, and a detail view for one task. A column
 * passes each non-null selection to the callback it was built with, so its owner learns which row
 * was picked. Rows and details compute their link texts, subline and notes once in the
 * constructor, while the other properties read the entry each time they are asked.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;
public sealed partial class ResearchFilter : ViewModelBase
{
    public ResearchFilter(string key, string name)
    {
        Key = key;
        Name = name;
    }
    public string Key { get; }
    public string Name { get; }
    [ObservableProperty] private int count;
    [ObservableProperty] private bool isChecked;
}
public sealed partial class ResearchBoardColumn : ViewModelBase
{
    private readonly Action<ResearchTaskRow> onSelected;
    public ResearchBoardColumn(string status, string name, IReadOnlyList<ResearchTaskRow> rows,
        Action<ResearchTaskRow> selected)
    {
        onSelected = selected;
        Status = status;
        Name = name;
        Rows = rows;
    }

    public string Status { get; }
    public string Name { get; }
    public IReadOnlyList<ResearchTaskRow> Rows { get; }
    public string Heading => Texts.Research.ColumnHeading(Name, Rows.Count);
    public bool IsEmpty => Rows.Count == 0;

    [ObservableProperty]
    private ResearchTaskRow? selected;
    /// <summary>
    /// Clearing the selection to null does not call the callback, so only picking a row notifies
    /// the owner.
    /// </summary>
    partial void OnSelectedChanged(ResearchTaskRow? value)
    {
        if (value is not null) onSelected(value);
    }

    [ObservableProperty]
    private bool isDropTarget;
}
public sealed class ResearchTaskRow
{
    public ResearchTaskRow(ResearchTaskEntry entry, IReadOnlyDictionary<Guid, NameParts> names,
        Func<string, string> eventType, bool looksResolved = false)
    {
        Entry = entry;
        LooksResolved = looksResolved;
        // Each link is rendered with the shared name lookup and event type formatter, keeping the
        // order of Links, so the first link's text becomes About.
        List<string> about = entry.Links.Select(l => ResearchTaskText.Link(l, names, eventType)).ToList();
        About = about.FirstOrDefault() ?? "";
        // Only the first link supplies name parts, and there are none when the task has no links.
        AboutParts = entry.Links.Count > 0 ? ResearchTaskText.PersonName(entry.Links[0], names) : null;
        // For example, three links give "+2" and HasMore is true, while a single link gives null
        // and HasMore is false.
        AboutMore = about.Count > 1 ? "+" + (about.Count - 1).ToString(System.Globalization.CultureInfo.CurrentCulture) : null;
        // Every rendered link goes on its own line here, and a task without links gets an empty
        // string.
        AboutAll = string.Join("\n", about);
        string? description = entry.Description;
        // Takes the first line of the description, trimmed. A null description gives null, and one
        // that starts with a newline gives an empty string, so HasSubline is false either way.
        Subline = description?.Split('\n')[0].Trim();
    }

    public ResearchTaskEntry Entry { get; }
    public Guid Id => Entry.Id;
    public string Title => Entry.Title;
    public string? Subline { get; }
    public bool HasSubline => !string.IsNullOrEmpty(Subline);
    public string About { get; }
    public bool HasAbout => About.Length > 0;
    public NameParts? AboutParts { get; }
    public string? AboutMore { get; }
    public bool HasMore => AboutMore is not null;
    public string AboutAll { get; }
    public string Priority => ResearchTaskPriorities.Name(Entry.Priority);
    /// <summary>
    /// A task is flagged as high priority only while it is open, and only when its priority is
    /// exactly "high".
    /// </summary>
    public bool IsHighPriority => Entry.IsOpen && Entry.Priority == "high";
    public string Status => ResearchTaskStatuses.Name(Entry.Status);
    public bool IsOpen => Entry.IsOpen;
    public bool LooksResolved { get; }
    public string Updated => ResearchTaskText.Day(Entry.Updated);
    public override string ToString() => Title;
}
public sealed class ResearchTaskDetails
{
    public ResearchTaskDetails(ResearchTaskEntry entry, IReadOnlyList<TaskLinkRow> links, bool looksResolved = false)
    {
        Entry = entry;
        Links = links;
        var notes = new List<PersonNoteRow>();
        // The note type "general" shows no type label, and a SharedWith of zero shows no sharing
        // text. Notes here are editable, and those that can link to tasks can be copied to another.
        notes.AddRange(entry.NoteList.Select(n => new PersonNoteRow(n.Id, n.Text,
            n.Type == "general" ? null : NoteTypes.Name(n.Type),
            n.SharedWith == 0 ? null : Texts.Research.NoteShared(n.SharedWith),
            IsEditable: true, CanCopy: NoteTypes.LinksToTasks(n.Type))));
        Notes = notes.AsReadOnly();
        LooksResolved = looksResolved;
    }

    public ResearchTaskEntry Entry { get; }
    public string Title => Entry.Title;
    public string Priority => ResearchTaskPriorities.Name(Entry.Priority);
    public bool IsHighPriority => Entry.IsOpen && Entry.Priority == "high";
    public string Description => Entry.Description;
    public bool HasDescription => !string.IsNullOrWhiteSpace(Entry.Description);
    public string Resolution => Entry.Resolution;
    public bool HasResolution => !string.IsNullOrWhiteSpace(Entry.Resolution);
    /// <summary>
    /// Stays null when the entry has no resolution citation, which makes HasSettledBy false.
    /// </summary>
    public string? SettledBy => Entry.ResolutionCitation is { } c ? ResearchTaskText.Citation(c) : null;
    public bool HasSettledBy => SettledBy is not null;
    public IReadOnlyList<TaskLinkRow> Links { get; }
    public bool HasLinks => Links.Count > 0;
    public IReadOnlyList<PersonNoteRow> Notes { get; }
    public bool HasNotes => Notes.Count > 0;
    public bool LooksResolved { get; }
    /// <summary>
    /// With a completion date, the text shows the created day and that date, worded as cancelled
    /// when the status is "cancelled" and as done otherwise. Without a completion date, it shows
    /// the created and last updated days.
    /// </summary>
    public string Dates => Entry.Completed is { } done
        ? (Entry.Status == "cancelled"
            ? Texts.Research.DatesCancelled(ResearchTaskText.Day(Entry.Created), ResearchTaskText.Day(done))
            : Texts.Research.DatesDone(ResearchTaskText.Day(Entry.Created), ResearchTaskText.Day(done)))
        : Texts.Research.DatesChanged(ResearchTaskText.Day(Entry.Created), ResearchTaskText.Day(Entry.Updated));
}
