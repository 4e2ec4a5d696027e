namespace Solnolio.Core.Records;

/// <summary>
/// What importing a media batch did: files that were added,
/// ones already recorded (addressed by id), and ones that could not be read.
/// </summary>
public sealed record MediaImportResult(
  IReadOnlyList<Guid> Added,
  IReadOnlyList<MediaDuplicate> Duplicates,
  IReadOnlyList<MediaImportFailure> Failed) {

  /// <summary>
  /// A shared instance is safe to hand out because records and the empty lists it holds are never
  /// changed after construction.
  /// </summary>
  public static MediaImportResult Empty { get; } = new([], [], []);
}

/// <summary>A file already recorded: its path here and its existing media id.</summary>
public sealed record MediaDuplicate(string Path, Guid ExistingId);

/// <summary>A file that could not be imported and why.</summary>
public sealed record MediaImportFailure(string Path, string Reason);
