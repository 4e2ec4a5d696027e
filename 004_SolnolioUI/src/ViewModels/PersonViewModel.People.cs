/*
 * Runs the left people panel: toggling it, clamping its width, and exposing it with the
 * relationships panel through IPagePanels. It also keeps the pin, me and home flags and the
 * home-relation text in step with `_people`. OnPeopleChanged recomputes the flags on each change.
 * It reruns the relation search only when Home differs from `_relationHome`, the home used last
 * time. The search runs on the thread pool and posts its text back through `_onUiThread`.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Graph.Naming;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel
{
    [RelayCommand]
    private void TogglePeople()
    {
        // A narrow layout opens the people list as an overlay instead of showing or hiding the
        // docked panel.
        if (IsPeopleNarrow)
        {
            IsPeopleOverlayOpen = !IsPeopleOverlayOpen;
            return;
        }

        ShowPeople = !ShowPeople;
    }

    public void ResizePeople(double width) => PeopleWidth = ClampPeopleWidth(width);

    public void ResetPeopleWidth() => PeopleWidth = 260d;

    /// <summary>
    /// A non-finite width such as NaN falls back to the default 260; otherwise 150 becomes 200 and
    /// 900 becomes 480.
    /// </summary>
    private static double ClampPeopleWidth(double width) => !double.IsFinite(width)
        ? 260d
        : Math.Clamp(width, 200d, 480d);

    bool? IPagePanels.LeftPanelOpen => ShowPeople;
    bool? IPagePanels.RightPanelOpen => ShowRelationships;

    bool IPagePanels.ToggleLeftPanel()
    {
        TogglePeople();
        return true;
    }

    bool IPagePanels.ToggleRightPanel()
    {
        ToggleRelationships();
        return true;
    }

    /// <summary>The record-top search: bring the people panel into view; this page always
    /// has the search.</summary>
    bool IPagePanels.RevealSearch()
    {
        // Toggles only when the panel is not already expanded, so a request for the search never
        // hides the panel.
        if (!PeopleExpanded) TogglePeople();
        return true;
    }

    [RelayCommand]
    private void TogglePin()
    {
        if (PersonId is not { } id) return;

        _people.SetPinned(id, !_people.IsPinned(id));
    }

    private void OnPeopleChanged(object? sender, EventArgs e)
    {
        IsPinned = PersonId is { } id && _people.IsPinned(id);
        IsMe = PersonId is { } me && _people.Me == me;
        IsHome = PersonId is { } homed && _people.Home == homed;
        OnPropertyChanged(nameof(IsTreeEmpty));
        OnPropertyChanged(nameof(ShowsStartSearch));
        // The relation search is rerun only when Home has changed since it last ran, not on every
        // pin or Me change.
        if (_people.Home != _relationHome) RefreshHomeRelation();
    }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasHomeRelation))]
    public partial string? HomeRelationText { get; private set; }

    public bool HasHomeRelation => HomeRelationText is not null;

    private void RefreshHomeRelation()
    {
        // Home is recorded before the checks, so a missing home or person also counts as done and
        // does not retrigger.
        _relationHome = _people.Home;
        // With no open person, no home or no loaded graph, any pending search is cancelled and the
        // text is cleared.
        if (PersonId is not { } id || _relationHome is not { } home || _database.Graph is not { } graph)
        {
            Cancel(ref _relationLoad);
            HomeRelationText = null;
            return;
        }
        var token = Replace(ref _relationLoad).Token;
        // The continuation reads t.Exception, so a faulted or cancelled search does not leave an
        // unobserved exception.
        Task.Run(() =>
        {
            var relation = HomeRelation.Find(graph, home, id, RelationshipNamers.Current);
            // A search cancelled while it ran stops here and does not overwrite a newer result.
            token.ThrowIfCancellationRequested();
            _onUiThread(() =>
                HomeRelationText = relation.Text(NameOf(home), relation.Via is { } via ? NameOf(via) : null));
        }, token).ContinueWith(t => t.Exception, TaskScheduler.Default);
    }

    /// <summary>A person's name as the people list has it.</summary>
    private string NameOf(Guid id) => _people.Find(id)?.Name ?? Texts.Person.Unnamed;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HomeTip))]
    public partial bool IsHome { get; private set; }

    /// <summary>
    /// Not home shows the make-home tip; home by default (not chosen) shows the "you" tip; a chosen
    /// home shows the chosen tip.
    /// </summary>
    public string HomeTip => !IsHome
        ? Texts.Person.MakeHomeTip
        : !_people.HomeIsChosen ? Texts.Person.HomeTipYou : Texts.Person.HomeTipChosen;

    [RelayCommand]
    private void ToggleHome()
    {
        if (PersonId is not { } id)
            return;

        // If this person is already the chosen home, the choice is cleared; if they are home only
        // by default, they become the chosen home.
        _people.SetHome(_people.Home == id && _people.HomeIsChosen ? null : id);
        // HomeTip is raised explicitly because HomeIsChosen can change while IsHome stays true,
        // and then the setter raises nothing.
        IsHome = _people.Home == id;
        OnPropertyChanged(nameof(HomeTip));
    }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(MeTip))]
    public partial bool IsMe { get; private set; }

    public string MeTip => IsMe ? Texts.Person.MeTipYou : Texts.Person.MeTip;

    [RelayCommand]
    private async Task ToggleMe()
    {
        if (PersonId is not { } id)
            return;

        // Clearing Me leaves any personal source in place.
        if (_people.Me == id)
        {
            _people.SetMe(null);
            return;
        }
        _people.SetMe(id);
        try
        {
            // If the personal source cannot be made, the error is shown but Me stays set to this
            // person.
            await CitationEdits.EnsurePersonalSourceAsync(_database, id);
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Person.PersonalSourceNotMade, ex.Message);
        }
    }
}
