namespace Solnolio.Graph;

/// <summary>One adjacency entry: the neighbour with the pedigree and status of the link leading to it.</summary>
internal readonly record struct Link(int Node, Pedigree Pedigree, LinkStatus Status);
