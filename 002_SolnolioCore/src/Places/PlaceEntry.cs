namespace Solnolio.Core.Places;

/// <summary>
/// A settlement, site, or institution, identified by a GUID.
/// The chain of <see cref="ParentId"/> is the place within place on which the
/// algorithm comes to depend.
/// </summary>
public sealed partial record PlaceEntry(
    Guid Id,
    Guid? ParentId,
    string Name,
    IReadOnlyList<string> OtherNames,
    double? Latitude,
    double? Longitude)
{
    public bool HasCoordinates => Latitude is not null && Longitude is not null;
}

/// <summary>A point, with a record of how confident the algorithm is in it.</summary>
public sealed record EventLocation(
    Maps.GeoPoint Point,
    string ShownAt,
    LocationSource Source,
    bool IsApproximate);
