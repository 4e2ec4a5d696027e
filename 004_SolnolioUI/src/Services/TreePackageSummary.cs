namespace Solnolio.UI.Services;

/// <summary>
/// What making a sharing package produced — where it is and what it holds.
/// </summary>
public sealed record TreePackageSummary(
    string Path,
    int MediaFiles,
    long Size);
