/*
 * Immutable records for pack data: periods with a start and optional end, gaps and their
 * successors, language-tagged names, coverage starts, and unions.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Solnolio.Core.Places.Packs;

public sealed record PackPeriod(int Start, int? End, string? Name, string? Type, string? Parent)
{
    public IReadOnlyList<string> Within { get; init; } = [];

    [JsonIgnore]
    public string? Above => Within.Count > 0 ? Within[0] : Parent;
}

public sealed record PackGap(
    int End,
    IReadOnlyList<string>? Successors,
    IReadOnlyList<string>? SuccessorsAbroad
);

public sealed record PackName(string Name, string Language);

public sealed record PackCoverage(string Type, int CompleteFrom);

public sealed record PackUnion(IReadOnlyList<string> With, int Start, int? End);
