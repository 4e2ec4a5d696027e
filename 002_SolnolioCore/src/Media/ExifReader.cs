/*
 * Pulls a fixed set of EXIF fields out of a JPEG or TIFF stream as name-to-string pairs, or
 * returns null when the format is not recognized, the data is cut short, or no listed field is
 * found. Read checks the first four bytes. For JPEG it walks the segments until it finds an APP1
 * block that starts with the Exif signature, then hands that block's TIFF body to FromTiff in a
 * separate memory stream. FromTiff uses TiffReader to read IFD0, then follows the Exif and GPS
 * pointers found there, with all walks sharing one set of visited offsets.
 */
using System.Text;

namespace Solnolio.Core.Media;

public static class ExifReader
{
    /// <summary>
    /// IFD0 tag numbers mapped to output names; IFD0 tags not listed here are read but dropped.
    /// </summary>
    private static readonly Dictionary<int, string> Ifd0Tags = new()
    {
        [0x010E] = "ImageDescription",
        [0x010F] = "Make",
        [0x0110] = "Model",
        [0x0112] = "Orientation",
        [0x0131] = "Software",
        [0x0132] = "DateTime",
        [0x013B] = "Artist",
        [0x8298] = "Copyright",
        [0x0100] = "ImageWidth",
        [0x0101] = "ImageLength",
    };

    /// <summary>
    /// Tags taken from the Exif sub-IFD, which is reached through pointer 0x8769 in IFD0.
    /// </summary>
    private static readonly Dictionary<int, string> ExifTags = new()
    {
        [0x9003] = "DateTimeOriginal",
        [0x9004] = "DateTimeDigitized",
        [0x829A] = "ExposureTime",
        [0x829D] = "FNumber",
        [0x8827] = "ISOSpeedRatings",
        [0x920A] = "FocalLength",
        [0xA002] = "PixelXDimension",
        [0xA003] = "PixelYDimension",
        [0xA434] = "LensModel",
    };

    public static ExifData? Read(Stream stream)
    {
        try
        {
            // Kept so both parsers can seek relative to where the image begins, which need not be
            // position zero.
            var start = stream.Position;
            Span<byte> marker = stackalloc byte[4];
            if (stream.ReadAtLeast(marker, 4, throwOnEndOfStream: false) < 4) return null;

            // FF D8 is the JPEG start-of-image marker; the TIFF check accepts little-endian "II"
            // with 2A 00 and big-endian "MM" with 00 2A.
            if (marker[0] == 0xFF && marker[1] == 0xD8) return FromJpeg(stream, start);
            if ((marker[0] == 0x49 && marker[1] == 0x49 && marker[2] == 0x2A && marker[3] == 0x00) ||
                (marker[0] == 0x4D && marker[1] == 0x4D && marker[2] == 0x00 && marker[3] == 0x2A))
                return FromTiff(stream, start);
            return null;
        }
        catch (Exception ex) when (ex is IOException or ArgumentException or OverflowException)
        {
            // Stream failures and bad seek positions end up here and are reported the same way as
            // input with no EXIF.
            return null;
        }
    }

    private static ExifData? FromJpeg(Stream stream, long start)
    {
        // Skips the FF D8 already matched. Each segment header is FF, then the marker, then a
        // big-endian length that counts its own two bytes.
        stream.Position = start + 2;
        Span<byte> segment = stackalloc byte[4];
        while (stream.ReadAtLeast(segment, 4, throwOnEndOfStream: false) == 4)
        {
            if (segment[0] != 0xFF) return null;
            var marker = segment[1];
            var length = (segment[2] << 8) | segment[3];
            // D9 ends the image and DA starts entropy-coded data, after which headers can't be
            // walked, so either ends the search; a length under 2 can't even cover itself.
            if (marker is 0xD9 or 0xDA || length < 2) return null;
            // A length above 8 leaves at least one byte after the 6-byte Exif signature.
            if (marker == 0xE1 && length > 8)
            {
                var payload = new byte[length - 2];
                if (stream.ReadAtLeast(payload, payload.Length, throwOnEndOfStream: false) < payload.Length) return null;
                // A non-Exif APP1 has already been read in full, so the loop goes on at the next
                // segment header without seeking.
                if (!payload.AsSpan(0, 6).SequenceEqual("Exif\0\0"u8)) continue;
                // EXIF offsets count from the byte after the signature, so the wrapped stream
                // starts there and FromTiff gets start 0.
                using var tiff = new MemoryStream(payload, 6, payload.Length - 6, writable: false);
                return FromTiff(tiff, 0);
            }
            // Skips the payload; the length already counted the two length bytes just read.
            stream.Position += length - 2;
        }
        return null;
    }

    private static ExifData? FromTiff(Stream stream, long start)
    {
        var reader = new TiffReader(stream, start);
        if (!reader.ReadHeader(out var ifd0)) return null;

        var tags = new Dictionary<string, string>(StringComparer.Ordinal);
        // Shared by every IFD walk, so an offset reached twice is read once and pointer cycles
        // end.
        var visited = new HashSet<long>();
        var next = reader.ReadIfd(ifd0, Ifd0Tags, tags, visited);
        // Only pointers found in IFD0 are followed; the pointers that ReadIfd returns for the Exif
        // IFD are ignored.
        if (next.TryGetValue(0x8769, out var exif)) reader.ReadIfd(exif, ExifTags, tags, visited);
        if (next.TryGetValue(0x8825, out var gps)) reader.ReadGps(gps, tags, visited);
        // Callers get null rather than an empty set of fields.
        return tags.Count == 0 ? null : new ExifData(tags);
    }

    /// <summary>
    /// Reads TIFF structures with each offset taken relative to start. ReadHeader must run first,
    /// because it sets _little, which every integer read depends on.
    /// </summary>
    private sealed class TiffReader(Stream stream, long start)
    {
        /// <summary>
        /// Bytes available after the header start; ReadBytes rejects any range that ends beyond
        /// this.
        /// </summary>
        private readonly long _length = stream.Length - start;
        private bool _little;

        public bool ReadHeader(out long ifd0)
        {
            ifd0 = 0;
            stream.Position = start;
            var head = ReadBytes(0, 2);
            if (head is null) return false;
            // 'I' marks little-endian; any other byte is treated as big-endian.
            _little = head[0] == 0x49;
            if (ReadUInt16(2) != 42) return false;
            var offset = ReadUInt32(4);
            if (offset is null) return false;
            ifd0 = offset.Value;
            return true;
        }

        public Dictionary<int, long> ReadIfd(long offset, Dictionary<int, string> wanted, Dictionary<string, string> tags, HashSet<long> visited)
        {
            var pointers = new Dictionary<int, long>();
            // Value is the position of the entry's data, not the data itself.
            foreach (var (tag, type, count, value) in Entries(offset, visited))
            {
                if (tag is 0x8769 or 0x8825)
                {
                    // Exif (0x8769) and GPS (0x8825) pointers go back to FromTiff rather than into
                    // the output; a zero pointer counts as absent.
                    if (Number(type, count, value, 0) is { } pointer && pointer > 0) pointers[tag] = (long)pointer;
                    continue;
                }
                if (!wanted.TryGetValue(tag, out var name)) continue;
                // TryAdd keeps the first value when a name repeats, and empty strings are not
                // stored.
                if (Text(tag, type, count, value) is { Length: > 0 } text) tags.TryAdd(name, text);
            }
            return pointers;
        }

        public void ReadGps(long offset, Dictionary<string, string> tags, HashSet<long> visited)
        {
            string? latRef = null, lonRef = null;
            double? lat = null, lon = null, alt = null;
            var below = false;
            foreach (var (tag, type, count, value) in Entries(offset, visited))
            {
                switch (tag)
                {
                    case 1: latRef = Ascii(count, value); break;
                    case 2: lat = Degrees(type, count, value); break;
                    case 3: lonRef = Ascii(count, value); break;
                    case 4: lon = Degrees(type, count, value); break;
                    // Ref 1 means below sea level; any other value, or no ref at all, keeps
                    // altitude positive.
                    case 5: below = Number(type, count, value, 0) == 1; break;
                    case 6: alt = Number(type, count, value, 0); break;
                }
            }
            // Coordinates are written only when both are present; altitude on its own is
            // discarded.
            if (lat is not { } la || lon is not { } lo) return;
            // Range is checked before the hemisphere sign is applied, because the stored values
            // are magnitudes. For example, 51.51 with ref "S" gives -51.51.
            if (la is < 0 or > 90 || lo is < 0 or > 180) return;
            var finalLat = latRef?.StartsWith('S') == true ? -la : la;
            var finalLon = lonRef?.StartsWith('W') == true ? -lo : lo;
            tags["GPSLatitude"] = finalLat.ToString("0.######", System.Globalization.CultureInfo.InvariantCulture);
            tags["GPSLongitude"] = finalLon.ToString("0.######", System.Globalization.CultureInfo.InvariantCulture);
            if (alt is { } a) tags["GPSAltitude"] = (below ? -a : a).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
        }

        private IEnumerable<(int Tag, int Type, long Count, long Value)> Entries(long offset, HashSet<long> visited)
        {
            // A repeated offset yields nothing, which stops loops between IFDs.
            if (!visited.Add(offset)) yield break;
            var countValue = ReadUInt16(offset);
            // Caps the entry count at 1000 so a corrupt count can't drive an unbounded number of
            // reads.
            if (countValue is not { } count || count > 1000) yield break;
            for (var i = 0; i < count; i++)
            {
                // After the 2-byte count, each entry is 12 bytes: tag, type, count, then a 4-byte
                // field holding either the value or an offset.
                var entry = offset + 2 + i * 12;
                if (ReadUInt16(entry) is not { } tag || ReadUInt16(entry + 2) is not { } type || ReadUInt32(entry + 4) is not { } typeCount) yield break;
                var byteCount = TypeSize(type) * typeCount;
                // Unknown types have size 0 and are skipped, as are entries with a zero count.
                if (byteCount == 0) continue;
                // Data of 4 bytes or less sits inline in the entry, so one SHORT (2 bytes) is
                // inline but one RATIONAL (8 bytes) is not. -1 marks an unreadable offset so the
                // next check drops it.
                var valueOffset = byteCount <= 4 ? entry + 8 : ReadUInt32(entry + 8) ?? -1;
                if (valueOffset < 0 || valueOffset + byteCount > _length) continue;
                yield return (tag, type, typeCount, valueOffset);
            }
        }

        /// <summary>
        /// Numeric types format only their first element; rationals become decimals with up to two
        /// places, except ExposureTime.
        /// </summary>
        private string? Text(int tag, int type, long count, long offset) => type switch
        {
            2 => Ascii(count, offset),
            3 or 4 or 9 => Number(type, count, offset, 0)?.ToString(System.Globalization.CultureInfo.InvariantCulture),
            5 or 10 when tag == 0x829A => Exposure(type, offset),
            5 or 10 => Number(type, count, offset, 0)?.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture),
            _ => null,
        };

        private string? Exposure(int type, long offset)
        {
            var numerator = type == 10 ? ReadInt32(offset) : ReadUInt32(offset);
            var denominator = type == 10 ? ReadInt32(offset + 4) : ReadUInt32(offset + 4);
            if (numerator is not { } n || denominator is not { } d || d == 0) return null;
            // A ratio that reduces to one over a whole number prints as a fraction. 10/2500 gives
            // "1/250", while 3/10 doesn't divide evenly and prints "0.3".
            if (n == 1 || (n > 0 && n < d && d % n == 0)) return "1/" + (d / n).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return ((double)n / d).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
        }

        private string? Ascii(long count, long offset)
        {
            // Reads at most 2000 bytes and stops at the first NUL, then trims and removes control
            // characters; the result can be empty.
            var length = (int)Math.Min(count, 2_000);
            var buffer = ReadBytes(offset, length);
            if (buffer is null) return null;
            var nul = Array.IndexOf(buffer, (byte)0);
            return Encoding.UTF8.GetString(buffer, 0, nul >= 0 ? nul : buffer.Length).Trim().Where(c => !char.IsControl(c)).ToArray() is { } chars ? new string(chars) : null;
        }

        /// <summary>
        /// Needs an unsigned RATIONAL with at least three values (degrees, minutes, seconds): 51,
        /// 30, 36 gives 51 + 0.5 + 0.01 = 51.51.
        /// </summary>
        private double? Degrees(int type, long count, long offset) => type == 5 && count >= 3 ? Number(type, count, offset, 0) is { } d && Number(type, count, offset, 1) is { } m && Number(type, count, offset, 2) is { } s ? d + m / 60 + s / 3600 : null : null;

        private double? Number(int type, long count, long offset, int index)
        {
            // Null for an index past the count, and for types 8, 11 and 12, which have sizes but
            // no case below.
            if (index >= count) return null;
            var position = offset + index * TypeSize(type);
            return type switch
            {
                1 or 7 => ReadBytes(position, 1) is { } b ? b[0] : null,
                3 => ReadUInt16(position) is { } u ? u : null,
                4 => ReadUInt32(position) is { } u ? u : null,
                9 => ReadInt32(position) is { } i ? i : null,
                5 => ReadUInt32(position) is { } n && ReadUInt32(position + 4) is { } d && d != 0 ? (double)n / d : null,
                10 => ReadInt32(position) is { } n && ReadInt32(position + 4) is { } d && d != 0 ? (double)n / d : null,
                _ => null,
            };
        }

        private static int TypeSize(int type) => type switch
        {
            1 or 2 or 6 or 7 => 1,
            3 or 8 => 2,
            4 or 9 or 11 => 4,
            5 or 10 or 12 => 8,
            _ => 0,
        };

        private byte[]? ReadBytes(long offset, int count)
        {
            if (offset < 0 || count < 0 || offset + count > _length) return null;
            stream.Position = start + offset;
            var buffer = new byte[count];
            // A short read also gives null, so callers never get partial data.
            return stream.ReadAtLeast(buffer, count, throwOnEndOfStream: false) == count ? buffer : null;
        }

        private int? ReadUInt16(long offset) => ReadBytes(offset, 2) is { } b ? _little ? b[0] | b[1] << 8 : b[0] << 8 | b[1] : null;
        /// <summary>
        /// Casting through uint keeps values above int.MaxValue positive.
        /// </summary>
        private long? ReadUInt32(long offset) => ReadBytes(offset, 4) is { } b ? _little ? (long)(uint)(b[0] | b[1] << 8 | b[2] << 16 | b[3] << 24) : (long)(uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]) : null;
        /// <summary>
        /// Reads the same four bytes as signed, for types 9 and 10.
        /// </summary>
        private long? ReadInt32(long offset) => ReadUInt32(offset) is { } u ? (int)unchecked((uint)u) : null;
    }
}
