/// Normalisation of values that cross into SQLite.
///
/// GEDCOM text is composed for storage (NFC) — just as it is when read, so an
/// imported name and an edited one agree. That makes two strings that only
/// differ in their byte sequence equal, which is the “non-ASCII characters
/// read as blank” problem met again, one layer down.
///
/// No trimming or collapsing of whitespace happens here: unlike a <c>query()</c> condition, a
/// name typed with a deliberate double space means something. Whitespace that is actually a
/// problem (a stray line break) is surfaced by validation instead.
namespace Solnolio.Data.Changes;

using System;

/// <summary>
/// Conversion between CLR values and what SQLite's type system accepts.
///
/// <para>GEDCOM text is composed (NFC) for storage — as it is when read — so an imported name and
/// an edited one agree. Values that cannot cross into SQLite throw.</para>
/// </summary>
public static class DbValue
{
    /// <summary>
    /// The value as SQLite can store it. Guids become their 16-byte RFC 4122 form; composed text
    /// is normalised to NFC. Throws <see cref="ArgumentException"/> for any other CLR type.
    /// </summary>
    public static object? Normalize(object? value)
    {
        // Integers of every width are widened to long and float to double, so a value compares and
        // serialises the same however the caller typed it. A decimal, DateTime or char throws
        // rather than being stored in an arbitrary form.
        return value switch
        {
            null or DBNull => null,
            Guid guid => Solnolio.Core.Ids.ToBytes(guid),
            bool boolean => boolean ? 1L : 0L,
            long l => l,
            int i => (long) i,
            short s => (long) s,
            byte b => (long) b,
            double d => d,
            float f => (double) f,
            string text => Composed(text),
            byte[] bytes => bytes,
            _ => throw new ArgumentException(
                $"Values of type {value.GetType().Name} cannot be stored; convert to string, number, bool, Guid or byte[].",
                nameof(value)),
        };
    }

    /// <summary>Compares two stored values, treating 16-byte arrays byte-wise.</summary>
    public static bool AreEqual(object? a, object? b)
    {
        // Two nulls are equal. DBNull never reaches here as a separate case, because Normalize
        // turns it into null before storage.
        if (a is null) return b is null;
        if (b is null) return false;
        // Arrays compare by reference under Equals, so keys and blobs are compared by content. For
        // example, two separate byte[16] copies of one Guid are equal.
        if (a is byte[] ab && b is byte[] bb) return ab.AsSpan().SequenceEqual(bb);
        // A value written locally may come back as an integer, while one that arrived in a pull
        // is the number that was sent.
        // Comparing as doubles treats 3 and 3.0 as the same value, which is what they are.
        if (a is long x && b is double y) return x == y;
        // This is the mirror of the long/double case above, so argument order does not matter: 3L
        // against 3.0 is equal either way.
        if (a is double p && b is long q) return p == q;
        // Any other mix of types is unequal, such as a string "3" against the long 3.
        return a.Equals(b);
    }

    /// <summary>
    /// An empty string normalises to itself.
    /// </summary>
    private static string Composed(string text)
    {
        // Text that cannot be normalised is stored unchanged instead of failing the whole write.
        try { return text.Normalize(); }
        catch (ArgumentException) { return text; } // unpaired surrogates cannot be normalised
    }

    /// <summary>
    /// A key, stored in the form it will compare as later — Guids and 16-byte arrays both become
    /// <c>byte[16]</c>, so changes recorded for one row match regardless of how the key was written.
    /// </summary>
    public static object Key(object key)
    {
        // A string key must be non-empty and a byte key exactly 16 bytes long, so byte[15] or ""
        // throws here instead of silently matching nothing later.
        return key switch
        {
            Guid guid => Solnolio.Core.Ids.ToBytes(guid),
            byte[] bytes when bytes.Length == 16 => bytes,
            string text when text.Length > 0 => text,
            _ => throw new ArgumentException("A key must be a Guid, a 16-byte ID or a non-empty text code.", nameof(key)),
        };
    }

    /// <summary>Renders a key for an error message.</summary>
    public static string Describe(object key)
    {
        // Only a 16-byte array is shown as a Guid. Any other key falls back to ToString.
        return key is byte[] bytes && bytes.Length == 16
            ? Solnolio.Core.Ids.FromBytes(bytes).ToString("D")
            : key.ToString() ?? "";
    }
}
