using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.Core.Dates;
using Solnolio.Graph.Layout;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Services;

/// <summary>
/// The people list's research score column, read on demand.
///
/// Scores are read separately, for exactly the people a visible cell asks
/// about (a flush takes everything asked for since the last one), and
/// discarded on any database change.
/// </summary>
public sealed class PeopleScores
{
    private readonly Dictionary<Guid, (int? Score, int Version)> _scores = [];
    private readonly HashSet<Guid> _wanted = [];
    private readonly HashSet<Guid> _reading = [];
    private readonly IDatabaseService _database;
    private readonly ResearchPreferences _research;
    private readonly PersonPageSettings _settings;
    private readonly Action<Action> _onUiThread;
    private readonly Func<DateOnly> _today;
    private int _version;

    /// <summary>
    /// Coalesces reads: every DataChanged in a burst cancels the last
    /// delay, so the list only re-asks once the database has settled.
    /// </summary>
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(300);

    private int _session;

    private bool _flushQueued;
    private CancellationTokenSource? _changeDelay;

    /// <summary>
    /// The availability last seen, so a preference change that leaves it
    /// as it was is ignored.
    /// </summary>
    private bool _wasAvailable;

    public PeopleScores(IDatabaseService database, ResearchPreferences research,
        PersonPageSettings settings, Action<Action> onUiThread, Func<DateOnly>? today = null)
    {
        _database = database;
        _research = research;
        _settings = settings;
        _onUiThread = onUiThread;
        _today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
        _wasAvailable = research.Score;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;
        _research.Changed += OnResearchChanged;
    }

    /// <summary>
    /// Off when the preference is; no score is read then.
    /// </summary>
    public bool IsAvailable => _research.Score;

    /// <summary>
    /// The user's own choice, the people list's toolbar toggle.
    /// </summary>
    public bool Shown
    {
        get => _settings.PeopleListShowsScore;
        set
        {
            if (value == _settings.PeopleListShowsScore)
                return;
            _settings.PeopleListShowsScore = value;
            ShownChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>What the column shows and orders by: available and shown.</summary>
    public bool IsShowing => IsAvailable && Shown;

    /// <summary>
    /// The column appears or goes: the people list rebuilds its grid.
    /// </summary>
    public event EventHandler? ShownChanged;

    /// <summary>
    /// The column should redraw: scores were read, or every read was
    /// discarded.
    /// </summary>
    public event EventHandler? ScoresChanged;

    /// <summary>
    /// The person's score, or null where no score is shown and no score is
    /// known.
    /// </summary>
    public int? Get(Guid id)
    {
        if (!IsAvailable)
            return null;
        // Unread is not 0%: a person this page did not read yet asks the
        // queue, on the next flush the page posts for it.
        if ((!_scores.TryGetValue(id, out var known) || known.Version != _version)
            && !_reading.Contains(id) && _wanted.Add(id) && !_flushQueued)
        {
            _flushQueued = true;
            _onUiThread(Flush);
        }
        return known.Score;
    }

    private void Flush()
    {
        _flushQueued = false;
        if (_wanted.Count == 0)
            return;
        // The queue is copied and emptied before the availability check, so ids asked for while
        // scores are off or no document is open are dropped rather than carried into a later
        // flush.
        var ids = _wanted.ToList();
        _wanted.Clear();
        // No read once the preference is off or no document is open.
        if (!IsAvailable || _database.Current is null)
            return;
        _reading.UnionWith(ids);
        // The version and session are taken now, at request time, not when the read lands.
        ReadAsync(ids, _version, _session);
    }

    private async Task ReadAsync(List<Guid> ids, int version, int session)
    {
        Dictionary<Guid, int>? scores = null;
        try
        {
            var details = await _database
                .ReadTreeDetailsAsync(new TreeDetailsRequest(ids, Array.Empty<Guid>()))
                .ConfigureAwait(false);
            var facts = await _database.ReadResearchFactsAsync(ids).ConfigureAwait(false);
            var today = ResearchSuggestions.Today(_today());
            scores = facts.ToDictionary(f => f.PersonId,
                f => ResearchScore.Of(f, details.Person(f.PersonId).Name, today).Percent);
        }
        catch (Exception ex) when (ex is IOException or InvalidOperationException)
        {
            // A locked file or a document mid-close: nothing is stored.
        }
        // Answered either way: the ids leave the reading set even when the
        // read failed, so a later Get can ask for them again.
        _onUiThread(() =>
        {
            _reading.ExceptWith(ids);
            // A read begun before Forget carries an old session and is discarded; a read that
            // failed leaves scores null and stores nothing.
            if (scores is null || session != _session || !IsAvailable)
                return;
            foreach (var id in ids)
                _scores[id] = (scores.TryGetValue(id, out var s) ? s : null, version);
            ScoresChanged?.Invoke(this, EventArgs.Empty);
        });
    }

    private void OnDataChanged(object? sender, DataChangedEventArgs e)
    {
        // Every score read before this change is stale: the version the
        // scores carry is bumped, so they are read again when asked.
        _onUiThread(() =>
        {
            // Bumped at once, not after the delay, so any Get during the burst already treats the
            // old scores as stale.
            _version++;
            _changeDelay?.Cancel();
            var delay = _changeDelay = new CancellationTokenSource();
            // The column is told to redraw only once the changes have
            // stopped for the delay.
            Task.Delay(DataChangeDelay, delay.Token).ContinueWith(_ =>
            {
                _onUiThread(() =>
                {
                    // Checked again on the UI thread: a later change may cancel this delay after
                    // the timer has fired but before this callback runs.
                    if (!delay.IsCancellationRequested)
                        ScoresChanged?.Invoke(this, EventArgs.Empty);
                });
            }, delay.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
        });
    }

    /// <summary>
    /// Forgets every score when the current document closes or is replaced,
    /// and tells the column to redraw.
    /// </summary>
    private void OnDatabaseChanged(object? sender, EventArgs e) =>
        _onUiThread(() =>
        {
            Forget();
            ScoresChanged?.Invoke(this, EventArgs.Empty);
        });

    /// <summary>
    /// The preference switched the scores on or off: every score is
    /// forgotten and the column is rebuilt and redrawn.
    /// </summary>
    private void OnResearchChanged(object? sender, EventArgs e)
    {
        // Compared with the last seen value, since Changed also fires for other research
        // preferences.
        if (_research.Score == _wasAvailable)
            return;
        _wasAvailable = _research.Score;
        Forget();
        // ShownChanged is raised because IsShowing follows availability as well as the user's
        // toggle.
        ShownChanged?.Invoke(this, EventArgs.Empty);
        ScoresChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Forgets the scores, and opens a new session: a read still in the
    /// pool meanwhile must not fill its people back in when it lands.
    /// </summary>
    private void Forget()
    {
        _session++;
        // The version is bumped too, so Get never treats an entry from before the reset as
        // current.
        _version++;
        _scores.Clear();
        _wanted.Clear();
        _reading.Clear();
        // A pending redraw from a data change is cancelled; this reset raises its own.
        _changeDelay?.Cancel();
        _changeDelay = null;
    }
}
