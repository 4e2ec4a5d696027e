using Solnolio.Core.Media;
using Solnolio.Core.Records;
using Avalonia;
using Avalonia.Media.Imaging;

namespace Solnolio.UI.Services;

/// <summary>
/// A small cache of decoded image thumbnails.  A photo is decoded once, at
/// grid size, and stays as a few kilobytes in memory so scrolling through a
/// few thousand of them does not mean a few thousand decodes of ten megabytes
/// apiece.  Others have nothing to decode; they get a glyph.
/// </summary>
public sealed class MediaThumbnails
{
    private readonly IDatabaseService _database;
    private readonly IMediaDecoder? _decoder;

    // Decoding is bounded to a few at a time, by the machine's processors.
    private readonly SemaphoreSlim _decoders =
        new(Math.Clamp(Environment.ProcessorCount / 2, 2, 4));

    private int _generation;

    private readonly object _lock = new();
    private readonly Dictionary<(string Hash, int Size), LinkedListNode<Entry>> _cache = [];
    private readonly LinkedList<Entry> _order = [];
    private readonly Dictionary<(string Hash, int Size), Task<Bitmap?>> _pending = [];

    public MediaThumbnails(IDatabaseService database, IMediaDecoder? decoder = null)
    {
        _database = database;
        _decoder = decoder;

        // a different database makes every cached thumbnail stale
        database.CurrentChanged += (_, _) => Clear();
    }

    /// <summary>
    /// A thumbnail's size marks what it is for: the grid's 320px image, or a
    /// 1024px header for a picture shown larger than that.
    /// </summary>
    public static int SizeFor(PersonPicture picture, int pixels)
        => picture.DecodeSize(pixels) > GridSize
            ? HeaderSize
            : GridSize;

    /// <summary>
    /// The thumbnail for a file, if it has been decoded already.
    /// </summary>
    public Bitmap? TryGet(string contentHash, int size)
    {
        // Used from the UI thread while loads finish on pool threads, so the lookup and the move
        // to the front share the lock.
        lock (_lock)
        {
            if (!_cache.TryGetValue((contentHash, size), out var node)) return null;

            // Moving the node to the front marks it most recently used; Trim evicts from the back.
            _order.Remove(node);
            _order.AddFirst(node);
            return node.Value.Bitmap;
        }
    }

    public Task<Bitmap?> GetAsync(MediaFileRecord file, int size)
    {
        if (!MediaTypes.HasThumbnail(file.MimeType)) return Task.FromResult<Bitmap?>(null);

        // The same hash at two sizes is two entries, so a grid image and a header of one photo are
        // cached apart.
        var key = (file.ContentHash, size);
        lock (_lock)
        {
            if (_cache.TryGetValue(key, out var node)) return Task.FromResult(node.Value.Bitmap);
            // Callers asking for a key already loading share the one task instead of starting a
            // second decode.
            if (_pending.TryGetValue(key, out var task)) return task;

            // The generation is captured under the lock so a Clear after this point can be
            // detected when the load ends.
            var generation = _generation;
            task = Task.Run(() => LoadAsync(file, size, generation));
            _pending[key] = task;
            return task;
        }
    }

    /// <summary>
    /// The file decoded large, for showing it at full size; it is neither
    /// cached nor stored.  Null for anything that has no thumbnail.
    /// </summary>
    public async Task<Bitmap?> GetLargeAsync(MediaFileRecord file)
    {
        if (!MediaTypes.HasThumbnail(file.MimeType)) return null;

        try
        {
            await _decoders.WaitAsync().ConfigureAwait(false);
            try
            {
                // The large decode waits on the same semaphore as thumbnails, so it counts against
                // the same few-at-a-time limit.
                return await Task.Run(() => FromFileAsync(file, HighResolutionHeaderSize, cache: false)).ConfigureAwait(false);
            }
            finally
            {
                _decoders.Release();
            }
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or
                                          InvalidOperationException or ArgumentException or
                                          NotSupportedException)
        {
            return null;
        }
    }

    public void Clear()
    {
        lock (_lock)
        {
            // Bumping the generation tells every load already running not to put its result into
            // the emptied cache.
            _generation++;
            _cache.Clear();
            _order.Clear();
            _pending.Clear();
        }
    }

    private async Task<Bitmap?> LoadAsync(MediaFileRecord file, int size, int generation)
    {
        var key = (file.ContentHash, size);
        Bitmap? bitmap = null;
        try
        {
            await _decoders.WaitAsync().ConfigureAwait(false);
            try
            {
                // the decoded thumbnail, when there is one, is what costs
                // nothing to read; only a photo arriving for the first time
                // needs its original decoded at all
                bitmap = await FromCacheAsync(file, size).ConfigureAwait(false)
                    ?? await FromFileAsync(file, size, cache: true).ConfigureAwait(false);
            }
            finally
            {
                _decoders.Release();
            }
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or
                                          InvalidOperationException or ArgumentException or
                                          NotSupportedException)
        {
            // a file with no bytes on disk here, or a format this build
            // cannot decode, is simply shown as a glyph
            bitmap = null;
        }

        lock (_lock)
        {
            // the library was cleared while this was running
            if (generation != _generation) return bitmap;

            // Removed before the cache insert, under the same lock, so a caller sees either the
            // pending task or the cached bitmap.
            _pending.Remove(key);
            if (bitmap is not null)
            {
                _cache[key] = _order.AddFirst(new Entry(key, bitmap));
                // Each size is trimmed only against its own kind, e.g. a new 1024px header can
                // evict only headers, leaving the 600 grid entries alone.
                Trim(size == HeaderSize ? HeaderSize : GridSize, size == HeaderSize ? LargeEntryCount : Cap);
            }
        }

        return bitmap;
    }

    private const int GridSize = 320;

    private const int HeaderSize = 1024;

    private const int HighResolutionHeaderSize = 6000;

    private const int Cap = 600;

    /// <summary>
    /// Headers are allowed a few-megabyte decode apiece, which is why fewer
    /// of them are kept.
    /// </summary>
    private const int LargeEntryCount = 12;

    private void Trim(int size, int max)
    {
        // Counted across the whole cache each time, so trimming costs a pass over all keys.
        var count = _cache.Keys.Count(k => k.Size == size);
        var node = _order.Last;
        // Walks from least recently used towards the front, skipping entries of the other size,
        // until at most max remain.
        while (node is not null && count > max)
        {
            // Taken before removal, since a removed node no longer links to its neighbours.
            var prev = node.Previous;
            if (node.Value.Key.Size == size)
            {
                _order.Remove(node);
                _cache.Remove(node.Value.Key);
                count--;
            }
            node = prev;
        }
    }

    /// <summary>
    /// The bytes of a decoded thumbnail, if the database has them.
    /// </summary>
    private async Task<Bitmap?> FromCacheAsync(MediaFileRecord file, int size)
    {
        var bytes = await _database.ReadThumbnailAsync(file.ContentHash, size).ConfigureAwait(false);
        // An empty blob is treated like no blob, so the original is decoded instead.
        if (bytes is null || bytes.Length == 0) return null;

        try
        {
            using var memory = new MemoryStream(bytes);
            return new Bitmap(memory);
        }
        catch (Exception ex) when (ex is ArgumentException or InvalidOperationException or
                                          NotSupportedException)
        {
            // a blob that is not an image any more: decode from the file
            return null;
        }
    }

    private async Task<Bitmap?> FromFileAsync(MediaFileRecord file, int size, bool cache)
    {
        await using var stream = await _database.OpenMediaFileAsync(file.ContentHash, file.FileName).ConfigureAwait(false);
        if (stream is null) return null;

        // the longer side is the one decoded to the size asked for
        var landscape = (file.Width ?? 1) >= (file.Height ?? 1);
        // With no dimensions stored this falls back to size, so width below becomes size itself.
        var largest = Math.Max(file.Width ?? size, file.Height ?? size);

        // There is no point asking a decoder for a larger image than the file
        // actually has: a 1024px thumbnail of a 640px drawing would cost the
        // full decode for the same pixels.
        var width = Math.Min(size, largest);

        // a platform decoder that knows the format comes first
        Bitmap? bitmap;
        // A decoder that returns null here falls through to the early return and nothing is
        // stored.
        if (_decoder?.CanDecode(file.MimeType) == true)
            bitmap = _decoder.Decode(stream, file.MimeType, width);
        else
        {
            // TIFF and PDF, and anything shown by a still frame, get the glyph
            switch (file.MimeType)
            {
                case "image/tiff":
                case "application/pdf":
                    bitmap = null;
                    break;
                default:
                    if (MediaTypes.HasStillFrame(file.MimeType))
                        bitmap = null;
                    else
                    {
                        bitmap = landscape
                            ? Bitmap.DecodeToWidth(stream, width, BitmapInterpolationMode.HighQuality)
                            : Bitmap.DecodeToHeight(stream, width, BitmapInterpolationMode.HighQuality);
                    }
                    break;
            }
        }
        // a bitmap that is only wanted for what it showed needs no encoding
        if (bitmap is null || !cache) return bitmap;

        using var encoded = new MemoryStream();
        switch (file.MimeType)
        {
            // Formats that can carry transparency are kept lossless; everything else is stored as
            // JPEG at quality 85.
            case "image/png" or "image/gif" or "image/webp":
                bitmap.Save(encoded, PngBitmapEncoderOptions.Default);
                break;
            default:
                bitmap.Save(encoded, new JpegBitmapEncoderOptions { Quality = 85 });
                break;
        }
        // Stored under the requested size, not the decoded width, so FromCacheAsync finds it by
        // the same key next time.
        await _database.SaveThumbnailAsync(file.ContentHash, size, encoded.ToArray()).ConfigureAwait(false);
        return bitmap;
    }

    private sealed record Entry((string Hash, int Size) Key, Bitmap Bitmap);
}
