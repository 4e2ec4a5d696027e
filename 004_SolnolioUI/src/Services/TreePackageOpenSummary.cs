namespace Solnolio.UI.Services;

/// <summary>
/// What opening a sharing package found — where its tree went and what
/// couldn't come out of it.
/// </summary>
public sealed record TreePackageOpenSummary(
    string Name,
    int MediaFiles,
    bool MadeOwnTree,
    int DamagedFiles);
