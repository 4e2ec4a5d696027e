/*
 * Gets an image's pixel width and height from its header, or null for unknown formats, truncated
 * data or sizes out of range. PNG, GIF, BMP and WebP are recognized from the first 30 bytes alone.
 * For JPEG it walks the segments to the first frame header, and for TIFF it rewinds and passes the
 * stream to ExifReader.Read. Every size from the byte-parsing branches goes through Size, which
 * drops values that are zero, negative or above int.MaxValue.
 */
using System.Buffers.Binary;

namespace Solnolio.Core.Media;

public static class ImageHeader
{
    public static (int Width, int Height)? ReadSize(Stream stream)
    {
        try
        {
            // Kept so the JPEG and TIFF paths can seek back to the image start.
            var start = stream.Position;
            var head = new byte[30];
            var count = stream.ReadAtLeast(head, head.Length, throwOnEndOfStream: false);
            if (count < 4) return null;

            // PNG: the IHDR chunk holds width and height as big-endian 32-bit values at bytes 16
            // and 20; a value with the high bit set reads as negative and Size rejects it.
            if (count >= 24 && head.AsSpan(0, 8).SequenceEqual(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }))
                return Size(BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(20)));
            if (count >= 10 && head.AsSpan(0, 3).SequenceEqual("GIF"u8))
                return Size(BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(6)), BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(8)));
            // BMP: a negative height marks a top-down bitmap, so its magnitude is used.
            if (count >= 26 && head[0] == 0x42 && head[1] == 0x4D)
                return Size(BinaryPrimitives.ReadInt32LittleEndian(head.AsSpan(18)), Math.Abs(BinaryPrimitives.ReadInt32LittleEndian(head.AsSpan(22))));
            if (count >= 30 && head.AsSpan(0, 4).SequenceEqual("RIFF"u8) && head.AsSpan(8, 4).SequenceEqual("WEBP"u8))
                return WebP(head);
            if (head[0] == 0xFF && head[1] == 0xD8) return Jpeg(stream, start);
            // Only the byte-order pair is checked here; ExifReader.Read checks the full four-byte
            // TIFF header.
            if ((head[0] == 0x49 && head[1] == 0x49) || (head[0] == 0x4D && head[1] == 0x4D)) return Tiff(stream, start);
            return null;
        }
        catch (Exception ex) when (ex is IOException or ArgumentException)
        {
            return null;
        }
    }

    private static (int, int)? Size(long width, long height) =>
        width is <= 0 or > int.MaxValue || height is <= 0 or > int.MaxValue ? null : ((int)width, (int)height);

    private static (int, int)? WebP(byte[] head)
    {
        var chunk = head.AsSpan(12, 4);
        // Lossy VP8: width and height are 14-bit values at bytes 26 and 28, and the top two bits
        // are masked off.
        if (chunk.SequenceEqual("VP8 "u8))
            return Size(BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(26)) & 0x3FFF, BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(28)) & 0x3FFF);
        if (chunk.SequenceEqual("VP8L"u8))
        {
            // Lossless VP8L: after the byte at 20, 14 bits hold width minus 1, then 14 bits hold
            // height minus 1.
            var bits = BinaryPrimitives.ReadUInt32LittleEndian(head.AsSpan(21));
            return Size((bits & 0x3FFF) + 1, ((bits >> 14) & 0x3FFF) + 1);
        }
        if (chunk.SequenceEqual("VP8X"u8))
        {
            // VP8X stores width minus 1 and height minus 1 as 24-bit little-endian values, so
            // bytes 7F 07 00 give 1919 and a width of 1920.
            var width = head[24] | (head[25] << 8) | (head[26] << 16);
            var height = head[27] | (head[28] << 8) | (head[29] << 16);
            return Size(width + 1, height + 1);
        }
        return null;
    }

    private static (int, int)? Jpeg(Stream stream, long start)
    {
        stream.Position = start + 2;
        Span<byte> segment = stackalloc byte[4];
        Span<byte> payload = stackalloc byte[5];
        while (stream.ReadAtLeast(segment, 4, throwOnEndOfStream: false) == 4)
        {
            if (segment[0] != 0xFF) return null;
            var marker = segment[1];
            var length = (segment[2] << 8) | segment[3];
            if (marker is 0xD9 or 0xDA || length < 2) return null;
            // C0-C3, C5-C7, C9-CB, CD-CF start a frame and carry its size
            if (marker is >= 0xC0 and <= 0xCF && marker is not 0xC4 and not 0xC8 and not 0xCC)
            {
                // The frame payload starts with a precision byte, then height and width as
                // big-endian 16-bit values.
                if (stream.ReadAtLeast(payload, payload.Length, throwOnEndOfStream: false) < payload.Length) return null;
                return Size(
                    width: (payload[3] << 8) | payload[4],
                    height: (payload[1] << 8) | payload[2]);
            }
            stream.Position += length - 2;
        }
        return null;
    }

    private static (int, int)? Tiff(Stream stream, long start)
    {
        // Reuse the hand-rolled TIFF walker in ExifReader — just seek to start
        // first, since Read() expects the position at the TIFF header.
        stream.Position = start;
        var exif = ExifReader.Read(stream);
        // Null unless ExifReader found an ImageWidth tag.
        return exif is not null && exif["ImageWidth"] is not null ? exif.Size : null;
    }
}
