/*
 * Holds one life event ready to show on a place page, and derives a location flag and localized
 * texts from its persons and location.
 */
using Solnolio.Core.Localization;

namespace Solnolio.UI.ViewModels;

/// <summary>One life event as it appears on a place page.</summary>
public sealed partial record PlaceEventRow(
    Guid EventId,
    string Type,
    string Date,
    Guid? PersonId,
    string Persons,
    string? At)
{
    public Guid EventId { get; } = EventId;

    public string? At { get; } = At;

    public bool HasAt => At is not null;

    public string OpenName => Texts.Places.OpenPersons(Persons);

    /// <summary>
    /// Null exactly when HasAt is false.
    /// </summary>
    public string? AtText => At is null ? null : Texts.Places.EventAt(At);
}
