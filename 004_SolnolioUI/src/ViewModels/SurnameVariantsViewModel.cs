using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>How one spelling of a surname looks in the surnames view: how many bear it, and who they are.</summary>
public sealed record SurnameSpellingRow(string Text, int Count, IReadOnlyList<RelationshipStep> Persons, int More)
{
    /// <summary>The spelling and how many bear it.</summary>
    public string Label => $"{Text} ({Count:N0})";

    /// <summary>Whether there are any people listed under this spelling.</summary>
    public bool HasPersons => Persons.Count > 0;

    /// <summary>The note saying there are more bearers of it than the few that are named.</summary>
    public string? MoreText => More > 0 ? Texts.Surnames.More(More) : null;

    /// <summary>Whether there are more bearers of this spelling than the few that are named.</summary>
    public bool HasMore => More > 0;
}

/// <summary>One line of the similar-surnames view: several spellings, possibly one, that are the same name.</summary>
public sealed record SurnameGroupRow(string Title, IReadOnlyList<SurnameSpellingRow> Spellings);

/// <summary>
/// The similar-surnames view: the surnames among the open family's people that are one name
/// with its spelling changed around, with the people under each spelling; a line with one
/// spelling is a surname under just that spelling.
/// </summary>
/// <remarks>
/// Hangs off the pane. The grouping is done by the core; the view reads the groups and the
/// people under each spelling, and reads again a moment after the data changes.
/// </remarks>
public sealed partial class SurnameVariantsViewModel : ViewModelBase, System.IDisposable
{
    /// <summary>
    /// How long the data must stay unchanged before the view reads again.
    /// </summary>
    private static readonly System.TimeSpan DataChangeDelay = System.TimeSpan.FromMilliseconds(400);

    /// <summary>
    /// How many bearers are named under each spelling; the rest are only counted.
    /// </summary>
    private const int NameListPeople = 8;

    private readonly PaneViewModel pane;
    private readonly IDatabaseService database;
    private readonly System.Action<System.Action> onUiThread;
    private readonly PersonText _text;
    private bool _attached;
    private int _version;
    private CancellationTokenSource? _changeDelay;

    /// <summary>A new surnames view for the pane, reading through the database it shows.</summary>
    public SurnameVariantsViewModel(PaneViewModel pane, IDatabaseService database, System.Action<System.Action> onUiThread)
    {
        this.pane = pane;
        this.database = database;
        this.onUiThread = onUiThread;
        this._text = new PersonText();
        this.Rows = System.Array.Empty<SurnameGroupRow>();
        this.Summary = "";
    }

    /// <summary>Whether a tree is open for this pane.</summary>
    public bool IsDatabaseOpen => database.Current is not null;

    /// <summary>Whether the lines are being read.</summary>
    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    /// <summary>The similar-surname lines.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial IReadOnlyList<SurnameGroupRow> Rows { get; private set; }

    /// <summary>Whether the last reading was made with a tree open.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    public partial bool HasRead { get; private set; }

    /// <summary>Whether there are no lines to show, a reading having been made that found none.</summary>
    public bool ShowsEmpty => HasRead && Rows.Count == 0;

    /// <summary>How many names with more than one spelling, and how many spellings those come to, or nothing at all.</summary>
    [ObservableProperty]
    public partial string Summary { get; private set; }

    /// <summary>What could not be read, while the lines could not be.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    /// <summary>Whether there is a reason the lines could not be read right now.</summary>
    public bool HasNotice => Notice is not null;

    /// <summary>The view's title.</summary>
    public string Heading => Texts.Surnames.Heading;

    /// <summary>What the view is.</summary>
    public string Help => Texts.Surnames.Help;

    /// <summary>What a view with nothing to show says.</summary>
    public string EmptyText => Texts.Surnames.Empty;

    /// <summary>Start reading the surnames, and read them again on each change from then on.</summary>
    public void Attach()
    {
        // Attaching twice would add the handlers twice and read on every change twice.
        if (_attached)
        {
            return;
        }

        _attached = true;
        database.DataChanged += OnDataChanged;
        database.CurrentChanged += OnDataChanged;
        // Not awaited; the reading finishes on its own and reports through the properties.
        Reload();
    }

    /// <summary>Stop reading the data while the view is away.</summary>
    public void Detach()
    {
        if (!_attached)
        {
            return;
        }

        _attached = false;
        database.DataChanged -= OnDataChanged;
        database.CurrentChanged -= OnDataChanged;
        // Drops a pending delayed reading so nothing reloads once the view is away; Reload also
        // returns early when not attached.
        _changeDelay?.Cancel();
    }

    /// <summary>Stop reading the data, as <see cref="Detach"/> does.</summary>
    public void Dispose() => Detach();

    private void OnDataChanged(object? sender, System.EventArgs e)
    {
        // Saves come a line at a time while one is being entered; one reading after
        // the run, so the surname being typed is not re-read on every keystroke.
        _changeDelay?.Cancel();
        // Each change cancels the pending delay and starts a new one, so only the last change in a
        // 400 ms run reaches Reload.
        _changeDelay = new CancellationTokenSource();
        var token = _changeDelay.Token;
        System.Threading.Tasks.Task.Delay(DataChangeDelay, token).ContinueWith(
            _ => onUiThread(() =>
            {
                // IsDatabaseOpen is computed from the database, so it must be raised by hand; a
                // change of tree also comes through here.
                OnPropertyChanged(nameof(IsDatabaseOpen));
                Reload();
            }),
            token,
            System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion,
            System.Threading.Tasks.TaskScheduler.Default);
    }

    /// <summary>Read the tree's surnames again and lay out the lines of them that are the same name.</summary>
    [RelayCommand]
    public async Task Reload()
    {
        if (!_attached)
        {
            return;
        }

        // Each reading takes a new number so that one finishing after a later one has started can
        // tell it is stale; the older reading then drops its results rather than overwrite the
        // newer lines.
        var version = ++_version;
        this.IsLoading = true;
        try
        {
            var groups = database.Current is null
                ? System.Array.Empty<SurnameGroup>()
                : await this.database.ReadSurnameVariantsAsync();

            // The people under each spelling: the first few each, the rest under
            // MoreText; one read of the tree for them all.
            var shown = groups.SelectMany(g => g.Spellings.Skip(1))
                .SelectMany(s => s.Persons.Take(NameListPeople)).Distinct().ToList();
            var details = await this.database.ReadTreeDetailsAsync(
                new TreeDetailsRequest(shown, System.Array.Empty<System.Guid>()));
            // A later reading has started while this one awaited, so its groups and details are
            // left unused.
            if (version != _version)
            {
                return;
            }

            var rows = new List<SurnameGroupRow>();
            foreach (var group in groups)
            {
                // Every spelling of the name, in the core's order, for example "Smith / Smyth".
                var title = string.Join(" / ", group.Spellings.Select(s => s.Text));
                var spellings = new List<SurnameSpellingRow>();
                // The first spelling lists nobody; each other spelling lists the first few who bear it.
                foreach (var (spelling, index) in group.Spellings.Select((spelling, index) => (spelling, index)))
                {
                    if (index == 0)
                    {
                        spellings.Add(new SurnameSpellingRow(spelling.Text, spelling.Count, [], 0));
                        continue;
                    }

                    var persons = new List<RelationshipStep>();
                    foreach (var person in spelling.Persons.Take(NameListPeople))
                    {
                        persons.Add(new RelationshipStep(person, details.Person(person).Name, _text.Life(details.Person(person))));
                    }

                    spellings.Add(new SurnameSpellingRow(
                        spelling.Text,
                        spelling.Count,
                        persons,
                        System.Math.Max(0, spelling.Count - NameListPeople)));
                }

                rows.Add(new SurnameGroupRow(title, spellings));
            }

            this.Rows = rows;
            // With no tree open the empty-view text stays hidden, since an empty list then means
            // nothing was read rather than nothing found.
            this.HasRead = database.Current is not null;
            this.Notice = null;
            // The number of groups and the total spellings across them; with no groups the summary
            // is blank.
            this.Summary = groups.Count == 0
                ? ""
                : Texts.Surnames.Summary(groups.Count, groups.Sum(g => g.Spellings.Count));
        }
        catch (System.Exception exception) when (exception is System.InvalidOperationException or System.IO.IOException)
        {
            // On a read failure Rows and Summary keep their last values, and the notice stays
            // until a reading succeeds; other exceptions are not caught here.
            this.Notice = exception.Message;
        }
        finally
        {
            // Only the latest reading clears the loading flag; a stale one returning early must
            // not hide the spinner while the newer one still runs.
            if (version == _version)
            {
                this.IsLoading = false;
            }
        }
    }

    /// <summary>Open one of a spelling's people: in the pane beside when neither pane follows the other, otherwise in this one.</summary>
    [RelayCommand]
    private void OpenPerson(System.Guid personId)
    {
        // The pane beside is used only when it exists and neither pane follows the other;
        // otherwise the person opens here.
        var target = pane.Beside is { IsFollowing: false } beside && !pane.IsFollowing
            ? beside
            : pane;
        target.ShowRecord(personId);
        target.Section = AppSection.Person;
    }
}
