/*
 * Input for a couple's type and status; reason, citations and task ids default to null.
 */
namespace Solnolio.Core.Records;

public sealed record CoupleChange(
    string CoupleType,
    string Status,
    string? Reason = null,
    IReadOnlyList<FactCitationInput>? Citations = null,
    IReadOnlyList<Guid>? Tasks = null);
