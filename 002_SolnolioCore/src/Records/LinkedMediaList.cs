using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>
/// A list of <see cref="LinkedMedia"/> projections together with the name columns of
/// the relatives referenced by those links.
/// </summary>
public sealed record LinkedMediaList(
    IReadOnlyList<LinkedMedia> Items,
    IReadOnlyDictionary<Guid, NameParts> Names)
{
    /// <summary>Empty list with no name columns.</summary>
    public static LinkedMediaList Empty { get; } =
        new(Array.Empty<LinkedMedia>(), new Dictionary<Guid, NameParts>());
}
