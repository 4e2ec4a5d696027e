using System.Globalization;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Statistics;
using Solnolio.Graph.Layout;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Behind the statistics screen.
/// </summary>
/// <remarks>
/// <para>
/// <b>The numbers are statistics the core computed, and they are whole.</b>
/// <see cref="TreeStatistics"/> reads the open tree directly, and nothing here has been rounded or
/// clipped on its way to the screen.
/// </para>
/// <para>
/// <b>The work runs on a background thread.</b> For a large tree that takes a moment, so the figures
/// appear shortly after the section does.
/// </para>
/// <para>
/// <b>It refreshes itself when the data does.</b> <see cref="IDatabaseService.DataChanged"/> fires
/// after an edit, an import and an undo. It is debounced, so a burst of edits recomputes once
/// instead of once per edit.
/// </para>
/// </remarks>
/// <param name="pane">The pane that opens people and sections.</param>
/// <param name="database">The store the figures are read from.</param>
/// <param name="onUiThread">
/// Marshals a delegate to the UI thread. The application passes its dispatcher; tests pass a
/// direct invoke, so everything here is settable from a test.
/// </param>
public sealed partial class StatisticsViewModel(
    PaneViewModel pane,
    IDatabaseService database,
    Action<Action> onUiThread,
    PlacePreferences? places = null,
    Func<DateTimeOffset>? now = null) : ViewModelBase, IDisposable
{
    // The changes that raise DataChanged arrive as a burst, so debounce: long enough that a run of
    // edits is one read, short enough that the page is current when the user looks at it.
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(400);

    private static readonly PersonText Persons = new PersonText();

    private readonly PaneViewModel _pane = pane;
    private readonly IDatabaseService _database = database;
    private readonly Action<Action> _onUiThread = onUiThread;
    private readonly PlacePreferences? _places = places;
    /// <summary>
    /// Without a clock the local time is used. Tests pass one so that the "ago" texts are
    /// predictable.
    /// </summary>
    private readonly Func<DateTimeOffset> _now = now ?? (() => DateTimeOffset.Now);

    private bool _attached;
    private bool _stale = true;
    private int _version;
    private CancellationTokenSource? _load;
    private CancellationTokenSource? _changeDelay;

    /// <summary>
    /// The headline numbers.
    /// </summary>
    public IReadOnlyList<StatTile> Tiles { get; private set; } = [];

    /// <summary>What the database is, as opposed to what is in it — footprint, dates, spans.</summary>
    public IReadOnlyList<StatFact> DatabaseFacts { get; private set; } = [];

    /// <summary>The newest changes, with the change that made them.</summary>
    public IReadOnlyList<RecentChangeRow> RecentChanges { get; private set; } = [];

    /// <summary>Male and Female as shares of <see cref="FamilyStatistics.Persons"/>.</summary>
    public IReadOnlyList<ShareRow> Sexes { get; private set; } = [];

    /// <summary>Living and deceased; <see cref="FamilyStatistics.LivingUnknown"/> joins when present.</summary>
    public IReadOnlyList<ShareRow> Living { get; private set; } = [];

    /// <summary>Averages, records, rates — values with no bar to draw.</summary>
    public IReadOnlyList<StatFact> Facts { get; private set; } = [];

    /// <summary>How much of the tree carries the detail the researcher adds — sources above all.</summary>
    public IReadOnlyList<MeterRow> Completeness { get; private set; } = [];

    /// <summary>Surnames, and first names split by sex — <see cref="FamilyStatistics.FirstGivenName"/>.</summary>
    public IReadOnlyList<RankedList> Names { get; private set; } = [];

    /// <summary>The decade lines and the month comparisons.</summary>
    public IReadOnlyList<StatChartCard> Charts { get; private set; } = [];

    /// <summary>Where births and deaths happen, what events there are, and from which countries.</summary>
    public IReadOnlyList<RankedList> PlaceLists { get; private set; } = [];

    /// <summary>The longest line first, then the oldest, most marriages, and so on.</summary>
    public IReadOnlyList<StatPersonList> Records { get; private set; } = [];

    /// <summary>
    /// The checks the software itself can make, and what they found.
    /// </summary>
    public IReadOnlyList<StatPersonList> Checks { get; private set; } = [];

    /// <summary>
    /// False while no tree is open.
    /// </summary>
    public bool IsDatabaseOpen => _database.Current is not null;

    /// <summary>
    /// True from <see cref="Reload"/> until counting finishes.
    /// </summary>
    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    /// <summary>
    /// What the screen says instead of figures when computing them failed.
    /// Never the value it failed to compute.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }

    /// <summary>True when there is a <see cref="Notice"/> to show.</summary>
    public bool HasNotice => Notice is not null;

    /// <summary>
    /// The numbers behind the tab, or null when there are no numbers to show.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasStatistics), nameof(HasPersons))]
    public partial TreeStatistics? Statistics { get; private set; }

    /// <summary>False when no tree is open, or this one has nothing in it to be statistics of.</summary>
    public bool HasStatistics => Statistics is not null;

    /// <summary>True when the tree has any people at all — the rest being empty lists, not absent ones.</summary>
    public bool HasPersons => Statistics?.Family.Persons > 0;

    /// <summary>The title with the open tree's name, or the bare word with no tree open.</summary>
    public string Heading => _database.Current?.Name is { } name
        ? Texts.Statistics.TitleFor(name)
        : Texts.Statistics.Title;

    /// <summary>The file the figures are of — shown where a researcher goes to find it.</summary>
    public string DatabasePath => Statistics?.Database.Path ?? "";

    /// <summary>True when there is at least one change to see — empty on a fresh file.</summary>
    public bool HasRecentChanges => RecentChanges.Count > 0;

    /// <summary>
    /// Changes recorded per month — <see cref="DatabaseFigures.Activity"/> as a chart card.
    /// Null on a new tree, where there is nothing to chart.
    /// </summary>
    public StatChartCard? Activity { get; private set; }

    /// <summary>
    /// The longest line with both its ends named.
    /// </summary>
    public StatPersonList? LongestLine { get; private set; }

    /// <summary>True when at least one check found something worth asking about.</summary>
    public bool HasChecks => Checks.Count > 0;

    // --- lifetime ---

    /// <summary>
    /// Starts listening to data changes and fetches the figures when they are stale.
    /// </summary>
    public void Attach()
    {
        // Attach is idempotent. A second call would subscribe the handlers twice and every change
        // would reload twice.
        if (_attached)
            return;
        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;
        // The open tree may have changed while detached, when CurrentChanged was not being heard.
        OnPropertyChanged(nameof(IsDatabaseOpen));
        if (_stale)
            Reload();
    }

    /// <summary>
    /// Stops listening. The page keeps its last figures: reopening after a quick collapse repaints
    /// the same numbers rather than flashing back to a spinner.
    /// </summary>
    public void Detach()
    {
        if (!_attached)
            return;
        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDatabaseChanged;
        // Marked stale so the next Attach recomputes. Changes made while detached are not heard,
        // and the kept figures may be out of date.
        _stale = true;
        // A load cancelled here never reaches Apply, so IsLoading can stay true until the next
        // Attach starts a fresh Reload.
        Cancel(ref _load);
        Cancel(ref _changeDelay);
    }

    /// <inheritdoc/>
    public void Dispose() => Detach();

    // --- refresh ---

    private void OnDataChanged(object? sender, EventArgs args)
    {
        // Each change cancels the pending delay and starts a new one, so only the last change in a
        // burst survives the full 400 ms. With OnlyOnRanToCompletion a cancelled delay skips the
        // continuation, and no reload is queued for the earlier edits.
        var pending = Replace(ref _changeDelay);
        Task.Delay(DataChangeDelay, pending.Token).ContinueWith(
            _ => _onUiThread(Reload),
            pending.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    private void OnDatabaseChanged(object? sender, EventArgs args)
    {
        // CurrentChanged may be raised off the UI thread, so all property changes and the reload
        // are marshalled.
        _onUiThread(() =>
        {
            OnPropertyChanged(nameof(IsDatabaseOpen));
            OnPropertyChanged(nameof(Heading));
            // The old tree's figures are cleared at once, so they are never shown under the new
            // tree's heading while the new figures compute.
            Show(null);
            Reload();
        });
    }

    /// <summary>
    /// Recomputes the figures. While detached it only marks them stale.
    /// </summary>
    [RelayCommand]
    public void Reload()
    {
        // While detached no work runs. Only the flag is set, and Attach picks it up.
        if (!_attached)
        {
            _stale = true;
            return;
        }
        // The flag is cleared before anything starts, so an Attach during the load does not start
        // a second one.
        _stale = false;
        if (_database.Current is null)
        {
            // The version is bumped even though nothing is started, so any load still in flight
            // sees a mismatch and discards its result instead of repainting a closed tree.
            ++_version;
            Cancel(ref _load);
            Show(null);
            IsLoading = false;
            return;
        }
        var version = ++_version;
        // Replacing cancels the previous load's token. The version check still guards against a
        // job that has already passed the point where it could be cancelled.
        var cancellation = Replace(ref _load);
        IsLoading = true;
        _ = LoadAsync(version, cancellation.Token);
    }

    private async Task LoadAsync(int version, CancellationToken cancellationToken)
    {
        try
        {
            var statistics = await _database.ReadStatisticsAsync(cancellationToken).ConfigureAwait(false);
            // A newer Reload or a closed tree has bumped _version since this job started. Its
            // figures belong to an older state and are dropped without touching the UI.
            if (version != _version)
                return;

            void Apply()
            {
                // This is checked again on the UI thread, because a Reload can run between the
                // background check and this delegate being dispatched. Without it an older result
                // could overwrite a newer one.
                if (version != _version)
                    return;
                // Clears the finished job's source so a later Cancel does not reach a job that has
                // already completed.
                _load = null;
                Notice = null;
                Show(statistics);
                IsLoading = false;
            }

            _onUiThread(Apply);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            // Cancellation is excluded by the filter above, so an abandoned job never leaves a
            // notice behind. Any other failure replaces the spinner with its message, and the
            // previous figures stay as they were.
            void Apply()
            {
                if (version != _version)
                    return;
                _load = null;
                Notice = exception.Message;
                IsLoading = false;
            }

            _onUiThread(Apply);
        }
    }

    // --- commands ---

    [RelayCommand]
    private void OpenPerson(Guid personId)
    {
        // The record is selected before the section switches, so the person page opens on that
        // person rather than on its previous one.
        _pane.ShowRecord(personId);
        _pane.Section = AppSection.Person;
    }

    [RelayCommand]
    private void OpenSection(StatTile tile)
    {
        // Tiles built without a section, such as Events and Notes, open nothing.
        if (tile.Section is { } section)
            _pane.Section = section;
    }

    // --- building ---

    private void Show(TreeStatistics? statistics)
    {
        // Every list is rebuilt from the same statistics object, or all of them are emptied
        // together on null, so the sections never mix figures from two computations.
        Statistics = statistics;
        Tiles = statistics is null ? [] : BuildTiles(statistics);
        DatabaseFacts = statistics is null ? [] : BuildDatabaseFacts(statistics.Database);
        RecentChanges = statistics is null ? [] : [.. statistics.Database.Recent.Select(RecentRow)];
        Activity = statistics is null ? null : BuildActivity(statistics.Database);
        Sexes = statistics is null ? [] : BuildSexes(statistics.Family);
        Living = statistics is null ? [] : BuildLiving(statistics.Family);
        Facts = statistics is null ? [] : BuildFacts(statistics);
        Completeness = statistics is null ? [] : BuildCompleteness(statistics);
        // LongestLine is assigned before Records, because Records reads it to put the longest line
        // first.
        LongestLine = statistics?.Family.LongestLine is { } line ? BuildLongestLine(line) : null;
        Names = statistics is null ? [] : BuildNames(statistics.Family);
        Charts = statistics is null ? [] : BuildCharts(statistics.Family);
        PlaceLists = statistics is null ? [] : BuildPlaceLists(statistics);
        Records = statistics is null
            ? []
            : [
                // The longest line leads: it is the page's answer to "how far back does this tree go".
                .. (LongestLine is { } longest ? new[] { longest } : []),
                // Then the records themselves, in a fixed order.
                .. BuildRecords(statistics.Family),
            ];
        Checks = statistics is null ? [] : BuildChecks(statistics.Family);
        // An empty property name tells bindings that every property changed. This is needed
        // because most lists here are plain properties with private setters that raise nothing
        // themselves.
        OnPropertyChanged(string.Empty);
    }

    /// <summary>The localised rendering of a count, with digit grouping.</summary>
    private static string N(long value) => value.ToString("N0", CultureInfo.CurrentCulture);

    /// <summary>A decimal without trailing zeroes — <c>74.3</c>, not <c>74.31666…</c>.</summary>
    private static string Decimal(double value) => value.ToString("0.#", CultureInfo.CurrentCulture);

    /// <summary>A share as a whole percentage, or a dash when there is nothing to compare with.</summary>
    private static string Percent(long part, long whole) =>
        whole == 0 ? "–" : (part / (double)whole).ToString("0%", CultureInfo.CurrentCulture);

    /// <summary>part/whole as a 0–1 fraction for a bar, or 0 when there is nothing to compare with.</summary>
    private static double Share(long part, long whole) => whole == 0 ? 0 : part / (double)whole;

    /// <summary>A byte count in the largest unit that keeps it to three figures.</summary>
    public static string Bytes(long bytes)
    {
        Func<object, string>[] large =
        [
            Texts.Statistics.Kilobytes,
            Texts.Statistics.Megabytes,
            Texts.Statistics.Gigabytes,
            Texts.Statistics.Terabytes,
        ];
        double value = bytes;
        int unit = 0;
        // The unit index stops at terabytes, so larger sizes show as more than 1024 TB rather than
        // failing. For example, 1,500,000 bytes becomes 1464.8 KB, then 1.43 MB, and is shown as
        // "1.4" MB. A value of 10 or more is shown with no decimal.
        while (value >= 1024 && unit < large.Length)
        {
            value /= 1024;
            ++unit;
        }
        // Under 1024 the raw byte count is shown, with no fraction.
        return unit == 0
            ? Texts.Statistics.Bytes(bytes)
            : large[unit - 1](value.ToString(value < 10 ? "0.0" : "0", CultureInfo.CurrentCulture));
    }

    /// <summary>
    /// How long ago an instant was, in words — a date once it is more than a week ago.
    /// </summary>
    public static string Ago(DateTimeOffset at, DateTimeOffset now)
    {
        var span = now - at;
        // The order of these tests matters. Seconds, minutes and hours are tested on elapsed time,
        // but "yesterday" is tested on calendar dates in the offset of now, so it must come before
        // the day count. Whole days then never drop below 2. At 08:00 on the 10th, an instant at
        // 20:00 on the 8th is 36 hours ago, which truncates to 1 day but is shown as 2 days. From
        // a week on, a date is shown.
        return span.TotalSeconds < 60
            ? Texts.Statistics.JustNow
            : span.TotalSeconds < 3600
                ? Texts.Statistics.MinutesAgo((int)span.TotalMinutes)
                : span.TotalSeconds < 86400
                    ? Texts.Statistics.HoursAgo((int)span.TotalHours)
                    : now.Date.AddDays(-1) == at.ToOffset(now.Offset).Date
                        ? Texts.Statistics.Yesterday
                        : span.TotalSeconds < 604800
                            ? Texts.Statistics.DaysAgo(Math.Max(2, (int)span.TotalDays))
                            : at.ToOffset(now.Offset).ToString("d MMM yyyy", CultureInfo.CurrentCulture);
    }

    /// <summary>A stored Unix-millisecond instant, in the offset of the current time.</summary>
    private DateTimeOffset Local(long unixMs)
    {
        var instant = DateTimeOffset.FromUnixTimeMilliseconds(unixMs);
        // Shown in the offset of the injected clock rather than the machine's zone, so a test
        // clock fixes the rendering too.
        return instant.ToOffset(_now().Offset);
    }

    // Each tile opens the page that owns its records, where there is one.
    private static List<StatTile> BuildTiles(TreeStatistics statistics)
    {
        var counts = statistics.Counts;
        return
        [
            new(Texts.Common.Persons, N(counts.Persons), Section: AppSection.Person),
            new(Texts.Statistics.Families, N(counts.Families), Section: AppSection.Family),
            new(
                Texts.Common.Events, N(statistics.Events.Total),
                Texts.Statistics.WithSource(Percent(statistics.Events.Cited, statistics.Events.Total)))
            ,
            new(Texts.Common.Places, N(counts.Places), Section: AppSection.Places),
            new(
                Texts.Common.Sources, N(counts.Sources),
                counts.Repositories > 0 ? Texts.Statistics.Repositories(counts.Repositories) : null,
                Section: AppSection.Sources),
            new(
                Texts.Common.Citations, N(counts.Citations),
                Section: AppSection.Sources),
            new(
                Texts.Common.Media, N(counts.MediaItems),
                counts.MediaFiles != counts.MediaItems
                    ? Texts.Statistics.Files(counts.MediaFiles)
                    : null,
                Section: AppSection.Media),
            new(Texts.Common.Notes, N(counts.Notes)),
            new(
                Texts.Statistics.ResearchTasks, N(counts.Tasks),
                counts.Tasks > 0
                    ? Texts.Statistics.OpenTasks(counts.OpenTasks)
                    : null,
                Section: AppSection.Research),
        ];
    }

    private List<StatFact> BuildDatabaseFacts(DatabaseFigures d)
    {
        List<StatFact> facts =
        [
            new(Texts.Statistics.FileSize, Bytes(d.FileBytes)),
            new(Texts.Statistics.MediaFiles, Bytes(d.MediaBytes), d.MediaFolder),
        ];
        if (d.CreatedAt is { } created)
            facts.Add(new(Texts.Statistics.Created, Local(created).ToString("d MMM yyyy", CultureInfo.CurrentCulture)));
        if (d.LastChangedAt is { } changed)
        {
            var at = Local(changed);
            facts.Add(new(Texts.Statistics.LastChanged, Ago(at, _now()), at.ToString("f", CultureInfo.CurrentCulture)));
        }
        facts.Add(new(Texts.Statistics.ChangesRecorded, N(d.Changes), Texts.Statistics.ChangesRecordedTip));
        facts.Add(new(
            Texts.Statistics.FormatVersion,
            d.SchemaVersion.ToString(CultureInfo.CurrentCulture),
            Texts.Statistics.FormatVersionTip));
        return facts;
    }

    private RecentChangeRow RecentRow(RecentChange change)
    {
        var at = Local(change.At);
        var moment = at.ToString("f", CultureInfo.CurrentCulture);
        var kind = change.Kind switch
        {
            "undo" => Texts.Statistics.KindUndo,
            "redo" => Texts.Statistics.KindRedo,
            "import" => Texts.Statistics.KindImport,
            "merge" => Texts.Statistics.KindMerge,
            _ => "",
        };
        // The author joins the moment when the change recorded one.
        var when = change.Author.Length > 0
            ? Texts.Statistics.ChangedBy(moment, change.Author)
            : moment;
        // Unknown change kinds get no tag, and a change with no author shows its moment alone.
        return new(change.Description, Ago(at, _now()), when, kind);
    }

    private static StatChartCard? BuildActivity(DatabaseFigures d)
    {
        if (d.Activity.Count == 0)
            return null;
        // Activity is null, not an empty chart, when nothing has been recorded. The card is hidden
        // rather than drawn bare.
        var data = new ChartData(
            ChartKind.Columns,
            [.. d.Activity.Select(m => new DateTime(m.Year, m.Month, 1).ToString("MMM yy", CultureInfo.CurrentCulture))],
            [new(Texts.Statistics.Changes, [.. d.Activity.Select(m => (double?)m.Count)])],
            v => N((long)v));
        return new(Texts.Statistics.Activity, Texts.Statistics.ActivityHelp, data, Span: 1);
    }

    private static List<ShareRow> BuildSexes(FamilyStatistics f)
    {
        var rows = new List<ShareRow>
        {
            new(Texts.Common.Male, N(f.Males), Share(f.Males, f.Persons), Percent(f.Males, f.Persons), Kind: "male"),
            new(Texts.Common.Female, N(f.Females), Share(f.Females, f.Persons), Percent(f.Females, f.Persons), Kind: "female"),
        };
        // Other and unknown sexes get rows only when present. They share one colour kind.
        if (f.OtherSex > 0)
            rows.Add(new(Texts.Common.OtherSex, N(f.OtherSex), Share(f.OtherSex, f.Persons), Percent(f.OtherSex, f.Persons), Kind: "sex-unknown"));
        if (f.UnknownSex > 0)
            rows.Add(new(Texts.Common.Unknown, N(f.UnknownSex), Share(f.UnknownSex, f.Persons), Percent(f.UnknownSex, f.Persons), Kind: "sex-unknown"));
        return rows;
    }

    private static List<ShareRow> BuildLiving(FamilyStatistics f)
    {
        var rows = new List<ShareRow>
        {
            new(Texts.Common.Living, N(f.Living), Share(f.Living, f.Persons), Percent(f.Living, f.Persons)),
            new(Texts.Statistics.Deceased, N(f.Deceased), Share(f.Deceased, f.Persons), Percent(f.Deceased, f.Persons)),
        };
        // The "not known" row carries its share inside a tip text, unlike the two rows above it.
        if (f.LivingUnknown > 0)
            rows.Add(new(Texts.Statistics.LivingNotKnown, N(f.LivingUnknown), Share(f.LivingUnknown, f.Persons),
                Texts.Statistics.LivingNotKnownTip(Percent(f.LivingUnknown, f.Persons))));
        return rows;
    }

    private static string Years(AgeSummary age) =>
        age.Average is { } value ? Texts.Statistics.Years(Decimal(value)) : "–";

    private static string? AgeTip(AgeSummary age) =>
        age.Median is { } median ? Texts.Statistics.AgeTip(Decimal(median), age.Count) : null;

    // Averages and records, with no bar: these are values, not proportions.
    private static List<StatFact> BuildFacts(TreeStatistics s)
    {
        var f = s.Family;
        var facts = new List<StatFact>();
        // Each average appears only when it has at least one person behind it, so no row reads
        // "–".
        if (f.AgeAtDeath.Count > 0)
            facts.Add(new(Texts.Statistics.AverageAgeAtDeath, Years(f.AgeAtDeath), AgeTip(f.AgeAtDeath)));
        if (f.FirstMarriageMen.Count > 0)
            facts.Add(new(Texts.Statistics.MenFirstMarriage, Years(f.FirstMarriageMen), AgeTip(f.FirstMarriageMen)));
        if (f.FirstMarriageWomen.Count > 0)
            facts.Add(new(Texts.Statistics.WomenFirstMarriage, Years(f.FirstMarriageWomen), AgeTip(f.FirstMarriageWomen)));
        if (f.ChildrenPerFamily.Count > 0)
        {
            // The per-decade averages are weighted by the number of families in each decade,
            // giving the mean over all families. For example, 3.0 over 10 families and 5.0 over 30
            // families gives (30 + 150) / 40 = 4.5, not 4.0.
            double children = f.ChildrenPerFamily.Sum(d => d.Average * d.Count) / f.ChildrenPerFamily.Sum(d => d.Count);
            facts.Add(new(Texts.Statistics.ChildrenPerFamily, Decimal(children), Texts.Statistics.ChildrenPerFamilyTip));
        }
        facts.Add(new(Texts.Statistics.LivedTo100, N(f.Centenarians)));
        if (f.Twins > 0 || f.Triplets > 0)
            facts.Add(new(Texts.Statistics.Twins,
                f.Triplets > 0 ? Texts.Statistics.TwinsAndTriplets(N(f.Twins), N(f.Triplets)) : N(f.Twins),
                Texts.Statistics.TwinsTip));
        // The span needs both an earliest birth and the decade table. It runs from the earliest
        // birth, marked "~" when approximate, to the last decade that has any births.
        if (f.EarliestBorn.FirstOrDefault() is { } earliest && f.BirthsAndDeaths.Count > 0)
        {
            // If no decade has a birth, the earliest value stands in, so Max never runs on an
            // empty sequence.
            int lastBirthDecade = f.BirthsAndDeaths
                .Where(d => d.Births > 0)
                .Select(d => d.Decade)
                .DefaultIfEmpty(earliest.Value)
                .Max();
            facts.Add(new(
                Texts.Statistics.BirthsSpan,
                $"{(earliest.IsApproximate ? "~" : "")}{earliest.Value} – {Decade(lastBirthDecade)}"));
        }
        return facts;
    }

    private static List<MeterRow> BuildCompleteness(TreeStatistics s)
    {
        var c = s.Family.Completeness;
        MeterRow Meter(string label, int part, long whole) =>
            new(label, Percent(part, whole), Share(part, whole), Texts.Statistics.PartOf(part, whole));
        return
        [
            Meter(Texts.Statistics.MeterBirthDate, c.WithBirthDate, c.Persons),
            Meter(Texts.Statistics.MeterBirthPlace, c.WithBirthPlace, c.Persons),
            Meter(Texts.Statistics.MeterDeathDate, c.WithDeathDate, c.Deceased),
            Meter(Texts.Statistics.MeterBothParents, c.WithBothParents, c.Persons),
            new(Texts.Statistics.MeterEventsWithSource,
                Percent(s.Events.Cited, s.Events.Total), Share(s.Events.Cited, s.Events.Total),
                Texts.Statistics.PartOf(s.Events.Cited, s.Events.Total)),
            Meter(Texts.Statistics.MeterNoRelatives, c.WithoutRelatives, c.Persons),
            Meter(Texts.Statistics.MeterNoEvents, c.WithoutEvents, c.Persons),
        ];
    }

    /// <summary>One figure as a display row the person's own lifespan formatter can read.</summary>
    private static TreePersonInfo Info(StatPersonRef person) =>
        new(
            person.Name, person.Birth?.Date.Sort,
            person.Birth is { } birth ? new(birth.Date.Value, birth.Date.Phrase, birth.IsSubstitute) : null,
            person.Death is { } death ? new(death.Date.Value, death.Date.Phrase, death.IsSubstitute) : null,
            person.IsDeceased);

    private static StatPersonRow Row(StatPersonRef person, string value, string? tip = null) =>
        new(person.Id, person.Name, null, null, Persons.Life(Info(person)), value, tip);

    /// <summary>
    /// A family with a missing partner shows an empty name in that slot, with no id to open.
    /// </summary>
    private static StatPersonRow Row(FamilyFigure family, string value) => new(
        family.Partner1?.Id, family.Partner1?.Name ?? new NameParts(),
        family.Partner2?.Id, family.Partner2?.Name ?? new NameParts(),
        Life: null, Value: value);

    /// <summary>A figure, marking it approximate when the dates behind it were (see <see cref="PersonFigure"/>).</summary>
    private static string Approx(PersonFigure figure) =>
        figure.IsApproximate
            ? "~" + figure.Value
            : figure.Value.ToString(CultureInfo.CurrentCulture);

    /// <summary>The longest recorded line, both ends named.</summary>
    private static StatPersonList BuildLongestLine(GenerationLine line) => new(
        Texts.Statistics.Generations(line.Generations),
        Texts.Statistics.LongestLineHelp,
        [Row(line.From, Texts.Statistics.Earliest), Row(line.To, Texts.Statistics.Latest)]);

    private static RankedList Ranked(string title, IReadOnlyList<RankedItem> items, string? help = null, string kind = "") =>
        new(title, help, Bars(items.Select(i => (i.Label, i.Count)), kind: kind));

    /// <summary>
    /// Rows whose lengths are proportional to their counts, measured against the largest one.
    /// </summary>
    /// <remarks>
    /// <paramref name="kind"/> tags the rows — <see cref="ShareRow.Kind"/> selects the colour.
    /// </remarks>
    private static List<ShareRow> Bars(IEnumerable<(string Label, int Count)> items, string kind = "")
    {
        var rows = items.ToList();
        // Bars are scaled against the largest count, with a floor of 1 so that an empty list or
        // all-zero counts never divide by zero. For example, counts 40 and 10 give lengths 1.0 and
        // 0.25.
        int max = rows.Count == 0 ? 1 : Math.Max(1, rows.Max(i => i.Count));
        return rows.Select(i => new ShareRow(i.Label, N(i.Count), i.Count / (double)max, Kind: kind)).ToList();
    }

    // Surnames, then first names split by sex.
    private static List<RankedList> BuildNames(FamilyStatistics f) =>
    [
        Ranked(Texts.Statistics.FamilyNames, f.Surnames, Texts.Statistics.FamilyNamesHelp),
        Ranked(Texts.Statistics.MenNames, f.MaleGivenNames, Texts.Statistics.FirstGivenName, kind: "male"),
        Ranked(Texts.Statistics.WomenNames, f.FemaleGivenNames, Texts.Statistics.FirstGivenName, kind: "female"),
    ];

    private List<RankedList> BuildPlaceLists(TreeStatistics s)
    {
        var f = s.Family;
        // Countries are named in the language the place preferences choose.
        var language = _places?.Style.Language ?? PlaceLanguage.Own;
        // A country code the country list does not know is shown as it was recorded.
        var countries = f.BirthCountries.Select(c => ((Countries.Find(c.Key)?.Name(language)) ?? c.Key, c.Count));
        string? withoutCountry = f.BirthsWithoutCountry > 0
            ? Texts.Statistics.BirthsWithoutCountry(f.BirthsWithoutCountry) : null;
        return
        [
            new(
                Texts.Statistics.BirthPlaces, null,
                Bars(f.BirthPlaces.Select(p => (p.Text, p.Count)), kind: "")),
            new(
                Texts.Statistics.DeathPlaces, null,
                Bars(f.DeathPlaces.Select(p => (p.Text, p.Count)), kind: "")),
            new(Texts.Statistics.CountriesOfBirth, withoutCountry, Bars(countries, kind: "")),
            // Only the most frequent event types are listed.
            new(
                Texts.Statistics.EventTypes, Texts.Statistics.EventTypesHelp,
                Bars(s.Events.Types.Take(10).Select(t => (t.Label, t.Count)), kind: "")),
        ];
    }

    private static string Decade(int decade) => Texts.Statistics.Decade(decade);

    /// <summary>
    /// The decade charts and the month comparisons, each only when there is data for it.
    /// </summary>
    private static List<StatChartCard> BuildCharts(FamilyStatistics f)
    {
        var charts = new List<StatChartCard>();
        if (f.BirthsAndDeaths.Count > 0)
        {
            var data = new ChartData(
                ChartKind.Columns,
                [.. f.BirthsAndDeaths.Select(d => Decade(d.Decade))],
                [
                    new(Texts.Statistics.Births, [.. f.BirthsAndDeaths.Select(d => (double?)d.Births)]),
                    new(Texts.Statistics.Deaths, [.. f.BirthsAndDeaths.Select(d => (double?)d.Deaths)]),
                ],
                v => N((long)Math.Round(v)));
            charts.Add(new(Texts.Statistics.BirthsDeathsByDecade, Texts.Statistics.BirthsDeathsByDecadeHelp, data, Span: 2));
        }
        if (f.LifeExpectancy.Count > 0)
        {
            charts.Add(new(
                Texts.Statistics.AgeAtDeath, Texts.Statistics.AgeAtDeathHelp(3),
                DecadeLines(f.LifeExpectancy, Texts.Statistics.Average, Texts.Statistics.Median), Span: 1));
        }
        if (f.ChildrenPerFamily.Count > 0)
        {
            charts.Add(new(
                Texts.Statistics.ChildrenPerFamily, Texts.Statistics.ChildrenPerFamilyHelp,
                DecadeLines(f.ChildrenPerFamily, Texts.Statistics.Average, Texts.Statistics.Median), Span: 1));
        }
        // Births and deaths per month as shares of their own totals, so the two compare.
        int births = f.BirthMonths.Sum();
        int deaths = f.DeathMonths.Sum();
        if (births + deaths > 0)
        {
            // The year only serves to name the month. Only the abbreviated month name, in the
            // current culture, is used.
            var months = Enumerable.Range(1, 12)
                .Select(m => new DateTime(2000, m, 1).ToString("MMM", CultureInfo.CurrentCulture)).ToList();
            var data = new ChartData(
                ChartKind.Columns, months,
                [
                    new(Texts.Statistics.Births, [.. f.BirthMonths.Select(c => births == 0 ? null : (double?)(100.0 * c / births))]),
                    new(Texts.Statistics.Deaths, [.. f.DeathMonths.Select(c => deaths == 0 ? null : (double?)(100.0 * c / deaths))]),
                ],
                v => Texts.Statistics.PercentValue(Decimal(v)));
            charts.Add(new(
                Texts.Statistics.BirthsDeathsByMonth,
                Texts.Statistics.BirthsDeathsByMonthHelp(Texts.Statistics.BirthCount(births), Texts.Statistics.DeathCount(deaths)),
                data, Span: 1));
        }
        int marriages = f.MarriageMonths.Sum();
        if (marriages > 0)
        {
            var months = Enumerable.Range(1, 12)
                .Select(m => new DateTime(2000, m, 1).ToString("MMM", CultureInfo.CurrentCulture)).ToList();
            var data = new ChartData(
                ChartKind.Columns, months,
                [new(Texts.Statistics.Marriages, [.. f.MarriageMonths.Select(c => (double?)c)])],
                v => N((long)Math.Round(v)));
            charts.Add(new(
                Texts.Statistics.MarriagesByMonth, Texts.Statistics.MarriagesByMonthHelp(marriages),
                data, Span: 1));
        }
        return charts;
    }

    /// <summary>Two per-decade averages as lines over the decades both have a figure for.</summary>
    private static ChartData DecadeLines(IReadOnlyList<DecadeValue> values, string first, string second)
    {
        // This expects values sorted by decade, non-empty and a whole number of decades apart.
        // Both callers check Count > 0 first. Decades missing in between become null points, which
        // leaves gaps in the lines. For example, 1900 and 1930 give four decades, 1900 to 1930. A
        // repeated decade would make ToDictionary throw.
        var decades = Enumerable
            .Range(0, (values[^1].Decade - values[0].Decade) / 10 + 1)
            .Select(i => values[0].Decade + i * 10)
            .ToList();
        var byDecade = values.ToDictionary(v => v.Decade);
        return new(
            ChartKind.Lines, [.. decades.Select(Decade)],
            [
                new(first, [.. decades.Select(d => byDecade.TryGetValue(d, out var v) ? (double?)v.Average : null)]),
                new(second, [.. decades.Select(d => byDecade.TryGetValue(d, out var v) ? (double?)v.Median : null)]),
            ],
            Decimal);
    }

    private static List<StatPersonList> BuildRecords(FamilyStatistics f)
    {
        var lists = new List<StatPersonList>();
        void Add(string title, string? help, IEnumerable<StatPersonRow> rows)
        {
            var list = rows.ToList();
            if (list.Count > 0)
                lists.Add(new(title, help, list));
        }

        Add(Texts.Statistics.OldestAtDeath, null, f.OldestAtDeath.Select(p => Row(p.Person, Texts.Statistics.Years(Approx(p)))));
        Add(Texts.Statistics.MostChildren, Texts.Statistics.MostChildrenHelp, f.MostChildren.Select(p => Row(p.Person, Texts.Statistics.Children(p.Value))));
        Add(Texts.Statistics.MostMarriages, null, f.MostMarriages.Select(p => Row(p.Person, Texts.Statistics.MarriageCount(p.Value))));
        // Marriage records name both partners.
        Add(Texts.Statistics.LongestMarriages, Texts.Statistics.LongestMarriagesHelp, f.LongestMarriages.Select(m => Row(m, Texts.Statistics.Years(m.IsApproximate ? $"~{m.Value}" : m.Value.ToString(CultureInfo.CurrentCulture)))));
        Add(Texts.Statistics.LargestFamilies, null, f.LargestFamilies.Select(m => Row(m, Texts.Statistics.Children(m.Value))));
        Add(Texts.Statistics.EarliestBorn, null, f.EarliestBorn.Select(p => Row(p.Person, Texts.Statistics.Born(Approx(p)))));
        Add(Texts.Statistics.OldestFathers, Texts.Statistics.AgeAtChildBirth, f.OldestFathers.Select(p => Row(p.Person, Texts.Statistics.Age(Approx(p)))));
        Add(Texts.Statistics.OldestMothers, Texts.Statistics.AgeAtChildBirth, f.OldestMothers.Select(p => Row(p.Person, Texts.Statistics.Age(Approx(p)))));
        Add(Texts.Statistics.YoungestFathers, Texts.Statistics.AgeAtChildBirth, f.YoungestFathers.Select(p => Row(p.Person, Texts.Statistics.Age(Approx(p)))));
        Add(Texts.Statistics.YoungestMothers, Texts.Statistics.AgeAtChildBirth, f.YoungestMothers.Select(p => Row(p.Person, Texts.Statistics.Age(Approx(p)))));
        return lists;
    }

    private static List<StatPersonList> BuildChecks(FamilyStatistics f) => [.. f.Checks.Select(check =>
    {
        // Each check picks its title, its help text and how a person's figure reads. The checks
        // that have no number to show render an empty value.
        var (title, help, value) = check.Check switch
        {
            StatCheck.VeryLongLife => (Texts.Statistics.CheckLongLife(110), Texts.Statistics.CheckLongLifeHelp,
                (System.Func<PersonFigure, string>)(p => Texts.Statistics.Years(Approx(p)))),
            StatCheck.DiedBeforeBirth => (Texts.Statistics.CheckDiedBeforeBirth, Texts.Statistics.CheckDiedBeforeBirthHelp, (System.Func<PersonFigure, string>)(_ => "")),
            StatCheck.YoungParent => (Texts.Statistics.CheckYoungParent(13), Texts.Statistics.AgeAtChildBirth,
                (System.Func<PersonFigure, string>)(p => Texts.Statistics.Age(Approx(p)))),
            StatCheck.OldMother => (Texts.Statistics.CheckOldMother(55), Texts.Statistics.AgeAtChildBirth,
                (System.Func<PersonFigure, string>)(p => Texts.Statistics.Age(Approx(p)))),
            StatCheck.BornAfterMotherDied => (Texts.Statistics.CheckBornAfterMother, Texts.Statistics.CheckBornAfterMotherHelp, (System.Func<PersonFigure, string>)(_ => "")),
            _ => (Texts.Statistics.CheckBornAfterFather, Texts.Statistics.CheckBornAfterFatherHelp, (System.Func<PersonFigure, string>)(_ => "")),
        };
        // When a check found more people than it lists, the heading gives both numbers. Otherwise
        // it gives the plain count.
        string heading = check.Count > check.Persons.Count
            ? Texts.Statistics.FirstShown(check.Count, check.Persons.Count)
            : N(check.Count);
        return new StatPersonList(title, help, [.. check.Persons.Select(p => Row(p.Person, value(p)))], heading);
    })];

    // --- replacing the pending job ---

    private static CancellationTokenSource Replace(ref CancellationTokenSource? source)
    {
        Cancel(ref source);
        // The new source is stored in the field as well as returned, so the next Replace or Cancel
        // reaches it.
        return source = new();
    }

    private static void Cancel(ref CancellationTokenSource? source)
    {
        if (source is null)
            return;
        // The source is cancelled before it is disposed, so anyone waiting on its token is
        // released first. Setting it to null makes a second Cancel a no-op.
        source.Cancel();
        source.Dispose();
        source = null;
    }
}
