using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Graph;

namespace Solnolio.UI.Services;

/// Read a person's immediate family for the surname thread — their father, their mother and their
/// siblings — each as name parts plus the birth year the renderings key on. The <c>sibling</c>
/// relation carries no kind, so siblings are found as the people with both parents here, or
/// failing that the children of whichever parent is recorded; a spouse, or a sibling's parent when
/// no parent is linked, is placed as father or mother by sex.
public static class SurnameFamilyReader
{
    /// One open of a person's relatives on a surname — a Reader bound to the database and the
    /// person list, and the spellings the patronymic rendering learns from them.
    public static SurnameLookup Lookup(IDatabaseService database, PeopleDirectory people) =>
        new((relatives, cancellationToken) => ReadAsync(database, people.Find, relatives, cancellationToken),
            () => database.Graph is { } graph ? LearnSpellings(graph, people.All) : PatronymicSpellings.Empty);

    /// <summary>
    /// Returns the empty facts when no graph is open. Otherwise every parent, sibling and
    /// grandfather comes from the graph, and names and birth years come from the person list.
    /// </summary>
    public static async Task<SurnameFamilyFacts> ReadAsync(
        IDatabaseService database,
        Func<Guid, PersonListEntry> find,
        IReadOnlyList<(Guid Id, RelationKind Relation)> relatives,
        CancellationToken cancellationToken = default)
    {
        var graph = database.Graph;
        if (graph is null)
            return SurnameFamilyFacts.Empty;

        Guid? father = null, mother = null;

        void Settle(Guid id, RelationKind kind)
        {
            switch ((kind, graph.SexOf(id)))
            {
                // The first match wins, because ??= never overwrites. An explicit Father and a
                // male Spouse compete in the order they appear in the relatives list.
                case (RelationKind.Father, _) or (RelationKind.Partner, Sex.Male):
                    father ??= id;
                    break;
                case (RelationKind.Mother, _) or (RelationKind.Partner, Sex.Female):
                    mother ??= id;
                    break;
            }
        }

        foreach (var (id, kind) in relatives.Where(r => r.Relation is RelationKind.Father or RelationKind.Mother or RelationKind.Partner))
            Settle(id, kind);

        var siblings = relatives.Where(r => r.Relation == RelationKind.Sibling).Select(r => r.Id).ToList();

        // Only the first sibling's parents are consulted, and only when no parent or spouse was
        // placed. Their parents are then sorted into father or mother by sex.
        if (father is null && mother is null && siblings.Count > 0)
            foreach (var id in graph.Parents(siblings[0]))
                Settle(id, RelationKind.Partner);

        // With both parents known, only the children of both count. With one parent known, all of
        // that parent's children count.
        var siblingIds = father is { } f && mother is { } m
            ? graph.Children(f).Intersect(graph.Children(m))
            : father is { } one ? graph.Children(one)
            : mother is { } pm ? graph.Children(pm)
            : [];

        // Distinct merges children found in the graph with listed siblings so nobody appears
        // twice. Ids the person list cannot find are dropped.
        var fellows = siblingIds.Concat(siblings).Distinct()
            .Select(id => (entry: find(id), sex: RelativeFactsReader.SexOf(graph, id)))
            .Where(s => s.entry is not null)
            .Select(s => new SurnameSibling(s.entry!.Parts!, s.sex, Year(s.entry.BirthSort)))
            .ToList();

        var family = new SurnameFamily(
            Parent(father, withFather: true),
            Parent(mother, withFather: false),
            fellows);

        var ids = new[] { father, mother }.OfType<Guid>().ToList();
        // Skips the database round trip entirely when neither parent is known.
        var facts = ids.Count == 0 ? [] : await database.ReadResearchFactsAsync(ids, cancellationToken).ConfigureAwait(false);

        // Each parent's dated events that name a country, earliest first.
        IReadOnlyList<ResearchFactEvent> Born(Guid? id)
        {
            // A parent with no research facts row gets an empty event list, not null.
            var own = facts.FirstOrDefault(f => f.PersonId == id);
            return own?.Events
                .Where(e => e.Occurred && e.Country is not null && e.DateSort is > 0)
                .OrderBy(e => e.DateSort)
                .ToList() ?? [];
        }

        return new SurnameFamilyFacts(family, Born(father), Born(mother));

        SurnameParent? Parent(Guid? id, bool withFather)
        {
            if (id is not { } p)
                return null;
            if (find(p) is not { } entry)
                return null;
            // A grandfather is looked up only on the father's side. The mother's parents are never
            // read.
            var parents = withFather ? graph.Parents(p) : [];
            var grandfather = parents.FirstOrDefault(g => graph.SexOf(g) == Sex.Male);
            // FirstOrDefault yields Guid.Empty when no parent is male, which means there is no
            // grandfather.
            return new SurnameParent(entry.Parts!, Year(entry.BirthSort), grandfather == Guid.Empty ? null : find(grandfather)?.Parts);
        }
    }

    /// The spellings the patronymic rendering learns from this tree: every person with a father
    /// recorded pairs that father's own given name — as recorded, in whatever script — with the
    /// sur-form his children carry.
    public static PatronymicSpellings LearnSpellings(FamilyGraph graph, IReadOnlyList<PersonListEntry> people)
    {
        // ToDictionary throws if two entries share an Id.
        var byId = people.ToDictionary(p => p.Id);
        // A child with a father outside the person list yields a null given name; that pair is
        // still passed on.
        return PatronymicSpellings.Learn(people
            .Where(p => p.Parts?.Surname is not null)
            .Select(p => (father: graph.Parents(p.Id).FirstOrDefault(id => graph.SexOf(id) == Sex.Male), child: p))
            .Where(p => p.father != default)
            .Select(p => (given: byId.GetValueOrDefault(p.father)?.Parts?.Given, surname: p.child.Parts!.Surname!)));
    }

    // A date sort key is yyyymmdd; the year is its first four digits.
    private static int? Year(int? sort) => sort is > 0 ? sort / 10000 : null;
}
