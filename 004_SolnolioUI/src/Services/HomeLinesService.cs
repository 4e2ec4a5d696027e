using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Settings;
using Solnolio.Graph;
using Solnolio.Graph.Layout;

namespace Solnolio.UI.Services;

/// <summary>
/// What the two-line marking needs from the open database: which lines exist, who sits on them, and
/// what to call them. Computed off the UI thread behind the open tree and recomputed when the tree or
/// the home person changes, or when asked to after a settings change, then published as immutable
/// <see cref="HomeMarks"/> values. Published marks carry what they were asked to show, and a
/// superseded computation is never published.
/// </summary>
public sealed class HomeLinesService
{
    /// <summary>Tree changes arrive in bursts while a person is being fixed up; one recount is enough.</summary>
    private static readonly TimeSpan ChangeDelay = TimeSpan.FromMilliseconds(250);
    private readonly IDatabaseService _database;
    private readonly PeopleDirectory _people;
    private readonly KinshipSettings _settings;
    private readonly Action<Action> _onUiThread;
    private FamilyGraph? _graph;
    private Guid? _home;
    private CancellationTokenSource? _work;

    /// <summary>The marks as of the most recent completed computation.</summary>
    public HomeMarks Current { get; private set; } = HomeMarks.None;

    /// <summary>Raised on the UI thread when <see cref="Current"/> has been replaced.</summary>
    public event EventHandler? Changed;

    public HomeLinesService(
        IDatabaseService database, PeopleDirectory people, KinshipSettings settings, Action<Action> onUiThread)
    {
        _database = database;
        _people = people;
        _settings = settings;
        _onUiThread = onUiThread;
        // Switching databases rebinds immediately; only data edits within a tree wait for the
        // change delay.
        _database.CurrentChanged += (_, _) => _onUiThread(Rebind);
        _database.DataChanged += (_, _) => _onUiThread(() => Compute(ChangeDelay));
        _people.Changed += (_, _) =>
        {
            // Only a change of home matters here; other directory changes leave the marks as they
            // are.
            if (_people.Home != _home)
                Refresh();
        };
        Rebind();
    }

    public KinshipSettings Settings => _settings;

    /// <summary>Settings changed; recompute against the same tree and home.</summary>
    public void Refresh() => Compute(TimeSpan.Zero);

    // --- computation --------------------------------------------------------

    private void Rebind()
    {
        // Unhooking the old graph stops a closed tree's edits from scheduling computations against
        // the new one.
        if (_graph is not null)
            _graph.Changed -= OnGraphChanged;
        _graph = _database.Graph;
        if (_graph is not null)
            _graph.Changed += OnGraphChanged;
        // Any stale result from a different tree or home must not survive the switch.
        Refresh();
    }

    private void OnGraphChanged(object? sender, EventArgs e) => _onUiThread(() => Compute(ChangeDelay));

    private void Compute(TimeSpan delay)
    {
        // Cancelling the previous source makes any in-flight run either stop at its next token
        // check or skip publishing, so only the newest request can reach Show.
        _work?.Cancel();
        var work = new CancellationTokenSource();
        _work = work;
        // The home is captured here and compared by the people handler, so a home change seen
        // after this point triggers a fresh Refresh rather than being lost.
        _home = _people.Home;
        // Everything the background task reads is copied into locals first, so a later Rebind or
        // settings change cannot alter a computation already under way.
        var graph = _graph;
        var home = _home;
        var lineCount = _settings.Lines;
        var showLines = _settings.ShowLines;
        var showBlood = _settings.ShowBlood;
        // Nothing to mark: say so with empty lines so consumers stop drawing.
        var colors = Enumerable.Range(0, lineCount).Select(_settings.ColorOf).ToList();
        // When nothing can be marked, the result is published at once on the calling thread; no
        // task runs and the cancelled one is superseded.
        if (graph is null || home is null || (!showLines && !showBlood))
        {
            Show(new HomeMarks(HomeLines.Empty, showLines, showBlood, colors));
            return;
        }
        // Cancellation before the delay ends throws inside the task; the trailing ContinueWith
        // swallows that and any read failure so nothing surfaces as an unobserved exception.
        _ = Task.Run(async () =>
        {
            if (delay > TimeSpan.Zero)
                await Task.Delay(delay, work.Token).ConfigureAwait(false);
            var lines = graph.HomeLines(home.Value, lineCount);
            // One read for every head's own name; missing persons and undecoded names simply
            // get no name.
            var ids = new List<Guid> { home.Value };
            // Lines without a head hold null and are skipped, so the request covers only the home
            // person plus the heads that exist.
            ids.AddRange(lines.LineHeads.OfType<Guid>());
            var details = await _database.ReadTreeDetailsAsync(new TreeDetailsRequest(ids, []), work.Token)
                .ConfigureAwait(false);
            var names = details.Persons.ToDictionary(p => p.Key, p => p.Value.Name);
            _onUiThread(() =>
            {
                // The check runs on the UI thread, the same thread that cancels, so a result
                // overtaken between the read and this point is dropped here.
                if (!work.IsCancellationRequested)
                    Show(new HomeMarks(lines, showLines, showBlood, colors, names));
            });
        }, work.Token).ContinueWith(_ => { }, TaskScheduler.Default);
    }

    private void Show(HomeMarks marks)
    {
        Current = marks;
        Changed?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>
/// The kinship marking for one tree: the two-line paths laid over it and the words for saying what
/// they mean. Everything anyone could ask is answered synchronously from the path computed on load,
/// so asking keeps nothing alive.
/// </summary>
public sealed class HomeMarks
{
    /// <summary>
    /// Uppercases the first letter for a label in its own right, without disturbing the rest of the
    /// word. "mothers" becomes "Mothers".
    /// </summary>
    private static string Capitalize(string text) =>
        text.Length == 0 ? text : char.ToUpperInvariant(text[0]) + text[1..];
    private readonly IReadOnlyDictionary<Guid, NameParts> _names;
    public HomeMarks(
        HomeLines lines, bool showLines, bool showBlood, IReadOnlyList<string> colors,
        IReadOnlyDictionary<Guid, NameParts>? names = null)
    {
        Lines = lines;
        ShowLines = showLines;
        ShowBlood = showBlood;
        Colors = colors;
        // With no names given, every name lookup misses and callers fall back to generic line
        // words.
        _names = names ?? new Dictionary<Guid, NameParts>();
    }
    public HomeLines Lines { get; }
    public bool ShowLines { get; }
    public bool ShowBlood { get; }

    /// <summary>Per-line colours by colour id from the catalogue, parallel to the lines.</summary>
    public IReadOnlyList<string> Colors { get; }

    /// <summary>True when anything is being marked at all.</summary>
    public bool IsOn => Lines.HomeId is not null && (ShowLines || ShowBlood);

    /// <summary>Where the person stands in terms of the home person, with the lines.</summary>
    public HomeMark Of(Guid personId) => IsOn ? Lines.Of(personId) : HomeMark.None;

    /// <summary>
    /// The home person's full name, or null when it is not known.
    /// </summary>
    public string? HomeName
    {
        get
        {
            if (Lines.HomeId is not { } id)
                return null;
            return NameOf(id);
        }
    }

    /// <summary>
    /// A name that renders to an empty string counts as unknown, so callers use their fallback
    /// instead of showing a blank.
    /// </summary>
    private string? NameOf(Guid id) =>
        _names.TryGetValue(id, out var name)
        && NameTruncator.Render(name, NameTruncationLevel.Full, NameOrder.GivenFirst) is { Length: > 0 } text
            ? text
            : null;

    /// <summary>
    /// The short name of a line for button labels: the line head's first name where it is known,
    /// else the head's full name, and failing that the generic word for the line.
    /// </summary>
    public string ShortLabel(int line)
    {
        // Indices past the known heads, or heads without a name entry, go straight to the generic
        // wording.
        if (line < Lines.LineHeads.Count && Lines.LineHeads[line] is { } head
            && _names.TryGetValue(head, out var name))
        {
            var lead = PersonListOrder.Lead(name);
            if (lead.Length > 0)
                return lead;
            if (NameOf(head) is { } whole)
                return whole;
        }
        // With one generation per side the label is just father's or mother's side; deeper
        // structures name the ancestor couple, e.g. four lines give two generations and line 2
        // reads as mother's father.
        var generations = HomeLines.Generations(Lines.LineCount);
        return Capitalize(generations == 1 ? Side(line) : Ancestor(line, generations));
    }

    /// <summary>
    /// The mark for a family from its two members: nothing when neither is connected, the closest
    /// of the two otherwise - which is what makes the whole family light up as one - with the lines
    /// of the blood-related members where there are any.
    /// </summary>
    public HomeMark OfFamily(Guid? first, Guid? second)
    {
        // Null members are dropped before lookup, so a single-parent family is judged by its one
        // member.
        var marks = Enumerable.OfType<Guid>(new Guid?[] { first, second })
            .Select(Of)
            .Where(m => m.Kinship != Kinship.None)
            .ToList();
        if (marks.Count == 0)
            return HomeMark.None;
        // Closest kinship wins; the lines come from the blood members where there are any.
        var closest = marks.MinBy(m => Rank(m.Kinship))!;
        var blood = marks.Where(m => m.IsBlood).ToList();
        // Lines are OR-ed together, e.g. members on lines 0b0001 and 0b0100 give 0b0101; in-law
        // lines count only when no member is blood.
        var bits = (blood.Count > 0 ? blood : marks).Aggregate<HomeMark, byte>(0, (b, m) => (byte)(b | m.Lines));
        return new HomeMark(
            closest.Kinship, bits, marks.All(m => m.IsUncertain));
    }

    /// <summary>
    /// Lower rank is closer; unknown kinds sort last so any named kinship beats them.
    /// </summary>
    private static int Rank(Kinship kinship) => kinship switch
    {
        Kinship.Home => 0,
        Kinship.Ancestor => 1,
        Kinship.Descendant => 2,
        Kinship.Blood => 3,
        Kinship.Partner => 4,
        _ => 5,
    };

    /// <summary>
    /// In words, for tooltips. Null when nothing is marked or the person is not connected.
    /// </summary>
    public string? Describe(Guid personId) => IsOn ? Describe(Of(personId)) : null;

    /// <summary>
    /// In words, for one specific mark, with "through a challenged link" added for an uncertain one.
    /// </summary>
    public string? Describe(HomeMark mark)
    {
        if (!IsOn || mark.Kinship == Kinship.None)
            return null;
        // IsOn guarantees HomeId is set, so the null-forgiving access cannot fail here.
        var home = NameOf(Lines.HomeId!.Value) ?? Texts.ShellLines.TheHomePerson;
        var lines = LinesText(mark.Lines);
        var relation = mark.Kinship switch
        {
            Kinship.Home => Texts.ShellLines.HomePerson,
            Kinship.Ancestor => lines is null ? Texts.ShellLines.AncestorOf(home) : Texts.ShellLines.AncestorOfInLines(home, lines),
            Kinship.Descendant => Texts.ShellLines.DescendantOf(home),
            Kinship.Blood => lines is null ? Texts.ShellLines.BloodRelativeOf(home) : Texts.ShellLines.BloodRelativeOfInLines(home, lines),
            _ => lines is null ? Texts.ShellLines.PartnerOf(home) : Texts.ShellLines.MarriedInto(lines),
        };
        return mark.IsUncertain ? Texts.ShellLines.ThroughChallengedLink(relation) : relation;
    }

    /// <summary>The line set as words: null when there is nothing to say about it.</summary>
    public string? LinesText(byte bits)
    {
        // A mark on every line says no more than no line at all, so neither gets a qualifier.
        if (bits == 0 || bits == Lines.AllLines)
            return null; // nothing, or every line: no qualification worth saying
        var names = Enumerable.Range(0, Lines.LineCount)
            .Where(i => (bits & (1 << i)) != 0)
            .Select(i => LineTitle(i, lowerCase: true))
            .ToList();
        // Three names give "a, b" joined to the last by the localized conjunction; one name is
        // returned as it stands.
        return names.Count == 1 ? names[0] : Texts.ShellLines.LinesAnd(string.Join(", ", names[..^1]), names[^1]);
    }

    /// <summary>
    /// The name of a line as words, together with the full name of the line's head where it is
    /// known. A head whose name is not known simply contributes no name.
    /// </summary>
    public string LineTitle(int line, bool lowerCase = false)
    {
        var name = LineName(line, Lines.LineCount, lowerCase);
        if (line < Lines.LineHeads.Count && Lines.LineHeads[line] is { } head
            && NameOf(head) is { } headName)
            return Texts.ShellLines.LineWithName(name, headName);
        return name;
    }

    /// <summary>
    /// A line's function as words in the line structure's own generation depth, never a person's name.
    /// </summary>
    public static string LineName(int line, int lineCount, bool lowerCase = false)
    {
        var generations = HomeLines.Generations(lineCount);
        var text = generations == 1 ? Side(line) : Texts.ShellLines.LineOf(Ancestor(line, generations));
        return lowerCase ? text : Capitalize(text);
    }

    /// <summary>
    /// Each line's name by its place in the ancestry: father's side first, mother's side second,
    /// one more step up per generation.
    /// </summary>
    private static string Side(int line) => line == 0 ? Texts.ShellLines.FatherSide : Texts.ShellLines.MotherSide;

    private static string Ancestor(int line, int generations)
    {
        // Any generation count other than 1 or 2 is treated as three, and out-of-range indices
        // fall into the last case.
        if (generations == 2)
            return line switch
            {
                0 => Texts.ShellLines.FatherFather,
                1 => Texts.ShellLines.FatherMother,
                2 => Texts.ShellLines.MotherFather,
                _ => Texts.ShellLines.MotherMother,
            };
        return line switch
        {
            0 => Texts.ShellLines.FatherFatherFather,
            1 => Texts.ShellLines.FatherFatherMother,
            2 => Texts.ShellLines.FatherMotherFather,
            3 => Texts.ShellLines.FatherMotherMother,
            4 => Texts.ShellLines.MotherFatherFather,
            5 => Texts.ShellLines.MotherFatherMother,
            6 => Texts.ShellLines.MotherMotherFather,
            _ => Texts.ShellLines.MotherMotherMother,
        };
    }
    /// <summary>Nothing marked, with the default line colours.</summary>
    public static HomeMarks None { get; } = new(HomeLines.Empty, false, false,
        ["green", "blue", "amber", "rose"]);
}
