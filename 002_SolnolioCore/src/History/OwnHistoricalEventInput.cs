using Solnolio.Core.Dates;
using Solnolio.Core.Places;
namespace Solnolio.Core.History;

/// <summary>One value from the form, as much or as little as was given.</summary>
public sealed record OwnHistoricalEventInput(
    string Title, string Description, DateColumns Date,
    string Place, PlaceReading? PlaceReading, string Region);
