/*
 * Backs a dialog that edits a couple record's kind and status, together with a reason, citations
 * and linked research tasks. The constructor copies partner names, the stored kind and status,
 * events, tasks and notes out of the record. The two selections then drive the help texts and the
 * State that CoupleStatuses.Derive computes. On confirm, the caller reads ToChange for the new
 * values and Description for the edit-history phrase. Remove instead sets RemoveRequested and
 * closes the dialog.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Solnolio.Core.Localization;
using Solnolio.Core.Dates;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Edits a partner pair's kind (married/partners/unmarried) and its derived status
/// (together/separated), with each change's reason and proof.
/// </summary>
public sealed partial class CoupleDialogViewModel : DialogViewModel
{
    private readonly CoupleRecord _couple;
    private readonly PersonText _text = new();
    private readonly Func<Task<ResearchTaskRecord>>? _addTask;

    public CoupleDialogViewModel(CoupleRecord couple, FactCitationsViewModel citations,
        DateFormatter? dates = null, Func<Task<ResearchTaskRecord>>? addTask = null)
    {
        _couple = couple;
        _addTask = addTask;
        Citations = citations;
        FirstName = PartnerName(couple, couple.Partner1Id);
        SecondName = PartnerName(couple, couple.Partner2Id);
        // A stored type that matches no entry in Kinds falls back to the first kind, so
        // SelectedKind starts non-null.
        SelectedKind = Kinds.FirstOrDefault(k => k.Value == couple.Family.CoupleType) ?? Kinds[0];
        // Statuses[0] is the null-valued automatic entry, so a null stored status, or one that
        // matches no entry, starts on automatic.
        SelectedStatus = Statuses.FirstOrDefault(s => s.Value == couple.Family.Status) ?? Statuses[0];
        var formatter = dates ?? new DateFormatter();
        Events = [.. couple.Family.Events.Select(e =>
            new CoupleEventRow(e.TypeName, formatter.Format(e.DateValue, e.DatePhrase), !e.Occurred))];
        // Tasks already linked to the couple come first and start ticked; OtherTasks follow,
        // unticked. ToChange compares the ticked set against couple.Tasks.
        var tasks = new ObservableCollection<NoteTaskChoice>();
        foreach (var task in couple.Tasks.Select(t => Choice(t, true)))
        {
            tasks.Add(task);
        }

        foreach (var task in couple.OtherTasks.Select(t => Choice(t, false)))
        {
            tasks.Add(task);
        }

        Tasks = tasks;
        // Only notes of type "analysis" or "research" are listed; all other note types are left
        // out.
        Notes =
        [
            .. couple.Family.Notes.Where(n => n.Type is "analysis" or "research")
                .Select(n => new ParentLinkNoteRow(NoteTypes.Name(n.Type), n.Text))
        ];
    }

    public override bool IsResizable => true;

    public string FirstName { get; }

    public string SecondName { get; }

    public string Summary => Texts.Couples.Summary(FirstName, SecondName);

    public IReadOnlyList<TreeChoice<string>> Kinds { get; } = CoupleTypes.All
        .Select(t => new TreeChoice<string>(t, CoupleTypes.Name(t)))
        .ToList();

    /// <summary>
    /// CanConfirm needs a kind, so the confirm command is re-evaluated whenever the kind changes.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(KindHelp), nameof(HasKindHelp), nameof(StatusHelp))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial TreeChoice<string>? SelectedKind { get; set; }

    /// <summary>
    /// Explains "not recorded" while a marriage event that took place is on record.
    /// </summary>
    public string? KindHelp => SelectedKind?.Value == "unknown"
        && _couple.Family.Events.Any(e => e.Type == "MARR" && e.Occurred)
        ? Texts.Couples.KindMarriedByEvent
        : null;

    public bool HasKindHelp => KindHelp != null;

    /// <summary>
    /// The leading null entry means no chosen status, which leaves the status to be derived
    /// automatically.
    /// </summary>
    public IReadOnlyList<TreeChoice<string>> Statuses { get; } =
    [
        new(null, CoupleStatuses.ChosenName(null)),
        .. CoupleStatuses.Chosen.Select(s => new TreeChoice<string>(s, CoupleStatuses.ChosenName(s)))
    ];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StatusHelp))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial TreeChoice<string>? SelectedStatus { get; set; }

    /// <summary>The status the currently picked kind + chosen status (or lack of one) yields now.</summary>
    public CoupleState State => CoupleStatuses.Derive(
        SelectedKind?.Value ?? _couple.Family.CoupleType,
        SelectedStatus?.Value,
        _couple.Family.Events.Where(e => e.Occurred)
            .Select(e => new CoupleStatusEvent(e.Type, e.DateValue, e.DatePhrase, e.DateSort)),
        _couple.Deaths);

    public string StatusHelp
    {
        get
        {
            var state = State;
            // Uses the couple-status wording when PersonText gives one, else the lower-cased
            // status name.
            var autoName = _text.CoupleStatus(state, null, null, default)
                ?? CoupleStatuses.Name(state.Status).ToLowerInvariant();
            // The overruled arm sits before the specific values, so a chosen status that Derive
            // does not keep reports the overrule rather than its own help.
            return SelectedStatus?.Value switch
            {
                null => state.Status == CoupleStatus.Ongoing
                    ? Texts.Couples.AutomaticNothing
                    : Texts.Couples.AutomaticShows(autoName),
                _ when !state.IsChosen => Texts.Couples.ChosenOverruled(autoName),
                "ongoing" => Texts.Couples.ChosenOngoingHelp,
                "separated" => Texts.Couples.ChosenSeparatedHelp,
                _ => Texts.Couples.ChosenEndedHelp
            };
        }
    }

    public IReadOnlyList<CoupleEventRow> Events { get; }

    public bool HasEvents => Events.Count > 0;

    [ObservableProperty] public partial string Reason { get; set; } = "";

    public FactCitationsViewModel Citations { get; }

    /// <summary>The couple relationship's research notes to tick to also get linked.</summary>
    public ObservableCollection<NoteTaskChoice> Tasks { get; }

    public bool HasTasks => Tasks.Count > 0;

    /// <summary>Creates a new research note and turns it on here.</summary>
    [RelayCommand]
    private async Task AddTask()
    {
        // Does nothing if no callback was supplied or the callback yields null.
        if (_addTask == null) return;
        var task = await _addTask();
        if (task == null) return;
        // A new task goes to the top, ticked. HasTasks is not an observable property, so its
        // change is raised by hand.
        Tasks.Insert(0, Choice(task, true));
        OnPropertyChanged(nameof(HasTasks));
    }

    public bool CanAddTask => _addTask != null;

    public IReadOnlyList<ParentLinkNoteRow> Notes { get; }

    public bool HasNotes => Notes.Count > 0;

    public bool RemoveRequested { get; private set; }

    /// <summary>
    /// A null stored status with the automatic entry picked counts as unchanged.
    /// </summary>
    public bool StatusChanged => SelectedStatus?.Value != _couple.Family.Status;

    public bool KindChanged => SelectedKind?.Value != _couple.Family.CoupleType;

    [RelayCommand]
    private void Remove()
    {
        // Closing with true looks the same as a confirm, so the caller must check RemoveRequested
        // to tell a removal apart.
        RemoveRequested = true;
        Close(true);
    }

    /// <summary>
    /// The dialog can only be confirmed while both a kind and a status are selected.
    /// </summary>
    protected override bool CanConfirm() => SelectedKind != null && SelectedStatus != null;

    public CoupleChange ToChange()
    {
        var noteIds = Tasks.Where(t => t.IsChecked).Select(t => t.Id).ToList();
        // The comparison ignores order. For example, if A and B were linked and B and A are
        // ticked, unchanged is true and null is passed instead of a list, leaving the links as
        // they are.
        var unchanged = new HashSet<Guid>(noteIds).SetEquals(_couple.Tasks.Select(t => t.Id));
        // A blank reason becomes null; otherwise it is trimmed.
        return new CoupleChange(SelectedKind?.Value ?? _couple.Family.CoupleType,
            SelectedStatus?.Value ?? _couple.Family.Status,
            string.IsNullOrWhiteSpace(Reason) ? null : Reason.Trim(),
            Citations.ToInputs(), unchanged ? null : noteIds);
    }

    /// <summary>
    /// A status change takes precedence: if both the status and the kind changed, only the status
    /// is described. An unlisted status value reads as ended.
    /// </summary>
    public Phrase Description() => StatusChanged
        ? (SelectedStatus?.Value switch
        {
            "ongoing" => Texts.EditHistory.MarkedCouple(FirstName, SecondName, Texts.EditHistory.CoupleTogether),
            "separated" => Texts.EditHistory.MarkedCouple(FirstName, SecondName, Texts.EditHistory.CoupleSeparated),
            null => Texts.EditHistory.CoupleStatusAutomatic(FirstName, SecondName),
            _ => Texts.EditHistory.MarkedCouple(FirstName, SecondName, Texts.EditHistory.CoupleEnded)
        })
        : KindChanged
            ? Texts.EditHistory.ChangedCoupleKind(FirstName, SecondName, SelectedKind?.Value switch
            {
                "married" => Texts.EditHistory.UnionMarried,
                "partners" => Texts.EditHistory.UnionPartners,
                "unmarried" => Texts.EditHistory.UnionUnmarried,
                _ => Texts.EditHistory.UnionNotRecorded
            })
            : Texts.EditHistory.ChangedCouple(FirstName, SecondName);

    /// <summary>
    /// A missing partner id gives the unknown-partner text. An id with no entry in Names is
    /// formatted from all-null name parts.
    /// </summary>
    internal static string PartnerName(CoupleRecord couple, Guid? partner) =>
        partner is Guid id
            ? PersonText.Name(couple.Names.GetValueOrDefault(id) ?? new NameParts(null, null, null, null, null, null))
            : Texts.Family.UnknownPartnerName;

    /// <summary>
    /// A status label is shown only for tasks that are no longer open.
    /// </summary>
    private static NoteTaskChoice Choice(ResearchTaskRecord task, bool isChecked) =>
        new(task.Id, task.Title, ResearchTaskStatuses.IsOpen(task.Status) ? null : ResearchTaskStatuses.Name(task.Status))
        {
            IsChecked = isChecked
        };
}
