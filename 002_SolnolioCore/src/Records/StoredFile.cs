namespace Solnolio.Core.Records;

/// <summary>One stored file: its path, the hash of its content, and its size.</summary>
public sealed record StoredFile(string Path, string ContentHash, long Size);
