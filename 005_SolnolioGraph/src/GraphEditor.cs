/*
 * Passes each edit call unchanged to the matching internal FamilyGraph method. Callers reach these
 * methods through the editor that Edit hands out while it holds the write lock.
 */
namespace Solnolio.Graph;

/// <summary>Applies edits to a <see cref="FamilyGraph"/>; handed out by <see cref="FamilyGraph.Edit"/>.</summary>
public sealed class GraphEditor
{
    private readonly FamilyGraph _graph;

    /// <summary>
    /// The constructor is internal, so the only instance is the one each FamilyGraph creates for
    /// itself.
    /// </summary>
    internal GraphEditor(FamilyGraph graph) => _graph = graph;

    /// <summary>
    /// With active false, an id never seen before is ignored rather than stored.
    /// </summary>
    public void SetPerson(Guid personId, Sex sex, bool active = true) => _graph.SetPerson(personId, sex, active);

    /// <summary>Inserts or replaces the link with the given id; replacement never leaves a stale adjacency behind.</summary>
    public void SetParentLink(Guid linkId, Guid parentId, Guid childId, Pedigree pedigree = Pedigree.Birth,
            LinkStatus status = LinkStatus.NotAssessed)
        => _graph.SetParentLink(linkId, parentId, childId, pedigree, status);

    public void RemoveParentLink(Guid linkId) => _graph.RemoveParentLink(linkId);

    /// <summary>
    /// Either partner may be null. A one-partner couple still shows in Couples but adds no partner
    /// link.
    /// </summary>
    public void SetCouple(Guid coupleId, Guid? partner1, Guid? partner2) => _graph.SetCouple(coupleId, partner1, partner2);

    public void RemoveCouple(Guid coupleId) => _graph.RemoveCouple(coupleId);

    public void SetSiblingGroup(Guid groupId, SiblingKind kind) => _graph.SetSiblingGroup(groupId, kind);

    public void RemoveSiblingGroup(Guid groupId) => _graph.RemoveSiblingGroup(groupId);

    public void SetSiblingGroupMember(Guid memberId, Guid groupId, Guid personId)
        => _graph.SetSiblingGroupMember(memberId, groupId, personId);

    public void RemoveSiblingGroupMember(Guid memberId) => _graph.RemoveSiblingGroupMember(memberId);
}
