namespace Solnolio.Graph.Naming;

/// <summary>
/// Names a relationship between one person and an ego, such as "grandmother" or "Mother's brother". A null return means the namer
/// has no opinion, and the caller falls back to another.
/// </summary>
public interface IRelationshipNamer
{
    /// <summary>
    /// sexOf supplies the sex of each person by id, since a name can turn on it. A null return
    /// means no opinion, and the caller falls back to another namer.
    /// </summary>
    string? Name(Relationship relationship, Func<Guid, Sex> sexOf);

    /// <summary>The name for a person who is not kin of ego's at all, based on where ego and they meet: the
    /// parent of one's partner ("Mother-in-law"), the sibling of one's partner ("Sister-in-law"), the
    /// partner of one's child ("Son-in-law") or the partner of one's sibling ("Brother-in-law").
    /// <paramref name="sex"/> is the addressee's own sex, which the name depends on. Null where the
    /// language has nothing to offer.</summary>
    string? InLaw(InLawKind kind, Sex sex);
}
