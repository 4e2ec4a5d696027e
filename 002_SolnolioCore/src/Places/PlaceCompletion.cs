using Solnolio.Core.Places.Packs;

namespace Solnolio.Core.Places;

/// <summary>
/// A single candidate returned by the name-autocomplete.
/// </summary>
/// <param name="Text">The textual result.</param>
/// <param name="Today">The present-day rendering of <see cref="Text"/>.</param>
/// <param name="Reading">The reading that produced this candidate.</param>
/// <param name="PlaceId">The resolved place's id, or <c>null</c> when there is none.</param>
public sealed record PlaceCompletion(
    string Text,
    string Today,
    PlaceReading Reading,
    Guid? PlaceId)
{
    /// <summary>
    /// Included in the record's value equality, so candidates matching in every positional field
    /// but differing here compare unequal. It can only be set during initialization.
    /// </summary>
    internal PackRef? Division { get; init; }
}
