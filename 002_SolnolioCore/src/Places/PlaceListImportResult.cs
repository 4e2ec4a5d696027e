namespace Solnolio.Core.Places;

/// <summary>What an import did.</summary>
/// <param name="Added">The places the list had that the Library did not, and which it now has.</param>
/// <param name="Existing">The places the list had that the Library already had.</param>
public sealed record PlaceListImportResult(int Added, int Existing);
