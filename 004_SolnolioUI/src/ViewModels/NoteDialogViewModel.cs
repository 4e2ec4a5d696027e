using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>A task a note can be attached to, for the note's dialog.</summary>
public sealed class NoteTaskChoice(Guid id, string title, string? status = null)
{
    public Guid Id { get; } = id;
    public string Title { get; } = title;
    public string? Status { get; } = status;
    public bool IsChecked { get; set; }
    public bool HasStatus => Status is not null;
}

/// <summary>
/// A note's type, text, and the tasks it's attached to — used for adding and for editing.
/// When the record already has one biography, a new note can't be one as well.
/// </summary>
public sealed partial class NoteDialogViewModel : DialogViewModel
{
    private readonly string _record;
    private readonly bool _hasOtherBiography;
    public IReadOnlyList<NoteTaskChoice> Tasks { get; } = [];
    public bool HasTasks => Tasks.Count > 0;
    /// <summary>Only the notes that say why a task exists keep one.</summary>
    public bool ShowsTasks => HasTasks && TypeLinksToTasks;
    public string? TasksHelp => LosesTasks ? Texts.Notes.LosesTasks
        : ShowsTasks ? null : Texts.Notes.TasksOnlyForResearch;
    /// <summary>A task-note loses its links only when saved: choosing a type that doesn't link.</summary>
    public bool LosesTasks => Existing is { TaskIds: { Count: > 0 } ids }
        && SelectedType?.Value != Existing.Type && !TypeLinksToTasks;
    private bool TypeLinksToTasks => NoteTypes.LinksToTasks(SelectedType?.Value ?? "general");

    public NoteRecord? Existing { get; }
    public bool IsEdit => Existing is not null;
    public override bool IsResizable => true;

    public IReadOnlyList<TreeChoice<string>> Types { get; }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    [NotifyPropertyChangedFor(nameof(TypeHelp), nameof(ShowsTasks),
        nameof(LosesTasks), nameof(TasksHelp))]
    private TreeChoice<string>? _selectedType;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    private string _text = "";

    /// <param name="hasOtherBiography">Another note of the same record is the biography.</param>
    /// <param name="record">"person", "research task", "source", or "family".</param>
    public NoteDialogViewModel(NoteRecord? existing, bool hasOtherBiography,
        string record = "person", IEnumerable<NoteTaskChoice>? tasks = null, bool onTask = false)
    {
        Existing = existing;
        if (tasks is not null)
        {
            // Ticks start from the note's saved links; a new note has none, so every task starts
            // unticked.
            var ids = existing?.TaskIds.ToHashSet() ?? [];
            Tasks = [.. tasks];
            foreach (var task in Tasks) task.IsChecked = ids.Contains(task.Id);
        }
        _hasOtherBiography = hasOtherBiography;
        _record = record;
        var offersBiography = record is "person" && !hasOtherBiography;
        // On a task only linking types are offered, plus the note's own type so an edit never
        // loses its current choice. Elsewhere a biography is offered only on a person without
        // another biography, or when this note already is one.
        Types = [.. NoteTypes.All
            .Where(t => onTask
                ? NoteTypes.LinksToTasks(t) || existing?.Type == t
                : t is not "biography" || offersBiography || existing?.Type == "biography")
            .Select(t => new TreeChoice<string>(t, NoteTypes.Name(t)))];
        // Falls back to the first type when the saved type isn't offered or the note is new; this
        // assumes at least one type passes the filter.
        SelectedType = Types.FirstOrDefault(t => t.Value == existing?.Type) ?? Types[0];
        Text = existing?.Text ?? "";
    }

    /// <summary>Help for the chosen type; a general note's depends on the record it's kept at.</summary>
    public string TypeHelp => SelectedType?.Value switch
    {
        "biography" => Texts.Notes.BiographyHelp,
        "research" => Texts.Notes.ResearchHelp,
        "analysis" => Texts.Notes.AnalysisHelp,
        "transcript" => Texts.Notes.TranscriptHelp,
        "story" => Texts.Notes.StoryHelp,
        _ => _record switch
        {
            "person" => Texts.Notes.GeneralHelpPerson,
            "family" => Texts.Notes.GeneralHelpFamily,
            "source" => Texts.Notes.GeneralHelpSource,
            "research task" => Texts.Notes.GeneralHelpTask,
            _ => Texts.Notes.GeneralHelpRecord,
        },
    };
    /// <summary>A note that other records share is flagged, with how many.</summary>
    public bool IsShared => Existing?.SharedWith > 0;
    /// <summary>
    /// With no existing note the count passed is zero.
    /// </summary>
    public string? SharedText => Texts.Notes.Shared(Existing?.SharedWith ?? 0);

    public bool DeleteRequested { get; private set; }

    [RelayCommand]
    private void Delete()
    {
        // A new note has nothing to delete.
        if (!IsEdit) return;
        DeleteRequested = true;
        // Delete closes as confirmed, so the caller has to check DeleteRequested to tell it from a
        // save.
        Close(true);
    }

    /// <summary>
    /// Whitespace-only text can't be saved.
    /// </summary>
    protected override bool CanConfirm() => SelectedType is not null && !string.IsNullOrWhiteSpace(Text);

    /// <summary>
    /// Task links are one of three things: an empty list clears them, null leaves them as they are,
    /// and a list replaces them.
    /// </summary>
    public NoteInput ToInput() => new(
        SelectedType?.Value ?? "general",
        Text,
        LosesTasks ? []
            : !ShowsTasks ? null
            : [.. (Existing?.TaskIds ?? []).Where(id => Tasks.All(t => t.Id != id)),
                .. Tasks.Where(t => t.IsChecked).Select(t => t.Id)]);
}
