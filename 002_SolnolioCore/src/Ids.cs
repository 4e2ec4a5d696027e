namespace Solnolio.Core;

/// <summary>
/// Record identifiers. Version 7 — 48 bits of millisecond time, then random. New people
/// arrive in order, so the index fills in order, and two machines never collide.
/// </summary>
public static class Ids
{
    public static Guid New() => Guid.CreateVersion7();

    /// <summary>Big-endian byte order when they cross FFI or leave the core as a blob.</summary>
    public static byte[] ToBytes(Guid id) => id.ToByteArray(true);
    public static Guid FromBytes(ReadOnlySpan<byte> bytes) =>
        bytes.Length == 16 ? new Guid(bytes, true)
                           : throw new ArgumentException($"An ID must be exactly 16 bytes, got {bytes.Length}.", nameof(bytes));
}
