using System.Buffers;
using System.Buffers.Binary;
using System.IO.Compression;

namespace Solnolio.Core.Maps;

// The kind of place a map label names.
public enum MapLabelKind
{
    // Ordered from the largest settlement down; water and islands come last.
    Country,
    Region,
    City,
    Town,
    Village,
    Hamlet,
    Neighbourhood,
    Water,
    Island,
}

// What a drawn map feature is; it decides how the feature is painted.
public enum MapPaint
{
    Land,
    Farmland,
    Grass,
    Forest,
    Urban,
    Sand,
    Ice,
    Water,
    Building,
    River,
    Stream,
    Tunnel,
    Path,
    Ferry,
    Rail,
    RoadMinor,
    RoadMajor,
    Highway,
    RegionBorder,
    CountryBorder,
}

// Which compressor wrote a PMTiles archive's directories and tiles — the index only records a number, this names it.
public enum PmTilesCompression : byte
{
    /// <summary>
    /// Zero is the default of the byte, so an unset header reads as Unknown.
    /// </summary>
    Unknown = 0,
    None = 1,
    Gzip = 2,
    Brotli = 3,
    Zstd = 4,
}

// Reads `length` bytes starting at `offset` of a PMTiles archive, wherever it is stored.
public delegate ValueTask<byte[]> PmTilesRangeReader(long offset, int length, CancellationToken cancellationToken);
