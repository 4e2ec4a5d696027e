/*
 * Computes pedigree collapse for the selected person over up to 30 generations, and finds couples
 * in which both partners are ancestors and are related to each other. The graph work runs in one
 * Task.Run. Tree details are then read only for the repeated ancestors, the couple members and the
 * person. From these it builds generation rows, repeated-ancestor rows, related-couple rows and a
 * summary. The returned action assigns them together, and Clear empties them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.Graph.Naming;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Pedigree collapse: the number of generations in which some ancestor repeats,
/// and the ancestors themselves (repeats are where a pedigree stops being a tree).
/// </summary>
public sealed partial class PedigreeCollapseViewModel : AncestryToolViewModel
{
    public string Heading => Texts.PedigreeCollapse.Heading;
    public string Help => Texts.PedigreeCollapse.Help;

    private readonly IRelationshipNamer _namer = RelationshipNamers.Current;

    /// <summary>
    /// The toolkit generates the public properties from these fields, and the Has flags are
    /// re-raised whenever their lists change.
    /// </summary>
    [ObservableProperty] private IReadOnlyList<PedigreeGenerationRow> generations = [];
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasRepeated))] private IReadOnlyList<PedigreeRow> repeated = [];
    public bool HasRepeated => Repeated.Count > 0;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasRelatedCouples))] private IReadOnlyList<PedigreeRow> relatedCouples = [];
    public bool HasRelatedCouples => RelatedCouples.Count > 0;
    [ObservableProperty] private string summary = "";

    public PedigreeCollapseViewModel(PaneViewModel pane, IDatabaseService database, Action<Action> onUiThread,
        PeopleDirectory? people = null)
        : base(pane, database, onUiThread, people) { }

    protected override void Clear()
    {
        Generations = [];
        Repeated = [];
        RelatedCouples = [];
        Summary = "";
    }

    protected override async Task<Action> LoadAsync(FamilyGraph graph, Guid person, CancellationToken cancellationToken)
    {
        var (analysis, couples) = await Task.Run(() =>
        {
            // The collapse analysis stops at 30 generations, whereas the couple search below takes
            // all ancestors with no limit, so it can reach deeper.
            var pc = graph.PedigreeCollapse(person, 30);

            // Couples who are both ancestors here: for each, look up how the two are related.
            var ancestors = graph.Ancestors(person, int.MaxValue).Select(q => q.PersonId).ToHashSet();
            // Holds each related couple with the first relationship found between them.
            var found = new List<(Guid, Guid, Relationship)>();
            // Real pedigrees fold within a few generations; a pair needing more is not looked for.
            var options = new RelationshipOptions { MaxGenerations = 15, MaxResults = 5 };
            foreach (var a in ancestors)
            {
                // Checked once per ancestor so a cancelled load stops inside the loop rather than
                // finishing every search.
                cancellationToken.ThrowIfCancellationRequested();
                // The CompareTo test visits each couple once, from the partner with the smaller
                // Guid, and skips partners who are not ancestors.
                foreach (var b in graph.Partners(a).Where(p => ancestors.Contains(p) && a.CompareTo(p) < 0))
                {
                    var result = graph.FindRelationships(a, b, options);
                    // The property pattern also rejects a null result; of up to five
                    // relationships, only the first is kept.
                    if (result is { AreRelated: true })
                        found.Add((a, b, result.Relationships[0]));
                }
            }
            return (pc, found);
        }, cancellationToken).ConfigureAwait(false);

        // One person can be both repeated and in a couple, or in several couples, so Distinct
        // keeps each id once in the request.
        var ids = analysis.Repeated.Select(r => r.PersonId)
            .Concat(couples.SelectMany(c => new[] { c.Item1, c.Item2 }))
            .Append(person).Distinct().ToList();
        var details = await Database.ReadTreeDetailsAsync(new TreeDetailsRequest(ids, []), cancellationToken)
            .ConfigureAwait(false);

        // The collapse text and its flag are filled only when Collapse is above zero; otherwise
        // the text is empty.
        var generations = analysis.Generations.Select(g => new PedigreeGenerationRow(g.Generation,
            Texts.PedigreeCollapse.Places(g.Filled, g.Possible),
            Texts.PedigreeCollapse.Persons(g.Distinct),
            g.Collapse > 0 ? Texts.PedigreeCollapse.Collapse(g.Collapse) : "",
            g.Collapse > 0)).ToList();
        var repeated = analysis.Repeated.Select(r => new PedigreeRow(Step(details, r.PersonId),
            Texts.PedigreeCollapse.OnLines(r.Lines, r.NearestGeneration))).ToList();
        // Couples are listed by the Degree of their kept relationship, lowest first.
        var related = couples.OrderBy(c => c.Item3.Degree)
            .Select(c => new PedigreeRow(Step(details, c.Item1), RelatedText(c.Item3, graph), Step(details, c.Item2))).ToList();
        var generationCount = analysis.Generations.Count;
        // No generations means no ancestors at all, which gets its own text instead of zero
        // counts.
        var summary = generationCount == 0
            ? Texts.PedigreeCollapse.NoAncestors
            : Texts.PedigreeCollapse.Summary(generationCount, analysis.Repeated.Count, related.Count);
        var card = Step(details, person);

        return () =>
        {
            Card = card;
            Generations = generations;
            Repeated = repeated;
            RelatedCouples = related;
            Summary = summary;
        };
    }

    private string RelatedText(Relationship relationship, FamilyGraph graph)
    {
        var named = Capitalize(_namer.Name(relationship, graph.SexOf));
        // An uncertain relationship is wrapped in the challenged-line text around its capitalised
        // name.
        return relationship.IsUncertain ? Texts.PedigreeCollapse.ThroughChallenged(named) : named;
    }

    /// <summary>
    /// Empty text is returned unchanged; otherwise only the first character is upper-cased, using
    /// the current culture.
    /// </summary>
    private static string Capitalize(string text) => text.Length == 0
        ? text : char.ToUpper(text[0], System.Globalization.CultureInfo.CurrentCulture) + text[1..];
}
