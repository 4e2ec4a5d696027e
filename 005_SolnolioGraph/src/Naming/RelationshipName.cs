namespace Solnolio.Graph.Naming;

/// <summary>One term in a relationship and how many people share it.</summary>
/// <param name="Name">The kinship word.</param>
/// <param name="Count">How many people are connected to the viewer in this way.</param>
/// <param name="IsUncertain">Whether these connections are uncertain.</param>
public readonly record struct RelationshipName(string Name, int Count, bool IsUncertain = false)
{
	/// <summary>
	/// Redeclaring the property keeps Name read-only; Count stays a positional init property so
	/// that `with` can update it.
	/// </summary>
	public string Name { get; } = Name;

	public bool IsUncertain { get; } = IsUncertain;
}
