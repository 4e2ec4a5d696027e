namespace Solnolio.UI.Services;

using Solnolio.Core.Settings;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Which parts the person page shows, and where each one goes.
///
/// The page is a list of rows from top to bottom, held here and
/// persisted. A row of one section spans the page; a row of two
/// carries a divider between them.
///
/// Everything works in whole sections; the detailed cards and the
/// map each count as one. At most two sections share a row.
/// </summary>
public sealed class PersonLayout {
    /// <summary>
    /// The identifiers the settings store for each section.
    /// </summary>
    private static readonly IReadOnlyDictionary<PersonSection, string> Ids =
        new Dictionary<PersonSection, string> {
            [PersonSection.Timeline] = "timeline",
            [PersonSection.Names] = "names",
            [PersonSection.Events] = "events",
            [PersonSection.Sources] = "sources",
            [PersonSection.Notes] = "notes",
            [PersonSection.Tasks] = "tasks",
            [PersonSection.Media] = "media",
            [PersonSection.Map] = "map",
            [PersonSection.OnlineSearch] = "online_search",
        };

    /// <summary>
    /// Every section the overview can lay out; the online search is
    /// not one of them.
    /// </summary>
    public static IReadOnlyList<PersonSection> All { get; } =
        new List<PersonSection>(
            System.Enum.GetValues<PersonSection>()
                .Where(s => s != PersonSection.OnlineSearch));
    /// <summary>
    /// Applied only when the settings hold no rows and nothing hidden.
    /// </summary>
    public static IReadOnlySet<PersonSection> HiddenByDefault { get; } =
        new HashSet<PersonSection> {
            PersonSection.Timeline,
            PersonSection.Sources,
            PersonSection.Notes,
            PersonSection.Tasks,
            PersonSection.Media,
        };

    /// <summary>
    /// Raised after every save, on a reset, and when a header or sidebar option changes.
    /// </summary>
    public event System.EventHandler? Changed;
    private List<Row> _rows = new();
    private HashSet<PersonSection> _hidden = new();

    /// <summary>
    /// The settings are kept before Load, which reads them.
    /// </summary>
    public PersonLayout(PersonPageSettings settings) {
        _settings = settings;
        Load();
    }

    /// <summary>The page as it currently stands, top to bottom.</summary>
    public IReadOnlyList<IReadOnlyList<PersonSection>> VisibleRows =>
        Visible(_rows);

    /// <summary>
    /// These options write straight to the settings without Save, because they are not part of the
    /// rows.
    /// </summary>
    public bool AlwaysCompact {
        get => _settings.AlwaysCompact;
        set {
            if (value != _settings.AlwaysCompact) {
                _settings.AlwaysCompact = value;
                Changed?.Invoke(this, System.EventArgs.Empty);
            }
        }
    }

    public bool SidebarStaysInView {
        get => _settings.SidebarStaysInView;
        set {
            if (value != _settings.SidebarStaysInView) {
                _settings.SidebarStaysInView = value;
                Changed?.Invoke(this, System.EventArgs.Empty);
            }
        }
    }

    public bool ShowsAge {
        get => _settings.HeaderShowsAge;
        set {
            if (value != _settings.HeaderShowsAge) {
                _settings.HeaderShowsAge = value;
                Changed?.Invoke(this, System.EventArgs.Empty);
            }
        }
    }

    public bool IsShown(PersonSection section) => !_hidden.Contains(section);

    public void SetShown(PersonSection section, bool shown) {
        // Remove and Add report whether anything changed, so an unchanged state does not save or
        // raise Changed.
        if (shown ? _hidden.Remove(section) : _hidden.Add(section))
            Save();
    }

    /// <summary>
    /// Whether moving <paramref name="section"/> onto
    /// <paramref name="target"/> at <paramref name="drop"/> would
    /// change the page.
    /// </summary>
    public bool CanMove(
        PersonSection section, PersonSection target,
        SectionDrop drop) {
        System.Collections.Generic.List<Row>? moved =
            Moved(section, target, drop);
        // Compares only what is on screen, so a drop that just reshuffles hidden sections does not
        // count as a change.
        return moved != null
            && !SameRows(Visible(moved), VisibleRows);
    }

    /// <summary>
    /// Puts <paramref name="section"/> where it was dropped on
    /// <paramref name="target"/>. Both have to be showing.
    /// Returns whether the layout changed.
    /// </summary>
    public bool Move(
        PersonSection section, PersonSection target,
        SectionDrop drop) {
        if (!CanMove(section, target, drop))
            return false;
        // Same arguments as the CanMove check just passed, so this gives the same non-null rows.
        _rows = Moved(section, target, drop)!;
        Save();
        return true;
    }

    /// <summary>
    /// Whether <paramref name="section"/> can move one step up.
    /// </summary>
    public bool CanMoveUp(PersonSection section) {
        (PersonSection target, SectionDrop drop)? step =
            Step(section, up: true);
        return step != null && CanMove(section, step.Value.target,
            step.Value.drop);
    }

    public bool MoveUp(PersonSection section) {
        (PersonSection target, SectionDrop drop)? step =
            Step(section, up: true);
        return step != null && Move(section, step.Value.target,
            step.Value.drop);
    }

    public bool CanMoveDown(PersonSection section) {
        (PersonSection target, SectionDrop drop)? step =
            Step(section, up: false);
        return step != null && CanMove(section, step.Value.target,
            step.Value.drop);
    }

    public bool MoveDown(PersonSection section) {
        (PersonSection target, SectionDrop drop)? step =
            Step(section, up: false);
        return step != null && Move(section, step.Value.target,
            step.Value.drop);
    }

    /// <summary>
    /// Whether <paramref name="section"/> can go up against the
    /// section above, side by side with it.
    /// </summary>
    public bool CanPlaceBesideAbove(PersonSection section) {
        // Dropping on the right puts the section beside the one above, in second place.
        if (BesideAbove(section) is not PersonSection above)
            return false;
        return CanMove(section, above, SectionDrop.Right);
    }

    public bool PlaceBesideAbove(PersonSection section) {
        if (BesideAbove(section) is not PersonSection above)
            return false;
        return Move(section, above, SectionDrop.Right);
    }

    /// <summary>Whether <paramref name="section"/> shares its row and so can trade sides.</summary>
    public bool CanSwapSides(PersonSection section) => Partner(section) is not null;

    /// <summary>
    /// Trades sides with the section sharing the row. Returns
    /// whether the layout changed.
    /// </summary>
    public bool SwapSides(PersonSection section) {
        // Fails when the section has no shown partner in its row.
        if (Partner(section) is not PersonSection partner)
            return false;
        PersonSection[] row = VisibleRows
            .First(r => r.Contains(section)).ToArray();
        // The first section dropped to the right of its partner ends up second, and the other way
        // round.
        return Move(section, partner,
            row[0] == section ? SectionDrop.Right : SectionDrop.Left);
    }

    /// <summary>
    /// The share of the row taken by <paramref name="section"/>,
    /// or an even half when it has no row of its own to share.
    /// </summary>
    public double SplitOf(PersonSection section) =>
        RowOf(section) is not { } row ? 0.5
            : row.Sections[0] == section ? row.Split : 1 - row.Split;

    /// <summary>
    /// Sets the share taken by <paramref name="section"/> in its
    /// row of two, as the divider was dragged to; the other half is
    /// whatever is left. Returns whether the split changed.
    /// </summary>
    public bool SetSplit(PersonSection section, double share) {
        if (Partner(section) is not { } || RowOf(section) is not { } row
                || !double.IsFinite(share))
            return false;
        // A share that small or large leaves a section too thin to use.
        double value = System.Math.Round(
            System.Math.Clamp(row.Sections[0] == section ? share : 1 - share,
                0.1, 0.9), 3);
        // Comparing after rounding means a drag too small to register does not save.
        if (value == row.Split)
            return false;
        row.Split = value;
        Save();
        return true;
    }

    public bool CanResetSplit(PersonSection section) =>
        Partner(section) != null && SplitOf(section) != 0.5;

    public bool ResetSplit(PersonSection section) =>
        SetSplit(section, 0.5);

    /// <summary>
    /// The default layout again, with the sections hidden by
    /// default hidden.
    /// </summary>
    public void Reset() {
        // Empty lists make Load treat the page as fresh. Nothing is saved here, so Changed is
        // raised directly.
        _settings.OverviewRows = new();
        _settings.OverviewSplits = new();
        _settings.HiddenSections = new();
        Load();
        Changed?.Invoke(this, System.EventArgs.Empty);
    }

    private Row? RowOf(PersonSection section) =>
        _rows.FirstOrDefault(r => r.Sections.Contains(section));

    /// <summary>
    /// The rows after putting <paramref name="section"/> where it
    /// was dropped on <paramref name="target"/>, or <c>null</c>
    /// when that is not something the page can show.
    /// </summary>
    private List<Row>? Moved(
        PersonSection section, PersonSection target,
        SectionDrop drop) {
        if (section == target || !IsShown(section) || !IsShown(target))
            return null;
        // Works on copies, so CanMove can try a drop without touching the live rows; only Move
        // commits the result.
        List<Row> rows = _rows
            .Select(r => r.Copy()).ToList();

        Row source = rows.First(r => r.Sections.Contains(section));
        bool top = source.Sections.Contains(target);
        double split = source.Split;

        source.Sections.Remove(section);
        // The emptied row is dropped before the target is looked up, so the index below already
        // accounts for its removal.
        if (source.Sections.Count == 0)
            rows.Remove(source);
        // A row that shrinks to one keeps its divider, so getting
        // the pair back puts the two back where they were; only a
        // regrouped row starts even.
        int index = rows.FindIndex(r => r.Sections.Contains(target));
        Row host = rows[index];

        switch (drop) {
            case SectionDrop.Above:
                rows.Insert(index, new Row(new(1) { section }));
                break;
            case SectionDrop.Below:
                rows.Insert(index + 1, new Row(new(1) { section }));
                break;
            default:
                List<PersonSection> others = host.Sections
                    .Where(s => s != target).ToList();
                // Onto the second of two sections there is no room
                // left in the row.
                if (others.Any(IsShown))
                    return null;
                // Hidden sections that shared the row get rows of
                // their own below it.
                rows.InsertRange(index + 1,
                    others.Select(s => new Row(new(1) { s })));
                host.Sections.Clear();
                host.Sections.AddRange(drop == SectionDrop.Left
                    ? new[] { section, target }
                    : new[] { target, section });
                // When the section only trades places with its partner in the same row, the first
                // section changes, so the split is flipped to keep each section's width. For
                // example, [A, B] at 0.3 becomes [B, A] at 0.7, and B still takes 0.7. A pair
                // formed from different rows starts even.
                host.Split = top ? 1 - split : 0.5;
                break;
        }
        return rows;
    }

    /// <summary>
    /// The spot a step <paramref name="up"/> moves
    /// <paramref name="section"/> to: out of its row above or below
    /// the section it shares it with, or else above or below the
    /// first section of the neighbouring visible row.
    /// </summary>
    private (PersonSection target, SectionDrop drop)? Step(
        PersonSection section, bool up) {
        IReadOnlyList<IReadOnlyList<PersonSection>> rows = VisibleRows;
        int at = IndexOf(rows, section);
        if (at < 0)
            return null;
        // A section that shares its row first steps out of that row, before it moves past any
        // other row.
        if (Partner(section) is PersonSection partner)
            return (partner, up ? SectionDrop.Above : SectionDrop.Below);
        int step = up ? at - 1 : at + 1;
        if (step < 0 || step >= rows.Count)
            return null;
        // The first section of the neighbouring row stands for that whole row; Above or Below
        // inserts a new row and never joins the neighbouring one.
        return (rows[step][0], up ? SectionDrop.Above : SectionDrop.Below);
    }

    /// <summary>
    /// The section in the visible row above
    /// <paramref name="section"/>, when both rows hold one section
    /// each.
    /// </summary>
    private PersonSection? BesideAbove(PersonSection section) {
        IReadOnlyList<IReadOnlyList<PersonSection>> rows = VisibleRows;
        int at = IndexOf(rows, section);
        // Both rows must be single, because pairing into a row of two would leave no room.
        return at > 0 && rows[at].Count == 1 && rows[at - 1].Count == 1
            ? rows[at - 1][0] : null;
    }

    /// <summary>
    /// The section sharing a visible row with
    /// <paramref name="section"/>, when it has one.
    /// </summary>
    private PersonSection? Partner(PersonSection section) {
        IReadOnlyList<IReadOnlyList<PersonSection>> rows = VisibleRows;
        int at = IndexOf(rows, section);
        return at >= 0 && rows[at].Count == 2
            ? rows[at].First(s => s != section) : null;
    }

    private static int IndexOf(
        IReadOnlyList<IReadOnlyList<PersonSection>> rows,
        PersonSection section) {
        for (int i = 0; i < rows.Count; i++)
            if (rows[i].Contains(section))
                return i;
        return -1;
    }

    /// <summary>
    /// The page the rows describe: what is shown, in its order,
    /// with what is hidden taken out. An empty row is never shown.
    /// </summary>
    private IReadOnlyList<IReadOnlyList<PersonSection>> Visible(
            List<Row> rows) {
        // Rows whose sections are all hidden disappear, so row indices here can differ from those
        // in _rows.
        var visible = rows
            .Select(r => (IReadOnlyList<PersonSection>)r.Sections
                .Where(IsShown).ToList())
            .Where(r => r.Count > 0)
            .ToList();
        return visible;
    }

    /// <summary>
    /// Whether a drop left nothing on screen different. Rows that
    /// show the same sections in the same order are the same page;
    /// a divider's split is not compared.
    /// </summary>
    private static bool SameRows(
        IReadOnlyList<IReadOnlyList<PersonSection>> a,
        IReadOnlyList<IReadOnlyList<PersonSection>> b) =>
        a.Count == b.Count
            && a.Zip(b).All(p => p.First.SequenceEqual(p.Second));

    private readonly PersonPageSettings _settings;

    private void Load() {
        var seen = new HashSet<PersonSection>();
        var loaded = new List<Row>();
        var rowsIn = _settings.OverviewRows ?? new();
        var splitsIn = _settings.OverviewSplits ?? new();
        for (int i = 0; i < rowsIn.Count; i++) {
            // Splits pair with rows by position. A missing, non-finite or out-of-range value falls
            // back to an even 0.5.
            double split = i < splitsIn.Count
                && double.IsFinite(splitsIn[i])
                && splitsIn[i] is >= 0.1 and <= 0.9
                    ? splitsIn[i] : 0.5;
            var row = new Row(new(), split);
            foreach (string id in rowsIn[i] ?? new List<string>()) {
                PersonSection? section = Parse(id);
                // Unknown identifiers, sections outside All and repeats are skipped; the first
                // occurrence of a section wins.
                if (section is null
                    || !All.Contains(section.Value)
                    || !seen.Add(section.Value))
                    continue;
                // A stored row with more than two known sections overflows into further rows of at
                // most two, which start at an even split.
                if (row.Sections.Count == 2) {
                    loaded.Add(row);
                    row = new Row(new(), 0.5);
                }
                row.Sections.Add(section.Value);
            }
            if (row.Sections.Count > 0)
                loaded.Add(row);
        }
        // Every section the settings do not mention gets a row of its own at the bottom, so each
        // section in All is always in some row.
        loaded.AddRange(All
            .Where(s => !seen.Contains(s))
            .Select(s => new Row(new() { s })));
        _rows = loaded;

        // Settings with no rows and nothing hidden stand for a fresh
        // page, which hides the sections hidden by default.
        var hiddenIn = _settings.HiddenSections ?? new();
        // Hidden identifiers that name no section are dropped here.
        _hidden = rowsIn.Count == 0 && hiddenIn.Count == 0
            ? new HashSet<PersonSection>(HiddenByDefault)
            : new HashSet<PersonSection>(
                hiddenIn.Select(Parse).OfType<PersonSection>());
    }

    private void Save() {
        _settings.OverviewRows = _rows
            .Select(r => r.Sections
                .Select(s => Ids[s]).ToList())
            .ToList();
        // Written in the same order as the rows, because Load matches splits to rows by index.
        _settings.OverviewSplits = _rows
            .Select(r => r.Split).ToList();
        // Saved in the order of All; only sections in All are kept.
        _settings.HiddenSections = All
            .Where(_hidden.Contains)
            .Select(s => Ids[s]).ToList();
        Changed?.Invoke(this, System.EventArgs.Empty);
    }

    /// <summary>One row of the page, with how its sections split it.</summary>
    private sealed class Row(List<PersonSection> sections,
                             double split = 0.5) {
        public List<PersonSection> Sections { get; } = sections;

        /// <summary>
        /// The share of the row taken by its first section.
        /// </summary>
        public double Split { get; set; } = split;

        /// <summary>
        /// The section list is copied, so editing the copy leaves the original row alone.
        /// </summary>
        public Row Copy() => new(Sections.ToList(), Split);
    }

    /// <summary>
    /// The section a stored identifier names, or <c>null</c> when
    /// it names none.
    /// </summary>
    internal static PersonSection? Parse(string id) {
        var hit = Ids.FirstOrDefault(p => p.Value == id);
        // On a miss, FirstOrDefault gives a default pair whose Value is null.
        return hit.Value is null ? null : hit.Key;
    }

    internal static string IdOf(PersonSection section) => Ids[section];
}
