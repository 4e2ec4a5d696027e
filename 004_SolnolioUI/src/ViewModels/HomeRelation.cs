using Solnolio.Core.Localization;
using Solnolio.Graph;
using Solnolio.Graph.Naming;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// How a person bears on the home person: the precise
/// relationship by consanguinity or marriage when one connects them
/// (a sibling, an uncle, an in-law), or "partner of" / "the partner's
/// relative" when none does. The home person is the subject of their own
/// record — they have no relation to themselves — so the home itself is
/// its own kind and no text.
/// </summary>
public sealed record HomeRelation(
    HomeRelationKind Kind,
    IReadOnlyList<RelationshipName> Names,
    Guid? Via = null)
{
    /// <summary>Not yet worked out, or no longer asked about.</summary>
    public static HomeRelation None { get; } = new(HomeRelationKind.None, []);

    /// <summary>
    /// How <paramref name="person"/> bears on <paramref name="home"/>.
    /// Tried in order of closeness: kin; a partner of the home; the partner
    /// of a close relative of the home; failing that, a close relative of a
    /// partner of the home.
    /// </summary>
    public static HomeRelation Find(
        FamilyGraph graph, Guid home, Guid person, IRelationshipNamer namer)
    {
        // The home person is answered before any search, so the graph is never asked how someone
        // relates to themselves.
        if (home == person) return new HomeRelation(HomeRelationKind.Home, []);
        var options = new RelationshipOptions { Traversal = Traversal.Blood };

        // Kin by blood or marriage wins outright; the partner checks below run only when this
        // finds nothing.
        var direct = graph.FindRelationships(home, person, options);
        if (direct.AreRelated)
            return new HomeRelation(HomeRelationKind.Related,
                RelationshipNaming.Summarize(namer, direct, graph.SexOf));

        // A direct partner of the home carries no names and takes the home as the link it came
        // through.
        var partners = graph.Partners(person);
        if (partners.Contains(home))
            return new HomeRelation(HomeRelationKind.PartnerOf, [], home);

        // The partner of one of the home's kin, the nearest.
        var near = partners.Select(p => (p, r: graph.FindRelationships(home, p, options)))
            .Where(x => x.r.AreRelated).OrderBy(x => x.r.Relationships[0].Degree).FirstOrDefault();
        // When several partners are the home's kin, the lowest degree of each one's first
        // relationship picks the partner; ties keep the order Partners returned.
        if (near.r is { } closest)
            return InLaw(closest, InLaws.PartnerOfRelative, near.p)
                   ?? new HomeRelation(HomeRelationKind.PartnerOf,
                       RelationshipNaming.Summarize(namer, closest, graph.SexOf), near.p);

        // Failing that: the person is a close relative of a partner of the
        // home.
        var far = graph.Partners(home).Select(p => (p, r: graph.FindRelationships(p, person, options)))
            .Where(x => x.r.AreRelated).OrderBy(x => x.r.Relationships[0].Degree).FirstOrDefault();
        // Nothing links the two by any of the four routes, so the relation stays None and Text
        // reports no known relationship.
        if (far.r is not { } future)
            return None;

        // Same fallback as above: the in-law word if one applies, otherwise the kin names are kept
        // and the partner is recorded as the link.
        return InLaw(future, InLaws.RelativeOfPartner, far.p)
               ?? new HomeRelation(HomeRelationKind.RelativeOfPartner,
                   RelationshipNaming.Summarize(namer, future, graph.SexOf), far.p);

        // The in-law word for the first link that kindOf names, certain
        // links first. Null when kindOf names none of them.
        HomeRelation? InLaw(
            RelationshipResult result,
            Func<Relationship, InLawKind?> kindOf,
            Guid via)
        {
            // Ordering by IsUncertain puts certain links (false) before uncertain ones, so an
            // uncertain in-law word is chosen only when no certain one exists.
            var links = result.Relationships
                .Select(r => (Relationship: r, Kind: kindOf(r)))
                .Where(l => l.Kind is not null)
                .OrderBy(l => l.Relationship.IsUncertain)
                .ToList();
            // Null lets the caller fall back to naming the kin through the partner.
            if (links.Count == 0) return null;

            return new HomeRelation(
                HomeRelationKind.InLaw,
                new[] { new RelationshipName(namer.InLaw(links[0].Kind!.Value, graph.SexOf(person)),
                                             1, links[0].Relationship.IsUncertain) },
                via);
        }
    }

    /// <summary>Relationship to the home, for the person sheet's heading.</summary>
    public string? Text(string homeName, string? viaName) => Kind switch
    {
        HomeRelationKind.Home => null,
        HomeRelationKind.Related => Capitalize(Texts.Person.KinOf(Kin(), homeName)),
        HomeRelationKind.PartnerOf when Names.Count == 0
            => Texts.Person.PartnerOf(homeName),
        HomeRelationKind.PartnerOf when viaName is null
            => Texts.Person.PartnerOfKin(homeName, Kin()),
        HomeRelationKind.PartnerOf
            => Texts.Person.PartnerOfKinNamed(homeName, Kin(), viaName),
        HomeRelationKind.InLaw when viaName is null
            => Capitalize(Texts.Person.KinOf(Kin(), homeName)),
        HomeRelationKind.InLaw
            => Capitalize(Texts.Person.InLawOf(Kin(), homeName, viaName)),
        HomeRelationKind.RelativeOfPartner when viaName is null
            => Capitalize(Texts.Person.KinOfPartner(Kin(), homeName)),
        HomeRelationKind.RelativeOfPartner
            => Capitalize(Texts.Person.KinOfPartnerNamed(Kin(), homeName, viaName)),
        _ => Texts.Person.NoKnownRelationship(homeName),
    };

    /// <summary>A single word for it; null when there is none.</summary>
    public string? Word(string partnerWord) => Kind switch
    {
        HomeRelationKind.Related or HomeRelationKind.InLaw when Names.Count > 0 => Capitalize(Closest()),
        HomeRelationKind.PartnerOf when Names.Count == 0 => Capitalize(partnerWord),
        HomeRelationKind.PartnerOf => Capitalize(Texts.People.RelationPartnerOfKin(Closest())),
        HomeRelationKind.RelativeOfPartner when Names.Count > 0
            => Capitalize(Texts.People.RelationKinOfPartner(Closest())),
        _ => null,
    };

    /// <summary>
    /// Only the first name is used here, so Word must not call this when Names is empty; its guards
    /// on Names.Count ensure that.
    /// </summary>
    private string Closest() => Names[0].IsUncertain
        ? Texts.People.RelationChallenged(Names[0].Name)
        : Names[0].Name;

    /// <summary>Where the kin sit: up to three of them, with the rest counted.</summary>
    private string Kin()
    {
        // Each shown name gets its count before the uncertainty mark, so the mark wraps the
        // counted form.
        var shown = Names.Take(3).Select(n =>
        {
            var name = n.Name;
            if (n.Count > 1) name = Texts.Person.KinLines(name, n.Count);
            return n.IsUncertain ? Texts.Person.KinChallenged(name) : name;
        }).ToList();

        // Beyond three names only a trailing "more" marker is added, without saying how many more.
        if (Names.Count > 3) shown.Add(Texts.Person.KinMore);
        // One entry is returned bare; otherwise the last is joined with "and", e.g. four names
        // give "a, b, c" and "more".
        return shown.Count == 1 ? shown[0] : Texts.Person.ListAnd(string.Join(", ", shown[..^1]), shown[^1]);
    }

    /// <summary>
    /// An empty string is returned as is, since text[0] would throw on it.
    /// </summary>
    private static string Capitalize(string text) =>
        text.Length == 0 ? text : char.ToUpperInvariant(text[0]) + text[1..];
}
