namespace Solnolio.Core.Places;

/// <summary>
/// What is known about a place name other than the name itself.
/// </summary>
/// <param name="DateMin">
/// The earliest the story can have happened, or null when not known.
/// </param>
/// <param name="DateMax">
/// The latest the story can have happened, or null when not known.
/// </param>
/// <param name="DefaultCountry">
/// The country to take the place to be in when the name does not give one, or null when
/// none should be assumed.
/// </param>
public sealed record PlaceContext(int? DateMin = null, int? DateMax = null, string? DefaultCountry = null)
{
    /// <summary>Whether the time of the story is known.</summary>
    public bool HasDate => DateMin is not null;
}
