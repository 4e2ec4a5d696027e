using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

// Creating or editing a research task. The links are carried by the caller so nothing here
// talks to the model: `Resolution` is the closing remark.
public sealed partial class ResearchTaskDialogViewModel : DialogViewModel
{
    private readonly IReadOnlyList<SourceListEntry> _sources;

    // The task can be settled by one of the citations of a source. The loader says what a
    // source's citations are; null leaves the section out.
    private readonly Func<Guid, Task<IReadOnlyList<CitationRecord>>>? _sourceCitations;

    public ResearchTaskDialogViewModel(
        ResearchTaskEntry? existing,
        IEnumerable<TaskLinkRow> links,
        Func<Action<PersonOption>, PersonSearchViewModel> personSearch,
        IReadOnlyList<SourceListEntry> sources,
        Func<Guid, Task<IReadOnlyList<CitationRecord>>>? sourceCitations = null)
    {
        Existing = existing;
        _sources = sources;
        _sourceCitations = sourceCitations;
        if (existing?.ResolutionCitation is { } settled)
        {
            // The caption is the short standard citation.
            SettledBy = new TaskCitationChoice(settled.Id, ResearchTaskText.Citation(settled));
        }

        Statuses = [.. ResearchTaskStatuses.All.Select(s => new TreeChoice<string>(s, ResearchTaskStatuses.Name(s)))];

        Priorities = [.. ResearchTaskPriorities.All
            .Select(p => new TreeChoice<string>(p, ResearchTaskPriorities.Name(p)))];

        TaskTitle = existing?.Title ?? "";
        Description = existing?.Description ?? "";
        Resolution = existing?.Resolution ?? "";
        SelectedStatus = Statuses.First(s => s.Value == (existing?.Status ?? "todo"));
        SelectedPriority = Priorities.First(p => p.Value == (existing?.Priority ?? "medium"));
        foreach (var row in links)
        {
            Add(row);
        }

        PersonSearch = personSearch(person =>
        {
            // Picking a person links them and closes the picker. A person already linked leaves
            // the list unchanged but still closes it.
            Add(new TaskLinkRow("person", person.Id, person.Name, person.Parts) { PersonId = person.Id });
            Adding = TaskLinkAdding.None;
        });
        PersonSearch.Placeholder = Texts.Research.FindPerson;

        // HasLinks is computed from Links, so it has to be raised by hand whenever the collection
        // changes. Wiring this after the initial rows are added means construction raises nothing.
        Links.CollectionChanged += (_, _) => OnPropertyChanged(nameof(HasLinks));
    }

    // Null when creating a task; the task being edited otherwise.
    public ResearchTaskEntry? Existing { get; }
    public bool IsEdit => Existing is not null;

    public override bool IsResizable => true;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string TaskTitle { get; set; }

    [ObservableProperty]
    public partial string Description { get; set; }

    [ObservableProperty]
    public partial string Resolution { get; set; }

    public IReadOnlyList<TreeChoice<string>> Statuses { get; }

    // Changing the status also changes whether the task counts as closed.
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsClosed))]
    public partial TreeChoice<string> SelectedStatus { get; set; }

    /// <summary>Whether the chosen status is a shut one, done or cancelled.</summary>
    public bool IsClosed => !ResearchTaskStatuses.IsOpen(SelectedStatus?.Value);

    public IReadOnlyList<TreeChoice<string>> Priorities { get; }

    [ObservableProperty]
    public partial TreeChoice<string> SelectedPriority { get; set; }

    public ObservableCollection<TaskLinkRow> Links { get; } = [];

    public bool HasLinks => Links.Count > 0;

    // The dialog embeds the person picker as a sub-view.
    public PersonSearchViewModel PersonSearch { get; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsAddingPerson), nameof(IsAddingSource))]
    public partial TaskLinkAdding Adding { get; set; }

    public bool IsAddingPerson => Adding == TaskLinkAdding.Person;
    public bool IsAddingSource => Adding == TaskLinkAdding.Source;

    /// <summary>
    /// Without sources the add-source control has nothing to offer.
    /// </summary>
    public bool HasSources => _sources.Count > 0;

    [ObservableProperty]
    public partial string SourceText { get; set; } = "";

    public ObservableCollection<SourceListEntry> SourceMatches { get; } = [];

    // Deleting rides on the same Confirm as saving, so it is a request the caller acts on after
    // the dialog closes rather than a call here.
    public bool DeleteRequested { get; private set; }

    // The citation that settles the task, if any.
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasSettledBy))]
    public partial TaskCitationChoice? SettledBy { get; private set; }

    public bool HasSettledBy => SettledBy is not null;

    // Choosing needs both a way to read a source's citations and sources to choose from.
    public bool CanChooseSettledBy => _sourceCitations is not null && _sources.Count > 0;

    [ObservableProperty]
    public partial bool IsChoosingSettledBy { get; private set; }

    [ObservableProperty]
    public partial string SettledSourceText { get; set; } = "";

    public ObservableCollection<SourceListEntry> SettledSourceMatches { get; } = [];

    public ObservableCollection<TaskCitationChoice> SettledCitations { get; } = [];

    // Why a chosen source offers no citations to settle by.
    [ObservableProperty]
    public partial string? SettledNotice { get; private set; }

    [RelayCommand]
    private void ChooseSettledBy()
    {
        // This toggles the chooser, and the query is reset on both opening and closing. Resetting
        // the query also clears the citation list and the notice.
        IsChoosingSettledBy = !IsChoosingSettledBy;
        SettledSourceText = "";
    }

    [RelayCommand]
    private void RemoveSettledBy() => SettledBy = null;

    [RelayCommand]
    private async Task ChooseSettledSource(SourceListEntry? source)
    {
        if (source is null || _sourceCitations is null)
        {
            return;
        }

        // The old matches and citations are cleared before the await, so the list never shows
        // another source's citations while this one loads.
        SettledSourceMatches.Clear();
        SettledCitations.Clear();
        var citations = await _sourceCitations(source.Id);
        foreach (var citation in citations)
        {
            // A citation without a page is captioned by the source's own title alone.
            var page = string.IsNullOrWhiteSpace(citation.Page) ? source.Title : $"{source.Title}, {citation.Page}";
            SettledCitations.Add(new TaskCitationChoice(citation.Id, page));
        }

        // A source without citations says so instead of showing an empty list.
        SettledNotice = citations.Count == 0 ? Texts.Research.NoCitations(source.Title) : null;
    }

    // The chosen citation settles the task, and the choosing ends.
    [RelayCommand]
    private void ChooseSettledCitation(TaskCitationChoice? citation)
    {
        if (citation is null)
        {
            return;
        }

        SettledBy = citation;
        // Ending the choosing clears the citations, so reopening starts from an empty list.
        IsChoosingSettledBy = false;
        SettledCitations.Clear();
    }

    [RelayCommand]
    private void AddPerson() => Adding = Adding == TaskLinkAdding.Person ? TaskLinkAdding.None : TaskLinkAdding.Person;

    [RelayCommand]
    private void AddSource() => Adding = Adding == TaskLinkAdding.Source ? TaskLinkAdding.None : TaskLinkAdding.Source;

    [RelayCommand]
    private void ChooseSource(SourceListEntry? source)
    {
        if (source is null)
        {
            return;
        }

        Add(new TaskLinkRow("source", source.Id, source.Title));
        // Clearing the query also empties SourceMatches through OnSourceTextChanged.
        SourceText = "";
        Adding = TaskLinkAdding.None;
    }

    [RelayCommand]
    private void Delete()
    {
        // Only an existing task can be deleted; on a new task this does nothing.
        if (!IsEdit)
        {
            return;
        }

        // The dialog closes as confirmed, and the caller reads DeleteRequested to tell a delete
        // from a save.
        DeleteRequested = true;
        Close(true);
    }

    /// <summary>
    /// A blank or whitespace-only title cannot be confirmed. TaskTitle notifies ConfirmCommand, so
    /// the button state follows typing.
    /// </summary>
    protected override bool CanConfirm() => !string.IsNullOrWhiteSpace(TaskTitle);

    public ResearchTaskInput ToInput() => new(
        TaskTitle,
        Description,
        SelectedStatus.Value,
        SelectedPriority.Value,
        Resolution,
        [.. Links.Select(l => l.ToInput())],
        SettledBy?.Id);

    private void Add(TaskLinkRow row)
    {
        // A person or source already linked is skipped, so picking it a second time leaves one
        // row. The match is on type and id together, so a person and a source with the same id do
        // not collide.
        if (Links.Any(l => l.EntityType == row.EntityType && l.EntityId == row.EntityId))
        {
            return;
        }

        // The row removes itself from Links when it raises Removed. The handler is wired only for
        // rows that are actually added.
        row.Removed += (_, _) => Links.Remove(row);
        Links.Add(row);
    }

    partial void OnSourceTextChanged(string value) => Fill(SourceMatches, value);

    partial void OnSettledSourceTextChanged(string value)
    {
        // A new query throws away the last source's citations and says nothing until one is
        // chosen -- the notice goes with them.
        SettledCitations.Clear();
        SettledNotice = null;
        Fill(SettledSourceMatches, value);
    }

    private void Fill(ObservableCollection<SourceListEntry> matches, string text)
    {
        matches.Clear();
        // Splitting on spaces and dropping empty entries means a blank or all-space query gives no
        // words, and the list stays empty rather than showing every source.
        var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }

        var compare = CultureInfo.CurrentCulture.CompareInfo;
        // Each whitespace-separated word must appear in the title or in the abbreviation, ignoring
        // case and accents, so "kirk reg" matches a title holding both words in any order. At most
        // 8 matches are listed.
        foreach (var source in _sources
                     .Where(s => words.All(w =>
                         compare.IndexOf(s.Title, w, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0
                         || (s.Abbreviation is not null
                             && compare.IndexOf(s.Abbreviation, w, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0)))
                     .Take(8))
        {
            matches.Add(source);
        }
    }
}
