namespace Solnolio.Core.Website;

/// <summary>
/// What the dialog shows after a successful export — counts of exactly what was left
/// out, so the restraint is described rather than hidden. The private-place media are
/// named here even though they are left out, because being left out is the whole point
/// of mentioning them.
/// </summary>
public sealed record WebsiteExportResult(
    string Folder,
    int Persons,
    int Protected,
    int TreatedAsLiving,
    int PrivateLeftOut,
    int MediaFiles,
    int MediaLeftOut,
    int MediaMissing,
    long Size,
    TimeSpan Duration);
