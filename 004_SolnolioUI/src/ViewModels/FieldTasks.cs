using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The person-page half of the research-to-task loop: a field editor wears one of
/// these only if its attribute is actually missing (<c>extract</c>'s blank questions). A click
/// creates a todo that names exactly what to look for, or opens the task already there — its
/// creation is this page's memory that the gap was acted on.
///
/// One instance per person open. It reads the person's research-field tasks once and keeps the
/// answers current itself: the page rebuilds its editors after every save anyway, so server
/// state is cheap, and the Tasks page can create or finish any of these behind this one's back.
/// </summary>
public sealed class FieldTasks(
    Services.IDatabaseService database,
    Action<Action> onUiThread,
    Func<DialogViewModel, Task<bool>> showDialog,
    Guid personId,
    string personName,
    IEnumerable<Core.Records.ResearchTaskRecord> tasks)
{
    private readonly Services.IDatabaseService _database = database;
    private readonly Action<Action> _onUiThread = onUiThread;
    private readonly Func<DialogViewModel, Task<bool>> _showDialog = showDialog;
    /// <summary>
    /// Tasks without a goal key belong to no field and are dropped. When several tasks share a key,
    /// only the first one read is kept, so a field links to a single task.
    /// </summary>
    private readonly Dictionary<string, FieldTaskState> _tasks = tasks
        .Where(t => t.GoalKey is not null)
        .GroupBy(t => t.GoalKey!, StringComparer.Ordinal)
        .ToDictionary(
            g => g.Key,
            g => new FieldTaskState(g.First().Id, g.First().Title, g.First().Status),
            StringComparer.Ordinal);

    public Guid PersonId { get; } = personId;
    public string PersonName { get; } = personName;

    /// <summary>
    /// The link for one field of this person. <paramref name="subject"/> is what to look for
    /// (the name for name editors, the event's date text otherwise) and <paramref name="probe"/>
    /// decides whether the gap is open right now — `extract`'s rule, checked again on refresh.
    /// </summary>
    public FieldTaskViewModel For(
        Core.Records.ResearchField field,
        Guid id,
        Func<string> subject,
        Func<(bool Gap, string? Seed)> probe)
    {
        var task = new FieldTaskViewModel(this, field, id, subject, probe);
        // The state comes from the shared map read at construction, not from the server, so a task
        // created or finished elsewhere shows only after this page builds a new instance.
        task.Existing = _tasks.GetValueOrDefault(task.Key);
        task.Refresh();
        return task;
    }

    internal async Task CreateAsync(FieldTaskViewModel field)
    {
        // The probe runs again at click time, so the title and description reflect the field as it
        // is now rather than as it was when the link was built.
        var seed = field.Probe().Seed;
        var filled = !string.IsNullOrWhiteSpace(seed);
        var title = ResearchTaskText.FieldTitle(field.Field, PersonName, field.Subject(), filled);
        var input = new Core.Records.ResearchTaskInput(
            title,
            filled ? ResearchTaskText.FieldDescription(seed!) : null,
            "todo",
            "medium",
            null,
            []);
        try
        {
            var id = await _database.AddResearchGapTaskAsync(
                PersonId, field.Key, input, Core.Localization.Texts.ResearchHistory.Added(title));
            var state = new FieldTaskState(id, title, "todo");
            // The map is written before the UI hop so a later For on this page finds the new task
            // even if the marshalled assignment has not run yet.
            _tasks[field.Key] = state;
            // Existing raises change notifications that drive bindings, so it is only ever
            // assigned through the UI-thread callback.
            _onUiThread(() => field.Existing = state);
        }
        catch (Exception e) when (e is InvalidOperationException or IOException)
        {
            await _showDialog(new MessageDialogViewModel
            {
                Title = Core.Localization.Texts.Research.ErrorAdd,
                Message = e.Message,
                CancelText = ""
            });
        }
    }

    internal async Task OpenAsync(FieldTaskViewModel field)
    {
        if (field.Existing is not { } existing)
        {
            return;
        }
        // The task dialog is the whole editor — status, sources and messages included — so a
        // click on "Mangler kilde" needs nothing of its own here.
        await new ResearchTaskActions(_database, _onUiThread, _showDialog).EditAsync(existing.Id);
        FieldTaskState? state;
        try
        {
            // The dialog may have changed or deleted the task, so it is read back instead of
            // trusting the old title and status.
            var read = await _database.ReadResearchTaskAsync(existing.Id);
            state = read.Tasks.FirstOrDefault() is { } t
                ? new FieldTaskState(t.Id, t.Title, t.Status)
                : null;
        }
        catch (Exception e) when (e is InvalidOperationException or IOException)
        {
            // On a failed read-back the link keeps its previous state rather than guessing what
            // the dialog did.
            return;
        }
        // A read that returns no task means it was deleted, so the field goes back to offering a
        // new one.
        if (state is null)
        {
            _tasks.Remove(field.Key);
        }
        else
        {
            _tasks[field.Key] = state;
        }
        _onUiThread(() => field.Existing = state);
    }
}

/// <summary>The link belonging to one field editor on a person's page.</summary>
public sealed partial class FieldTaskViewModel : ViewModelBase
{
    private readonly FieldTasks? _owner;
    private readonly Guid _id;

    internal FieldTaskViewModel(
        FieldTasks? owner,
        Core.Records.ResearchField field,
        Guid id,
        Func<string> subject,
        Func<(bool Gap, string? Seed)> probe)
    {
        _owner = owner;
        Field = field;
        _id = id;
        Subject = subject;
        Probe = probe;
        // The key combines field and id and must match the goal key stored with
        // AddResearchGapTaskAsync, or an existing task is never found.
        Key = Core.Records.ResearchGapKinds.Field(field, id);
    }

    /// <summary>
    /// The do-nothing link for a context with no person behind it (the place editor on the
    /// place page, the intro flow, …) — those pages carry no research tasks, so
    /// every flag reads false and a click would do nothing.
    /// </summary>
    public static FieldTaskViewModel None => new(null, default, Guid.Empty, () => null!, () => (false, null));

    public Core.Records.ResearchField Field { get; }
    public string Key { get; }
    internal Func<string> Subject { get; }
    internal Func<(bool Gap, string? Seed)> Probe { get; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsShown), nameof(Tip))]
    public partial bool IsGap { get; private set; }

    /// <summary>The person's task already covering this field, or none (offer to create).</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsShown), nameof(HasTask), nameof(HasOpenTask), nameof(CanAdd), nameof(Tip))]
    public partial FieldTaskState? Existing { get; set; }

    public bool HasTask => Existing is not null;

    public bool HasOpenTask => Existing?.IsOpen == true;

    public bool CanAdd => Existing is null;

    /// <summary>Whether there is anything to show: a gap to close or an existing task. Without
    /// an owner the editors of an ordinary page show nothing (the place page, the intro flow).</summary>
    public bool IsShown => _owner is not null && (IsGap && Existing is null || Existing is { } e && (IsGap || e.IsOpen));

    /// <summary>
    /// The tip for an open task on a filled field says it may be resolved; every other existing
    /// task gets the open-task wording with its status name.
    /// </summary>
    public string Tip => Existing is { } e
        ? e.IsOpen && !IsGap
            ? Core.Localization.Texts.Research.FieldTipResolved(e.Title, Core.Records.ResearchTaskStatuses.Name(e.Status).ToLowerInvariant())
            : Core.Localization.Texts.Research.FieldTipOpen(e.Title, Core.Records.ResearchTaskStatuses.Name(e.Status).ToLowerInvariant())
        : Core.Localization.Texts.Research.FieldTipAdd(
            ResearchTaskText.FieldTitle(Field, _owner?.PersonName ?? "", Subject(), !string.IsNullOrWhiteSpace(Probe().Seed)));

    /// <summary>Re-ask the source data: the link tracks the gap, closing the field with its
    /// value in it closes the link.</summary>
    public void Refresh()
    {
        if (_owner is null)
        {
            return;
        }
        // The probe is asked again on every refresh, so filling the field hides the link without
        // touching the task.
        IsGap = Probe().Gap;
        // A state change alone suppresses binding refreshes for the collection tip (the same
        // MultiBinding-caching caveat the page totals document); the tip is recomputed here.
        OnPropertyChanged(nameof(Tip));
    }

    [RelayCommand]
    private Task Act() =>
        _owner is null
            ? Task.CompletedTask
            : Existing is null ? _owner.CreateAsync(this) : _owner.OpenAsync(this);
}
