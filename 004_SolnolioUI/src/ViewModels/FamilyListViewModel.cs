/*
 * Keeps a filtered list of the directory's family entries and turns the user's row choice into
 * opening that family. Attach subscribes to the directory and Detach undoes it; while attached,
 * each directory change runs Refresh. Refresh re-runs the search only when the directory hands out
 * a new list, and otherwise just re-places the highlight. Searches filter on a background task and
 * post their result back through the UI-thread callback. A shared _selecting flag separates
 * highlights set in code from a user's choice, and only a user's choice calls the open callback.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Graph;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Every family record in the archive, with a search box that narrows the list.
/// </summary>
public sealed partial class FamilyListViewModel : ViewModelBase
{
    /// <summary>
    /// Only searches started by typing wait this long; Refresh searches at once.
    /// </summary>
    private static readonly TimeSpan SearchDelay = TimeSpan.FromMilliseconds(120);

    private readonly FamilyDirectory _directory;
    private readonly Action<Action> _onUiThread;
    private readonly Action<FamilyListEntry> _open;
    private CancellationTokenSource? _search;
    /// <summary>
    /// The directory list the current Matches came from, compared by reference in Refresh.
    /// </summary>
    private IReadOnlyList<FamilyListEntry>? _searched;
    private FamilyKey? _current;
    private bool _attached;
    private bool _selecting;

    public FamilyListViewModel(
        FamilyDirectory directory, Action<Action> onUiThread, Action<FamilyListEntry> open)
    {
        _directory = directory;
        _onUiThread = onUiThread;
        _open = open;
    }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsSearching), nameof(Heading))]
    public partial string SearchText { get; set; } = "";

    public bool IsSearching => SearchText.Trim().Length > 0;

    [RelayCommand]
    private void ClearAll() => SearchText = "";

    [ObservableProperty, NotifyPropertyChangedFor(nameof(Heading), nameof(HasNoMatches))]
    public partial IReadOnlyList<FamilyListEntry> Matches { get; private set; } =
        Array.Empty<FamilyListEntry>();

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNoMatches))]
    public partial bool IsLoading { get; private set; }

    public bool HasNoMatches => Matches.Count == 0 && !IsLoading;

    [ObservableProperty]
    public partial FamilyListEntry? Selected { get; set; }

    public event EventHandler? FamilyChosen;

    /// <summary>The list's heading: how many families there are, or how many match.</summary>
    public string Heading => IsSearching
        ? Texts.Families.Matches(Matches.Count)
        : Texts.Families.All(Matches.Count);

    /// <summary>Called on Return while the search box is focused.</summary>
    public void OpenFirstMatch()
    {
        // Assigning Selected goes through OnSelectedChanged, so the first match opens unless it is
        // already the current family.
        if (Matches.Count > 0)
        {
            Selected = Matches[0];
        }
    }

    public void Attach()
    {
        if (_attached)
        {
            return;
        }
        _attached = true;
        _directory.Changed += OnDirectoryChanged;
        // The guard above means each Use here is matched by exactly one Release in Detach.
        _directory.Use();
        Refresh();
    }

    public void Detach()
    {
        if (!_attached)
        {
            return;
        }
        _attached = false;
        // Forgetting the searched list makes the next Attach search again, even if the directory
        // still returns the same list object.
        _searched = null;
        _directory.Changed -= OnDirectoryChanged;
        _directory.Release();
        Cancel();
    }

    /// <summary>Which record the detail is showing, so its row stands out.</summary>
    public void SetCurrent(FamilyKey? key)
    {
        _current = key;
        Select();
    }

    private void OnDirectoryChanged(object? sender, EventArgs e)
    {
        Refresh();
    }

    private void Refresh()
    {
        IsLoading = _directory.IsLoading;
        // A new list object means the entries changed, so it is filtered again; the same object
        // only needs the highlight re-placed.
        if (!ReferenceEquals(_directory.All, _searched))
        {
            Search();
        }
        else
        {
            Select();
        }
    }

    /// <summary>Matches every typed word against the folded text, off the UI thread.</summary>
    private void Search(bool delay = false)
    {
        // A null separator array splits on whitespace, so "  Ann  SMITH" gives ["ann", "smith"].
        var words = SearchText.Split(null as char[], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(w => w.ToLowerInvariant()).ToArray();
        var all = _directory.All;
        _searched = all;
        // An empty query shows the whole list without a task, and cancels any pending search so it
        // can't overwrite the list later.
        if (words.Length == 0)
        {
            Cancel();
            SetMatches(all);
            return;
        }
        Cancel();
        var cancellation = new CancellationTokenSource();
        _search = cancellation;
        Task.Run(async () =>
        {
            if (delay)
            {
                await Task.Delay(SearchDelay, cancellation.Token).ConfigureAwait(false);
            }
            // An entry matches only if its Folded text contains every word, in any order: "ann
            // smith" matches "smith, ann" but not "ann jones".
            var matches = all.Where(e => words.All(e.Folded.Contains)).ToList();
            _onUiThread(() =>
            {
                // The check runs on the UI thread, so a search superseded by later typing, a
                // Refresh or Detach is dropped even if it already finished filtering.
                if (!cancellation.IsCancellationRequested)
                {
                    SetMatches(matches);
                }
            });
        }, cancellation.Token);
    }

    private void SetMatches(IReadOnlyList<FamilyListEntry> matches)
    {
        Matches = matches;
        Select();
    }

    /// <summary>Lands the list's own highlight on the record the archive is showing. Never
    /// opens a window — the archive is already on the screen.</summary>
    private void Select()
    {
        _selecting = true;
        // The current family stays highlighted only while it appears in the visible list;
        // otherwise nothing is selected.
        try { Selected = _current is { } key && _directory.Find(key) is { } entry && (!IsSearching || Matches.Contains(entry)) ? entry : null; }
        finally { _selecting = false; }
    }

    private void Cancel()
    {
        _search?.Cancel();
        _search = null;
    }

    partial void OnSearchTextChanged(string value) => Search(delay: true);

    partial void OnSelectedChanged(FamilyListEntry? value)
    {
        // Code-set highlights and re-choosing the family already shown open nothing.
        if (!_selecting && value is { } entry && entry.Key != _current)
        {
            _open(entry);
            FamilyChosen?.Invoke(this, EventArgs.Empty);
        }
    }
}
