using Solnolio.Core.Places.Packs;

namespace Solnolio.Core.Places;


/// <summary>A place in a chain of places. A node is a division from a polity pack when it has a Ref, an
/// ordinary place otherwise. Its names and its parents each carry the years they apply to.
/// <see cref="ParentId"/> is the parent used where no dated parent covers the years asked for.
/// <see cref="Name"/> is the place's own name, used where no dated name covers them.</summary>
public sealed record PlaceNode(Guid Id, string Name, PackRef? Ref, Guid? ParentId, IReadOnlyList<DatedName> Names, IReadOnlyList<DatedParent> Parents);
