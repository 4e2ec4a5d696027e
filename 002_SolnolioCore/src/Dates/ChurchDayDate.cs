namespace Solnolio.Core.Dates;

/// <summary>
/// A specific named day resolved within a specific liturgical year.
/// </summary>
/// <param name="Date">The Solnolio <see cref="DatePart"/> of the resolved day.</param>
/// <param name="Gregorian">The Gregorian <see cref="DateOnly"/> equivalent of <paramref name="Date"/>.</param>
/// <param name="Note">Note for the day (may be empty).</param>
public sealed record ChurchDayDate(DatePart Date, DateOnly Gregorian, string Note);
