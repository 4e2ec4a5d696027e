using System.Buffers.Binary;

namespace Solnolio.Core.Maps;

/// <summary>
///     The fixed 127-byte header at the start of a PMTiles archive. The whole
///     table of contents is reachable through it.
/// </summary>
public sealed record PmTilesHeader(
    long RootDirectoryOffset,
    long RootDirectoryLength,
    long MetadataOffset,
    long MetadataLength,
    long LeafDirectoriesOffset,
    long LeafDirectoriesLength,
    long TileDataOffset,
    long TileDataLength,
    PmTilesCompression InternalCompression,
    PmTilesCompression TileCompression,
    PmTilesTileType TileType,
    int MinZoom,
    int MaxZoom,
    GeoPoint SouthWest,
    GeoPoint NorthEast,
    int CenterZoom,
    GeoPoint Center)
{
    /// <summary>
    ///     Reads the header out of the bytes that start an archive. The file may
    ///     be longer – the root directory usually follows the header directly –
    ///     so this does not require one to end at the 127.
    /// </summary>
    public static PmTilesHeader Read(ReadOnlySpan<byte> data)
    {
        // The magic is the 7 ASCII bytes "PMTiles", followed by one version byte at offset 7.
        if (data.Length < 127 || !data[..7].SequenceEqual("PMTiles"u8))
            throw new InvalidDataException("Not a PMTiles archive.");

        if (data[7] != 3)
            throw new InvalidDataException(
                $"PMTiles version {data[7]} is not supported; only version 3 is.");

        // Offsets 8 to 71 hold eight unsigned 64-bit little-endian values: four offset/length
        // pairs. Bytes 72 to 96 are not read here.
        return new PmTilesHeader(
            Offset(data, 8),
            Offset(data, 16),
            Offset(data, 24),
            Offset(data, 32),
            Offset(data, 40),
            Offset(data, 48),
            Offset(data, 56),
            Offset(data, 64),
            (PmTilesCompression)data[97],
            (PmTilesCompression)data[98],
            (PmTilesTileType)data[99],
            data[100],
            data[101],
            new GeoPoint(
                Degrees(data, 106),
                Degrees(data, 102)),
            new GeoPoint(
                Degrees(data, 114),
                Degrees(data, 110)),
            data[118],
            new GeoPoint(
                Degrees(data, 123),
                Degrees(data, 119)));
    }

    static long Offset(ReadOnlySpan<byte> data, int at)
    {
        // A value this large is corruption and must not become a negative
        // position and then an out-of-range seek.
        var value = BinaryPrimitives.ReadUInt64LittleEndian(data[at..]);
        if (value > long.MaxValue)
            throw new InvalidDataException("The PMTiles header has an offset out of range.");

        return (long)value;
    }

    static double Degrees(ReadOnlySpan<byte> data, int at)
    {
        // Degrees are stored as signed integers scaled by ten million. For example, 643000000
        // becomes 64.3.
        return BinaryPrimitives.ReadInt32LittleEndian(data[at..])
               / 1e7;
    }
}
