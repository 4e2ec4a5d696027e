/*
 * Edits one parent link in a dialog. The constructor turns the stored link's pedigree, status,
 * tasks and notes into choices the view binds to. ToChange and Description compare the current
 * selections with the unchanged record kept in _link, so they report only what the user altered.
 * Remove closes the dialog as confirmed but sets RemoveRequested, which tells it apart from an
 * ordinary confirm.
 */
namespace Solnolio.UI.ViewModels;

using System.Collections.ObjectModel;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

/// <summary>One note on the link.</summary>
public sealed record ParentLinkNoteRow(string Kind, string Text);

/// <summary>Marks a parent link as proven, challenged, disproven or not
/// assessed, with the evidence behind it.</summary>
public sealed partial class ParentLinkDialogViewModel : DialogViewModel
{
    private readonly ParentLinkRecord _link;
    private readonly Func<Task<ResearchTaskRecord?>>? _addTask;

    public ParentLinkDialogViewModel(
        ParentLinkRecord link, FactCitationsViewModel citations,
        Func<Task<ResearchTaskRecord?>>? addTask = null)
    {
        _link = link;
        _addTask = addTask;
        Citations = citations;

        // A person missing from Names falls back to an all-null NameParts, so PersonText.Name
        // always gets a value to format.
        ParentName = PersonText.Name(link.Names.GetValueOrDefault(link.ParentId) ?? new NameParts(null, null, null, null, null, null));
        ChildName = PersonText.Name(link.Names.GetValueOrDefault(link.ChildId) ?? new NameParts(null, null, null, null, null, null));

        // The link's own kind wins over the directional one.
        Kinds = !NewRelationRow.PedigreeChoices.Any(k => k.Value == link.Pedigree)
            ? [.. NewRelationRow.PedigreeChoices,
               new TreeChoice<string>(link.Pedigree, Pedigrees.Name(link.Pedigree))]
            : NewRelationRow.PedigreeChoices;
        // A stored kind not among the usual choices is added as its own choice, so saving
        // without touching the kind keeps it.
        SelectedKind = Kinds.FirstOrDefault(k => k.Value == link.Pedigree) ?? Kinds[0];
        // link.Status must be null or one of LinkStatuses.All, because Statuses holds exactly
        // those values and First throws when nothing matches.
        SelectedStatus = Statuses.First(s =>
            s.Value == link.Status);

        // Tasks already tied to the link come first and start checked, then the other tasks
        // unchecked; ToChange later compares the checked ids with link.Tasks.
        var tasks = new ObservableCollection<NoteTaskChoice>();
        foreach (var choice in link.Tasks.Select(t => Choice(t, true)))
            tasks.Add(choice);
        foreach (var choice in link.OtherTasks.Select(t => Choice(t, false)))
            tasks.Add(choice);
        Tasks = tasks;

        // Notes are read-only rows that pair the display name of each note's type with its text.
        var notes = new List<ParentLinkNoteRow>();
        notes.AddRange(link.Notes.Select(n => new ParentLinkNoteRow(NoteTypes.Name(n.Type), n.Text)));
        Notes = notes;
    }

    public override bool IsResizable => true;

    public string ParentName { get; }
    public string ChildName { get; }

    public string Summary => Texts.Links.Summary(ParentName, ChildName);

    public IReadOnlyList<TreeChoice<string>> Kinds { get; }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial TreeChoice<string>? SelectedKind { get; set; }

    /// <summary>
    /// The leading choice with a null value stands for "not assessed", matching a link whose Status
    /// is null.
    /// </summary>
    public IReadOnlyList<TreeChoice<string>> Statuses { get; } = [
        new(null, LinkStatuses.Name(null)),
        .. LinkStatuses.All.Select(s => new TreeChoice<string>(s, LinkStatuses.Name(s))),
    ];

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    [NotifyPropertyChangedFor(nameof(StatusHelp))]
    public partial TreeChoice<string>? SelectedStatus { get; set; }

    /// <summary>Says what the chosen status means.</summary>
    public string StatusHelp => SelectedStatus?.Value switch
    {
        "PROVEN" => Texts.Links.ProvenHelp,
        "CHALLENGED" => Texts.Links.ChallengedHelp,
        "DISPROVEN" => Texts.Links.DisprovenHelp,
        _ => Texts.Links.NotAssessedHelp,
    };

    [ObservableProperty] public partial string Reason { get; set; } = "";

    public FactCitationsViewModel Citations { get; }

    public ObservableCollection<NoteTaskChoice> Tasks { get; }
    public bool HasTasks => Tasks.Count > 0;
    public bool CanAddTask => _addTask is not null;

    public IReadOnlyList<ParentLinkNoteRow> Notes { get; }
    public bool HasNotes => Notes.Count > 0;

    public bool RemoveRequested { get; private set; }
    /// <summary>
    /// Both flags compare against the stored record, so a null status left as null counts as
    /// unchanged.
    /// </summary>
    public bool StatusChanged => SelectedStatus?.Value != _link.Status;
    public bool KindChanged => SelectedKind?.Value != _link.Pedigree;

    [RelayCommand]
    private void Remove() { RemoveRequested = true; Close(true); }

    [RelayCommand]
    private async Task AddTask()
    {
        if (_addTask is null) return;
        var task = await _addTask();
        if (task is null) return;
        // A newly created task goes to the top and starts checked, so ToChange counts it as
        // chosen. HasTasks is a computed property with no change notification of its own, so it is
        // raised by hand.
        Tasks.Insert(0, Choice(task, true));
        OnPropertyChanged(nameof(HasTasks));
    }

    protected override bool CanConfirm() => SelectedKind is not null && SelectedStatus is not null;

    public ParentLinkChange ToChange()
    {
        // Task ids are compared as sets, so order and duplicates are ignored. For example, if the
        // link had A and B and the user unchecks B and adds C, chosen is [C, A] and the list is
        // sent. If the same ids stay checked, null is sent. A blank reason becomes null, and any
        // other reason is trimmed.
        var chosen = Tasks.Where(t => t.IsChecked).Select(t => t.Id).ToList();
        var original = _link.Tasks.Select(t => t.Id).ToHashSet();

        return new(
            SelectedKind?.Value ?? _link.Pedigree,
            SelectedStatus is null ? _link.Status : SelectedStatus.Value,
            string.IsNullOrWhiteSpace(Reason) ? null : Reason.Trim(), Citations.ToInputs(),
            chosen.ToHashSet().SetEquals(original) ? null : chosen);
    }

    /// <summary>The history note: a status change wins over a kind
    /// change.</summary>
    public Phrase Description()
    {
        // Only one edit is named: a status change is reported even when the kind also changed.
        if (StatusChanged)
            return Texts.EditHistory.MarkedLink(ParentName, ChildName, StatusWord(SelectedStatus?.Value));

        if (KindChanged)
            return Texts.EditHistory.ChangedLinkKind(ParentName, ChildName, KindWord(SelectedKind?.Value ?? _link.Pedigree));

        return Texts.EditHistory.ChangedLink(ParentName, ChildName);
    }

    /// <summary>
    /// A status outside the three known ones is shown as its own lowercased text.
    /// </summary>
    private static Phrase StatusWord(string? status) => status switch
    {
        "PROVEN" => Texts.EditHistory.StatusProven,
        "CHALLENGED" => Texts.EditHistory.StatusChallenged,
        "DISPROVEN" => Texts.EditHistory.StatusDisproven,
        null => Texts.EditHistory.StatusNotAssessed,
        var other => Phrase.Literal(other.ToLowerInvariant()),
    };

    /// <summary>
    /// An unknown pedigree code, such as a stored kind added as an extra choice, is shown as its
    /// lowercased code.
    /// </summary>
    private static Phrase KindWord(string pedigree) => pedigree switch
    {
        "BIRTH" => Texts.EditHistory.KindBirth,
        "ADOPTED" => Texts.EditHistory.KindAdopted,
        "FOSTER" => Texts.EditHistory.KindFoster,
        "_STEP" => Texts.EditHistory.KindStep,
        "_GUARDIAN" => Texts.EditHistory.KindGuardian,
        "OTHER" => Texts.EditHistory.KindOther,
        "SEALING" => Texts.EditHistory.KindSealing,
        _ => Phrase.Literal(pedigree.ToLowerInvariant()),
    };

    /// <summary>
    /// Open tasks get no status label; a task that is not open shows its status name beside the
    /// title.
    /// </summary>
    private static NoteTaskChoice Choice(ResearchTaskRecord task, bool isChecked)
        => new(task.Id, task.Title,
            ResearchTaskStatuses.IsOpen(task.Status) ? null : ResearchTaskStatuses.Name(task.Status))
            { IsChecked = isChecked };
}
