/*
 * Builds a census grid for the selected person and their ancestors up to the chosen number of
 * generations. It reads ancestors from the graph, then source coverage, research facts and tree
 * details from the database. From these it derives census columns and one row of cells per person,
 * and hides shipped columns where nobody has anything but NotExpected. It counts found and missing
 * cells for the summary. LoadAsync computes everything and returns an action that assigns every
 * bound property together; Clear empties them, and changing Generations calls Reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>The shared census grid over the ancestry, as a shell tool.</summary>
public sealed partial class CensusGridViewModel : AncestryToolViewModel
{
    private readonly Graph.Naming.IRelationshipNamer _namer;
    private readonly Func<DateOnly> _today;

    public CensusGridViewModel(
        PaneViewModel pane,
        IDatabaseService database,
        Action<Action> onUiThread,
        PeopleDirectory? people = null,
        Func<DateOnly>? today = null)
        : base(pane, database, onUiThread, people)
    {
        _namer = Graph.Naming.RelationshipNamers.Current;
        // A caller can pass a fixed date so that the census results for a given dataset do not
        // depend on the current local date.
        _today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
    }

    public IReadOnlyList<int> GenerationChoices { get; } = [2, 3, 4, 5, 6];

    /// <summary>
    /// Starts at 4, one of the values offered in GenerationChoices; every change reloads the grid
    /// through OnGenerationsChanged.
    /// </summary>
    [ObservableProperty]
    public partial int Generations { get; set; } = 4;

    [ObservableProperty]
    public partial IReadOnlyList<CensusGridColumn> Columns { get; private set; } =
        Array.Empty<CensusGridColumn>();

    [NotifyPropertyChangedFor(nameof(ShowsNoCensus))]
    [ObservableProperty]
    public partial IReadOnlyList<CensusGridRow> Rows { get; private set; } =
        Array.Empty<CensusGridRow>();

    [NotifyPropertyChangedFor(nameof(ShowsNoCensus))]
    [ObservableProperty]
    public partial bool HasRead { get; private set; }

    /// <summary>
    /// True only after a completed load that produced no columns; before the first read, HasRead
    /// being false keeps the no-census text hidden.
    /// </summary>
    public bool ShowsNoCensus => HasRead && Columns.Count == 0;

    [ObservableProperty]
    public partial string Summary { get; private set; } = "";

    public string Heading => Texts.CensusGrid.Heading;
    public string Help => Texts.CensusGrid.Help;
    public string NoCensusText => Texts.CensusGrid.NoCensus;

    protected override void Clear()
    {
        Columns = Array.Empty<CensusGridColumn>();
        Rows = Array.Empty<CensusGridRow>();
        HasRead = false;
        Summary = "";
    }

    protected override async Task<Action> LoadAsync(
        FamilyGraph graph, Guid person, CancellationToken cancellationToken)
    {
        // The property is copied into a local so the background query uses one fixed depth even if
        // the user changes Generations mid-load.
        int maxGenerations = Generations;
        IReadOnlyList<GraphRelative> ancestors = await Task.Run(
            () => graph.Ancestors(person, maxGenerations), cancellationToken).ConfigureAwait(false);
        // The selected person is put in at generation 0 so they get a row of their own, for which
        // Relation returns an empty label.
        List<GraphRelative> people = [.. ancestors.Prepend(new GraphRelative(person, 0))];
        List<Guid> ids = [.. people.Select(p => p.PersonId)];

        IReadOnlyList<SourceCoverageEntry> coverage =
            await Database.ReadSourceCoverageAsync(cancellationToken).ConfigureAwait(false);
        IReadOnlyList<ResearchFacts> factsRead =
            await Database.ReadResearchFactsAsync(ids, cancellationToken).ConfigureAwait(false);
        // One entry per person is assumed here, since ToDictionary throws when two facts share a
        // PersonId.
        Dictionary<Guid, ResearchFacts> facts = factsRead.ToDictionary(f => f.PersonId);
        TreeDetails details = await Database.ReadTreeDetailsAsync(
            new TreeDetailsRequest(ids, []), cancellationToken).ConfigureAwait(false);

        Core.Dates.DateColumns today = ResearchSuggestions.Today(_today());
        IReadOnlyList<CensusColumn> censuses = CensusColumns.ForGrid(coverage, facts.Values);
        // Rows go nearest generation first, then by BirthSort; a person with no BirthSort sorts as
        // int.MaxValue, after everyone with a known one in that generation.
        people = [.. people.OrderBy(p => p.Generations)
            .ThenBy(p => details.Person(p.PersonId).BirthSort ?? int.MaxValue)];
        // Built after the sort so cells[r] belongs to people[r]; a person without facts gets one
        // uncited NotExpected cell per census, so every row has censuses.Count cells and index i
        // is valid in all of them.
        List<IReadOnlyList<CensusCell>> cells =
        [
            .. people.Select(p => facts.TryGetValue(p.PersonId, out ResearchFacts? f)
                ? ResearchGaps.Census(f, today, censuses)
                : (IReadOnlyList<CensusCell>)[.. censuses.Select(
                    c => new CensusCell(c, CensusStatus.NotExpected, false))]),
        ];

        // A column stays if it is not Shipped, or if at least one person has a status other than
        // NotExpected in it; a shipped census that applies to nobody here is dropped.
        List<int> shown =
        [
            .. Enumerable.Range(0, censuses.Count)
                .Where(i => censuses[i].Origin != CensusOrigin.Shipped
                    || cells.Any(row => row[i].Status != CensusStatus.NotExpected)),
        ];
        // Country labels appear only when the kept columns span more than one distinct country.
        bool several = shown.Select(i => censuses[i].Country).Distinct().Count() > 1;
        List<CensusGridColumn> columns = [.. shown.Select(i => Column(censuses[i], several))];
        List<CensusGridRow> rows = [];
        int found = 0;
        int missing = 0;
        // r indexes people, cells and rows in parallel; the totals count only cells in kept
        // columns.
        for (int r = 0; r < people.Count; r++)
        {
            List<CensusGridCell> rowCells =
            [
                .. shown.Select(i => new CensusGridCell(
                    cells[r][i].Status, cells[r][i].Cited, Tip(cells[r][i]))),
            ];
            found += rowCells.Count(c => c.IsFound);
            missing += rowCells.Count(c => c.IsMissing);
            rows.Add(new CensusGridRow(
                Step(details, people[r].PersonId), Relation(graph, person, people[r]), rowCells));
        }

        // With no columns the summary stays empty, leaving the no-census text on its own.
        string summary = columns.Count == 0
            ? ""
            : Texts.CensusGrid.Summary(found, missing);
        RelationshipStep card = Step(details, person);
        // HasRead is assigned after Columns and Rows, so its change notification re-evaluates
        // ShowsNoCensus against the new columns.
        return () =>
        {
            Card = card;
            Columns = columns;
            Rows = rows;
            HasRead = true;
            Summary = summary;
        };
    }

    private string Relation(FamilyGraph graph, Guid person, GraphRelative p)
    {
        if (p.Generations == 0) return "";
        // Describes p as a direct blood line p.Generations steps up from the selected person,
        // names it using each person's sex from the graph, then capitalises the first letter.
        string name = _namer.Name(new Relationship(
            person, p.PersonId, p.Generations, 0, LineKind.Direct,
            [p.PersonId], null, [person], [], IsBlood: true, IsUncertain: false),
            graph.SexOf);
        return name.Length == 0 ? name : char.ToUpper(name[0]) + name[1..];
    }

    private static CensusGridColumn Column(CensusColumn census, bool withCountry)
    {
        // The year is used when known, so a census with Year 1881 is headed "1881"; otherwise the
        // title is used.
        string heading = census.Year?.ToString() ?? census.Title;
        string tip = census.Origin switch
        {
            CensusOrigin.Shipped => Texts.CensusGrid.ShippedTip(census.Title),
            CensusOrigin.Events => Texts.CensusGrid.EventsTip(census.Title),
            _ => census.Title,
        };
        return new CensusGridColumn(heading, withCountry ? census.Country ?? "" : "", tip);
    }

    /// <summary>
    /// Only Found cells distinguish cited from uncited; NotExpected and any other status share the
    /// last text.
    /// </summary>
    private static string Tip(CensusCell cell) => cell.Status switch
    {
        CensusStatus.Found => cell.Cited
            ? Texts.CensusGrid.FoundCited(cell.Column.Title)
            : Texts.CensusGrid.Found(cell.Column.Title),
        CensusStatus.Missing => Texts.CensusGrid.Missing(cell.Column.Title),
        _ => Texts.CensusGrid.NotExpected(cell.Column.Title),
    };

    partial void OnGenerationsChanged(int value) => Reload();
}
