/*
 * Holds the observable state the person page binds to: life details, names, events, family,
 * sources, notes, tasks, research suggestions and score. It also holds the commands that show the
 * research score and pick, mark or remove the portrait. Research setting changes flow through
 * OnResearchChanged, which reapplies the suggestion and score switches. CanEdit gates the editing
 * commands, and each change to it makes those commands query their availability again. The score
 * and picture-picking commands need the _showDialog callback and do nothing without it. Portrait
 * changes go through MarkPictureInAsync or the database.
 */
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One person's full record: portrait, life, names, events, family, sources and
/// notes, with inline editing of each.
/// </summary>
public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
    [ObservableProperty] public partial string? DeathText { get; private set; }
    [ObservableProperty] public partial string? DeathPlace { get; private set; }

    /// <summary>The age at death or "living", or null when there are no dates.</summary>
    [ObservableProperty] public partial string? LifeAgeText { get; private set; }

    /// <summary>The sex, or null when unknown (hidden then, like an unfilled field).</summary>
    [ObservableProperty] public partial string? SexText { get; private set; }
    [ObservableProperty] public partial IReadOnlyList<PersonBadge>? Badges { get; private set; }
    [ObservableProperty] public partial IReadOnlyList<TagChip>? Tags { get; private set; }

    public TagPickerViewModel TagPicker { get; }

    [ObservableProperty] public partial IReadOnlyList<PersonNameRow>? Names { get; private set; }
    [ObservableProperty] public partial IReadOnlyList<PersonEventRow>? Events { get; private set; }
    [ObservableProperty] public partial IReadOnlyList<LifeTimelineEntry>? LifeTimeline { get; private set; }
    [ObservableProperty] public partial bool AlwaysCompact { get; private set; }
    [ObservableProperty] public partial bool SidebarStaysInView { get; private set; }
    [ObservableProperty] public partial IReadOnlyList<QuickAction>? QuickActions { get; private set; }
    // Changing the score also refreshes the command's availability.
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(ShowScoreCommand))] public partial ResearchScoreSummary? Score { get; private set; }
    [ObservableProperty] public partial IReadOnlyList<PersonSourceGroup>? Sources { get; private set; }
    [ObservableProperty] public partial IReadOnlyList<PersonNoteRow>? Notes { get; private set; }
    [ObservableProperty] public partial IReadOnlyList<PersonTaskRow>? Tasks { get; private set; }
    /// <summary>
    /// Non-nullable, unlike its neighbours, so HasSuggestions and SuggestionsText can read Count
    /// directly; replacing the list raises change notifications for both derived properties.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasSuggestions), nameof(SuggestionsText))]
    public partial IReadOnlyList<ResearchSuggestionRow> Suggestions { get; private set; }

    /// <summary>
    /// RefreshSuggestions assigns an empty array rather than null when suggestions are off, so this
    /// reads false instead of failing.
    /// </summary>
    public bool HasSuggestions => Suggestions.Count > 0;
    public string SuggestionsText => Texts.Person.SuggestionCount(Suggestions.Count);
    [ObservableProperty] public partial bool ShowSuggestions { get; set; }
    [ObservableProperty] public partial IReadOnlyList<RelativeRow>? Parents { get; private set; }
    [ObservableProperty] public partial IReadOnlyList<RelativeRow>? Siblings { get; private set; }
    [ObservableProperty] public partial IReadOnlyList<UnionRow>? Unions { get; private set; }
    [ObservableProperty] public partial PersonCounts? Counts { get; private set; }
    public LinkedMediaViewModel Media { get; }

    /// <summary>
    /// MarkPictureCommand and RemovePictureCommand are listed although their CanExecute is
    /// CanMarkPicture, because that method reads CanEdit.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AddEventCommand), nameof(AddNameCommand), nameof(EditPersonCommand), nameof(AddNoteCommand))]
    [NotifyCanExecuteChangedFor(nameof(ChoosePictureCommand), nameof(MarkPictureCommand), nameof(RemovePictureCommand))]
    [NotifyCanExecuteChangedFor(nameof(TogglePrivateCommand))]
    public partial bool CanEdit { get; private set; }

    /// <summary>
    /// Each research setting change reapplies both switches, whichever one changed.
    /// </summary>
    private void OnResearchChanged(object? sender, EventArgs e)
    {
        RefreshSuggestions();
        RefreshScore();
    }

    /// <summary>
    /// The built list stays in _suggestions while hidden, so switching suggestions back on restores
    /// it without rebuilding.
    /// </summary>
    private void RefreshSuggestions() =>
        Suggestions = _research.Suggest ? _suggestions : Array.Empty<ResearchSuggestionRow>();

    private void RefreshScore()
    {
        // Clearing Score also disables ShowScoreCommand through the notification on the property.
        if (!_research.Score)
        {
            Score = null;
            return;
        }

        // Turning it back on rebuilds; turning it off drops what was built.
        Score ??= _scoreOf?.Invoke();
    }

    /// <summary>
    /// A score with no dialog host cannot be shown, so both are required.
    /// </summary>
    private bool CanShowScore() => Score is not null && _showDialog is not null;

    [RelayCommand(CanExecute = nameof(CanShowScore))]
    private async Task ShowScoreAsync()
    {
        // Reads Score into a local so the dialog gets the value seen at this moment.
        if (Score is { } score && _showDialog is not null)
        {
            await _showDialog(new ResearchScoreDialogViewModel(score)
            {
                Title = Texts.Person.ResearchScore,
                ConfirmText = Texts.Common.Close,
                CancelText = ""
            });
        }
    }

    /// <summary>
    /// Marking or removing needs both editing rights and an existing picture.
    /// </summary>
    private bool CanMarkPicture() => CanEdit && HasPicture;

    [RelayCommand(CanExecute = nameof(CanEdit))]
    private async Task ChoosePictureAsync()
    {
        // Returns without effect when there is no dialog host or no person is loaded.
        if (_showDialog is null || PersonId is not { } subject)
        {
            return;
        }

        // Offers only linked media judged to be pictures by type and, when a file is present, its
        // MIME type.
        var pictures = Media.AllEntries
            .Where(e => Solnolio.Core.Media.MediaTypes.IsPicture(e.Type, e.File?.MimeType))
            .Select(e => e.Id)
            .ToList();

        var picker = new MediaPickerDialogViewModel(
            _database, _thumbnails, _onUiThread,
            new HashSet<Guid>(), _datePreferences.Formatter,
            pictures, Texts.MediaDialogs.LinkedToName(Name))
        {
            Title = Texts.Person.ChoosePictureTitle(Name),
            ConfirmText = Texts.Common.Next,
            // Adding another would leave two current pictures with no way to choose.
            IsSingleChoice = true
        };

        // Cancelling or confirming without exactly one choice changes nothing.
        if (await _showDialog(picker)
            && picker.Chosen is { Count: 1 } chosen)
        {
            await MarkPictureInAsync(subject, chosen[0]);
        }
    }

    [RelayCommand(CanExecute = nameof(CanMarkPicture))]
    private async Task MarkPictureAsync()
    {
        if (PersonId is not { } subject || Avatar?.Picture is not { } picture)
        {
            return;
        }

        // Sends the current portrait's media id through the same helper that ChoosePictureAsync
        // uses.
        await MarkPictureInAsync(subject, picture.MediaId);
    }

    /// <summary>
    /// Removes the current portrait.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanMarkPicture))]
    private async Task RemovePictureAsync()
    {
        if (PersonId is not { } subject)
        {
            return;
        }

        // Only InvalidOperationException and IOException are turned into an error message; any
        // other exception propagates out of the command.
        try
        {
            // The history entry text includes the person's current Name.
            await _database.ClearPersonPictureAsync(subject, Texts.PersonHistory.RemovedPicture(Name));
        }
        catch (Exception error) when (error is InvalidOperationException
            or IOException)
        {
            await ShowErrorAsync(Texts.Person.PictureNotRemoved, error.Message);
        }
    }
}
