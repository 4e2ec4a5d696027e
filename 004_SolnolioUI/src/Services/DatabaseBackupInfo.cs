using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Solnolio.UI.Services;

/// <summary>One copy of the database kept somewhere safe.</summary>
/// <param name="Path">Where the copy lives.</param>
/// <param name="MadeAt">When it was made.</param>
/// <param name="Size">How big it is, in bytes.</param>
/// <param name="BeforeRestore">Whether this copy was made just before a restore.</param>
/// <param name="InSecondPlace">Whether the copy has also been made in a second place.</param>
/// <param name="CopyProblem">Why the second copy is not a faithful duplicate, if it is not.</param>
public sealed record DatabaseBackupInfo(string Path, DateTimeOffset MadeAt, long Size, bool BeforeRestore, bool InSecondPlace = false, string? CopyProblem = null)
{
    /// <summary>True when the copy has also been made on a second disc, so it survives
    /// that whole disc going.</summary>
    public bool InSecondPlace { get; init; } = InSecondPlace;

    /// <summary>Null when the second copy exists and is a faithful duplicate; otherwise
    /// a short plain-English account of why it is not.</summary>
    public string? CopyProblem { get; init; } = CopyProblem;
}
