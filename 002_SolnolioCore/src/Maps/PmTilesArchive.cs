/*
 * Opens a PMTiles archive through a caller-supplied range reader and finds tiles by walking its
 * directories. OpenAsync reads the first 16384 bytes, parses the header and decodes the root
 * directory, taking the root's bytes from that first read when they fit. ReadTileAsync turns zoom,
 * x and y into a Hilbert tile id, binary-searches the root, and follows leaf entries down at most
 * four levels until it reaches a tile run, whose bytes it reads and decompresses. Decoded leaves
 * are shared between calls in a cache guarded by one lock.
 */
using System.IO;

namespace Solnolio.Core.Maps;

/// <summary>An open PMTiles archive. Get tiles with <see cref="ReadTileAsync"/>, reading through <see cref="PmTilesRangeReader"/>.</summary>
public sealed class PmTilesArchive
{
    /// <summary>
    /// Leaves are keyed by offset within the leaf section; _leafOrder keeps insertion order for
    /// eviction, and both are only touched under _leafLock.
    /// </summary>
    private readonly Dictionary<long, PmTilesEntry[]> _leaves = [];
    private readonly Queue<long> _leafOrder = [];
    private readonly Lock _leafLock = new();
    private readonly PmTilesRangeReader _read;
    private readonly PmTilesEntry[] _root;

    private PmTilesArchive(PmTilesRangeReader read, PmTilesHeader header, PmTilesEntry[] root)
    {
        _read = read;
        Header = header;
        _root = root;
    }

    public PmTilesHeader Header { get; }

    public static async Task<PmTilesArchive> OpenAsync(PmTilesRangeReader read, CancellationToken cancellationToken = default)
    {
        // The header and root directory normally sit together at the start of the file.
        var start = await read(0, 16384, cancellationToken).ConfigureAwait(false);
        var header = PmTilesHeader.Read(start);

        var compression = header.InternalCompression;
        if (compression is not (PmTilesCompression.None or PmTilesCompression.Gzip or PmTilesCompression.Brotli))
            throw new InvalidDataException($"PMTiles directories compressed with {header.InternalCompression} are not supported.");

        byte[] rootBytes;
        // Slicing the first read saves a second request; the int casts hold because the range lies
        // inside start.
        if (header.RootDirectoryOffset + header.RootDirectoryLength <= start.Length)
            rootBytes = start.AsSpan((int)header.RootDirectoryOffset, (int)header.RootDirectoryLength).ToArray();
        else
            rootBytes = await read(header.RootDirectoryOffset, checked((int)header.RootDirectoryLength), cancellationToken).ConfigureAwait(false);

        var root = ReadDirectory(Decompress(rootBytes, header.InternalCompression));
        return new PmTilesArchive(read, header, root);
    }

    /// <summary>The bytes of a tile, or <see langword="null"/> when the archive does not contain it.</summary>
    public async Task<byte[]?> ReadTileAsync(int zoom, int x, int y, CancellationToken cancellationToken = default)
    {
        // Coordinates outside the zoom range or the 2^zoom-per-side grid give null rather than an
        // exception.
        if (zoom < Header.MinZoom || zoom > Header.MaxZoom || x < 0 || y < 0 || x >= (1 << zoom) || y >= (1 << zoom))
            return null;

        var id = TileId(zoom, x, y);
        var directory = _root;
        for (var depth = 0; depth < 4; depth++)
        {
            var entry = Find(directory, id);
            if (entry is null) return null;

            // A nonzero run marks tile data; a zero run means the entry points at a leaf
            // directory, which becomes the next directory searched.
            if (entry.Value.RunLength > 0)
                return Decompress(
                    await _read(Header.TileDataOffset + entry.Value.Offset, entry.Value.Length, cancellationToken).ConfigureAwait(false),
                    Header.TileCompression);

            directory = await LeafAsync(entry.Value, cancellationToken).ConfigureAwait(false);
        }
        throw new InvalidDataException("The PMTiles directories go deeper than the spec allows.");
    }

    /// <summary>The id PMTiles gives a tile at a zoom. Ids run along the Hilbert curve.</summary>
    public static ulong TileId(int zoom, int x, int y)
    {
        ArgumentOutOfRangeException.ThrowIfGreaterThan(zoom, 26);
        // This counts every tile at lower zooms, the sum of 4^k for k below zoom; at zoom 2 it is
        // (16 - 1) / 3 = 5, one tile at zoom 0 plus four at zoom 1.
        var id = ((1UL << (2 * zoom)) - 1) / 3;

        uint a = (uint)x, b = (uint)y;
        ulong d = 0;
        // Each level adds s*s times the quadrant's curve position, then reflects and swaps the
        // coordinates so lower levels follow the rotated curve. For zoom 1, x=1, y=0: rx=1, ry=0
        // adds 3, giving id 1 + 3 = 4.
        for (var s = (1u << zoom) >> 1; s > 0; s >>= 1)
        {
            uint rx = (a & s) > 0 ? 1u : 0, ry = (b & s) > 0 ? 1u : 0;
            d += (ulong)s * s * ((3 * rx) ^ ry);
            if (ry == 0)
            {
                if (rx == 1)
                {
                    a = s - 1 - a;
                    b = s - 1 - b;
                }
                (a, b) = (b, a);
            }
        }
        return id + d;
    }

    private async Task<PmTilesEntry[]> LeafAsync(PmTilesEntry entry, CancellationToken cancellationToken)
    {
        // Leaves cover parts of the world, so the pans between neighbouring tiles land in the same few.
        lock (_leafLock)
            if (_leaves.TryGetValue(entry.Offset, out var cached)) return cached;
        // The read and decode run outside the lock, so other tiles are not held up behind this
        // I/O.
        var bytes = Decompress(
            await _read(Header.LeafDirectoriesOffset + entry.Offset, entry.Length, cancellationToken).ConfigureAwait(false),
            Header.InternalCompression);
        // Two tiles decoding the same leaf is wasted work, but not wrong.
        var leaf = ReadDirectory(bytes);
        // If another call cached this leaf first, TryAdd fails and its copy stays, so the offset
        // is never queued twice. Past 64 leaves the oldest inserted one is dropped, however
        // recently it was used.
        lock (_leafLock)
            if (_leaves.TryAdd(entry.Offset, leaf))
            {
                _leafOrder.Enqueue(entry.Offset);
                if (_leafOrder.Count > 64) _leaves.Remove(_leafOrder.Dequeue());
            }
        return leaf;
    }

    private static PmTilesEntry? Find(PmTilesEntry[] directory, ulong id)
    {
        int low = 0, high = directory.Length - 1;
        while (low <= high)
        {
            var mid = low + (high - low) / 2;
            var tileId = directory[mid].TileId;
            if (tileId == id) return directory[mid];
            if (tileId < id) low = mid + 1;
            else high = mid - 1;
        }
        // With no exact match, high ends at the last entry whose id is below the target. For
        // entries 10 (run 3) and 20, id 12 returns entry 10, id 14 gives null, and id 5 leaves
        // high at -1.
        if (high < 0) return null;
        var entry = directory[high];
        // A leaf entry covers every id up to the next entry; a tile entry only its run.
        if (entry.RunLength != 0 && id - entry.TileId >= entry.RunLength)
            return null;
        return entry;
    }

    internal static PmTilesEntry[] ReadDirectory(byte[] data)
    {
        try
        {
            return ReadDirectoryUnchecked(data);
        }
        catch (OverflowException exception)
        {
            throw new InvalidDataException("A PMTiles directory has a number out of range.", exception);
        }
    }

    private static PmTilesEntry[] ReadDirectoryUnchecked(byte[] data)
    {
        var at = 0;
        // The layout is a count, then delta-coded ids, run lengths, lengths and offsets, each as
        // its own column of varints.
        int count = checked((int)Varint(data, ref at));
        // Every entry takes at least four bytes, so a count larger than the data is corruption.
        if (count > data.Length)
            throw new InvalidDataException("A PMTiles directory says it has more entries than it can hold.");

        var ids = new ulong[count];
        ulong id = 0;
        for (var i = 0; i < count; i++)
        {
            id += Varint(data, ref at);
            ids[i] = id;
        }
        var runs = new uint[count];
        for (var i = 0; i < count; i++) runs[i] = checked((uint)Varint(data, ref at));
        var lengths = new int[count];
        for (var i = 0; i < count; i++) lengths[i] = checked((int)Varint(data, ref at));

        var entries = new PmTilesEntry[count];
        for (var i = 0; i < count; i++)
        {
            var offset = Varint(data, ref at);
            // A zero offset after the first entry means the data follows the previous entry, so
            // offset 100 with length 50 gives 150; other offsets are stored plus one, and a
            // leading zero becomes -1 and is rejected.
            long position = offset == 0 && i > 0 ? entries[i - 1].Offset + entries[i - 1].Length
                : checked((long)offset - 1);
            if (position < 0) throw new InvalidDataException("A PMTiles directory has an entry with no offset.");
            entries[i] = new PmTilesEntry(ids[i], position, lengths[i], runs[i]);
        }
        return entries;
    }

    private static byte[] Decompress(byte[] data, PmTilesCompression compression)
    {
        using Stream? stream = compression switch
        {
            PmTilesCompression.Unknown or PmTilesCompression.None => null,
            PmTilesCompression.Gzip => new System.IO.Compression.GZipStream(new MemoryStream(data), System.IO.Compression.CompressionMode.Decompress),
            PmTilesCompression.Brotli => new System.IO.Compression.BrotliStream(new MemoryStream(data), System.IO.Compression.CompressionMode.Decompress),
            _ => throw new InvalidDataException($"PMTiles data compressed with {compression} is not supported."),
        };
        if (stream is null) return data;

        // Three times the input is only a starting capacity; the stream grows if the output is
        // larger.
        using var output = new MemoryStream(data.Length * 3);
        stream.CopyTo(output);
        return output.ToArray();
    }

    private static ulong Varint(byte[] data, ref int at)
    {
        ulong result = 0;
        // Seven bits per byte, lowest first, with the high bit marking another byte; 0xAC 0x02
        // decodes to 44 + 2 * 128 = 300. Ten bytes cover 64 bits, after which the number is
        // rejected.
        for (var shift = 0; shift < 64; shift += 7)
        {
            if (at >= data.Length) throw new InvalidDataException("A PMTiles directory ends too early.");
            var b = data[at++];
            result |= (ulong)(b & 0x7F) << shift;
            if ((b & 0x80) == 0) return result;
        }
        throw new InvalidDataException("A number in a PMTiles directory is too long.");
    }
}

/// <summary>
/// Offset is relative to the tile data section or the leaf section, depending on whether RunLength
/// is nonzero.
/// </summary>
internal readonly record struct PmTilesEntry(ulong TileId, long Offset, int Length, uint RunLength);
