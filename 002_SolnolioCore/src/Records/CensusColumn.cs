using Solnolio.Core.Dates;

namespace Solnolio.Core.Records;

// A column is one source from which events are read to show a census event matrix.
// A census cover is one set of event types with a date and an optional country that a column covers.
public sealed record CensusCover(IReadOnlySet<string> EventTypes, DateColumns Date, string? Country);

/// <summary>
/// Covers may hold the same event type more than once; it is listed only once before sorting.
/// </summary>
public sealed record CensusColumn(
	string Key,
	Guid? SourceId,
	string? Title,
	int? Year,
	string? Country,
	CensusOrigin Origin,
	IReadOnlyList<CensusCover> Covers)
{
	/// <summary>
	/// The event type is the smallest across all covers in ordinal order. With no covers, or only
	/// empty type sets, First throws.
	/// </summary>
	public string EventType => Covers.SelectMany(c => c.EventTypes).Order(StringComparer.Ordinal).First();
}
