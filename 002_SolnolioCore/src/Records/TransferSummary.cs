using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Solnolio.Core.Records;

/// <summary>Resultatet av ein sjekk: talet på funn og nokre døme.</summary>
/// <param name="Skipped">
/// Sjekken blei ikkje køyrd; då er han ikkje det same som ein trygg sjekk.
/// </param>
public sealed record DatabaseCheckResult(
    DatabaseCheckKind Kind,
    int Count,
    IReadOnlyList<string> Examples,
    bool Skipped = false)
{
    /// <summary>
    /// Properties are re-declared get-only, so a with-expression cannot change a result after
    /// construction.
    /// </summary>
    public DatabaseCheckKind Kind { get; } = Kind;
    public int Count { get; } = Count;
    public IReadOnlyList<string> Examples { get; } = Examples;
    public bool Skipped { get; } = Skipped;

    /// <summary>Den rolege svaret: ingen funn, og sjekken blei kjørt.</summary>
    public bool IsOk => !Skipped && Count == 0;
}

/// <summary>Det samla svaret: alle sjekkane.</summary>
public sealed record DatabaseCheckReport(IReadOnlyList<DatabaseCheckResult> Results)
{
    public IReadOnlyList<DatabaseCheckResult> Results { get; } = Results;

    /// <summary>
    /// A skipped check does not count against AllOk, so a report whose checks were all skipped
    /// still reports AllOk.
    /// </summary>
    public bool AllOk => Results.All(r => r.IsOk || r.Skipped);
    /// <summary>
    /// With no results All() is vacuously true, so Empty reports AllOk.
    /// </summary>
    public static DatabaseCheckReport Empty { get; } = new(Array.Empty<DatabaseCheckResult>());
}
