namespace Solnolio.UI.ViewModels;

/// <summary>one relationship event on the couple's card — Date null means no date is known</summary>
public sealed record CoupleEventRow(string Type, string? Date, bool NotHappened)
{
/// <summary>
/// A null Date counts as no known date; an empty string still counts as a date.
/// </summary>
public bool HasDate => Date is not null;
}
