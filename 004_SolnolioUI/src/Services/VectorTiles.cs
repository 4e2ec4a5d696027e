using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Maps;

namespace Solnolio.UI.Services;

public sealed partial class VectorTiles
{
    /// <summary>How long a tile that was asked for is still wanted.</summary>
    private static readonly TimeSpan StillWanted = TimeSpan.FromSeconds(3);
    private static readonly TimeSpan Stale = TimeSpan.FromDays(30);
    private static readonly TimeSpan StaleEmpty = TimeSpan.FromDays(1);
    /// <summary>Waits before trying a tile the server could not be reached for.</summary>
    private static readonly TimeSpan RetryFailed = TimeSpan.FromMinutes(1);
    private static readonly TimeSpan Offline = TimeSpan.FromSeconds(30);

    private readonly Action<Action> _onUiThread;
    private readonly Func<string> _server;
    private readonly IOfflineMaps _offline;
    private readonly IMapTileCache _cache;
    private readonly HttpClient _http;
    /// <summary>
    /// At most four tiles are read or downloaded at once; the others wait here.
    /// </summary>
    private readonly SemaphoreSlim _reading = new(4);
    private readonly object _lock = new();
    /// <summary>
    /// Each key points at its node in _order, so a hit can move to the front without a search. The
    /// front is the newest and the back is dropped first.
    /// </summary>
    private readonly Dictionary<TileKey, LinkedListNode<(TileKey Key, VectorTileDrawing Drawing)>> _memory = [];
    private readonly LinkedList<(TileKey Key, VectorTileDrawing Drawing)> _order = [];
    /// <summary>
    /// Holds a tile while its job runs, so a tile never has two jobs at once.
    /// </summary>
    private readonly HashSet<TileKey> _loading = [];
    /// <summary>
    /// When each tile was last asked for. A job drops its tile once this is older than StillWanted.
    /// </summary>
    private readonly Dictionary<TileKey, DateTime> _asked = [];
    /// <summary>
    /// When the server last could not be reached for a tile. That tile is not tried again before
    /// RetryFailed has passed.
    /// </summary>
    private readonly Dictionary<TileKey, DateTime> _failed = [];
    private readonly string _nameKey = MapLabelReader.NameKey(Solnolio.Core.Localization.TextCatalog.Language);
    private IReadOnlyList<PmTilesArchive> _archives = [];
    private int _failuresInARow;
    private DateTime _offlineUntil;
    /// <summary>
    /// Set while a Loaded call waits on the UI thread, so many finished tiles raise one event.
    /// </summary>
    private bool _loadedPosted;

    public VectorTiles(IOfflineMaps? maps, Action<Action> onUiThread,
        Func<string> server = null!, IMapTileCache? cache = null, HttpClient http = null!)
    {
        _onUiThread = onUiThread;
        _server = server ?? (() => "");
        _cache = cache;
        _http = http ?? MapTiles.SharedClient;
        _offline = maps;
        if (maps is not null) _ = Task.Run(ReloadAsync);
    }

    public event EventHandler? Loaded;

    public bool HasMaps { get { lock (_lock) if (_archives.Count > 0) return true; return Server.Length > 0; } }

    /// <summary>
    /// Online tiles stop at scale 15, so that is the most the server can add.
    /// </summary>
    public int MaxZoom { get { var online = Server.Length > 0 ? 15 : 0; lock (_lock) return _archives.Count == 0 ? online : Math.Max(online, _archives.Max(m => m.Header.MaxZoom)); } }

    /// <summary>The tile address template, or empty when it is not a valid one.</summary>
    private string Server { get { var server = _server(); return MapTiles.IsValidTemplate(server) ? server : ""; } }

    /// <summary>Reads the offline maps again, the smallest first.</summary>
    public async Task ReloadAsync()
    {
        var maps = _offline is null ? new List<PmTilesArchive>() : await _offline.OpenAsync(CancellationToken.None).ConfigureAwait(false);
        // Smallest area first, so a small detailed extract is read before a large one that also
        // covers the place.
        lock (_lock) _archives = maps.OrderBy(m => Bounds(m).Width * Bounds(m).Height).ToList();
        PostLoaded();
    }

    /// <summary>Whether any map we can read reaches this place.</summary>
    public bool Covers(WorldRect area)
    {
        if (Server.Length > 0) return true;
        IReadOnlyList<PmTilesArchive> maps;
        lock (_lock) maps = _archives;
        return maps.Any(m => Bounds(m).Intersects(area));
    }

    /// <summary>The shapes of a tile, or null while it is being read or downloaded.</summary>
    public VectorTileDrawing? Get(TileKey tile)
    {
        var server = Server;
        lock (_lock)
        {
            // With nothing to read from, an empty drawing is returned and not null, so the caller
            // does not wait for a tile that never comes.
            if (_archives.Count == 0 && server.Length == 0) return VectorTileDrawing.None;
            if (_memory.TryGetValue(tile, out var node))
            {
                // A hit moves to the front, so it is the last to be dropped.
                _order.Remove(node);
                _order.AddFirst(node);
                return node.Value.Drawing;
            }
            var now = DateTime.UtcNow;
            // A dead job is not wanted again, and nothing asks it once panning moves on. Old requests are cleaned out sometimes so the list does not grow for the whole run.
            if (_asked.Count > 2000)
            {
                foreach (var key in _asked.Where(a => now - a.Value > StillWanted).Select(a => a.Key).ToList()) _asked.Remove(key);
            }
            _asked[tile] = now;
            // Returns null without starting a job until RetryFailed has passed since the server
            // failed.
            if (_failed.TryGetValue(tile, out var failed) && now - failed < RetryFailed) return null;
            // Add fails when a job for this tile already runs.
            if (!_loading.Add(tile)) return null;
        }
        _ = Task.Run(() => LoadAsync(tile));
        return null;
    }

    /// <summary>A finished tile, or null when it is not in memory.</summary>
    public VectorTileDrawing? Peek(TileKey tile)
    {
        lock (_lock) return _memory.TryGetValue(tile, out var node) ? node.Value.Drawing : null;
    }

    private async Task LoadAsync(TileKey tile)
    {
        VectorTilePaints? paints = null;
        var source = tile;
        var found = false;
        try
        {
            await _reading.WaitAsync().ConfigureAwait(false);
            // When the tile was not asked for within StillWanted, nothing is read. found stays
            // false, nothing is kept, and the next Get starts a new job.
            try { if (StillAsked(tile)) (found, source, paints) = await ReadAsync(tile).ConfigureAwait(false); }
            finally { _reading.Release(); }
        }
        catch (Exception e) when (e is System.IO.IOException or System.IO.InvalidDataException or UnauthorizedAccessException or ObjectDisposedException) { found = true; paints = null; }
        if (!found) { lock (_lock) _loading.Remove(tile); return; }
        // Shapes are built and kept on the UI thread, and the lock guards the maps against Get on
        // other threads.
        _onUiThread(() =>
        {
            lock (_lock)
            {
                _loading.Remove(tile);
                // One job can serve several screens. A tile copies the finished one instead of building the same shapes again.
                var drawing = paints is null ? VectorTileDrawing.None
                    : source != tile && _memory.TryGetValue(source, out var node) ? node.Value.Drawing : Build(source, paints);
                Keep(tile, drawing);
                // The tile the shapes came from is kept as well, when it is not kept yet.
                if (source != tile && !drawing.IsNone && !_memory.ContainsKey(source)) Keep(source, drawing);
            }
            PostLoaded();
        });
    }

    private void Keep(TileKey key, VectorTileDrawing drawing)
    {
        if (_memory.TryGetValue(key, out var existing)) _order.Remove(existing);
        _memory[key] = _order.AddFirst((key, drawing));
        // Memory holds at most 192 tiles.
        while (_order.Count > 192)
        {
            var eldest = _order.Last;
            if (eldest is null) break;
            _order.RemoveLast();
            _memory.Remove(eldest.Value.Key);
        }
    }

    private bool StillAsked(TileKey tile) { lock (_lock) return _asked.TryGetValue(tile, out var asked) && DateTime.UtcNow - asked < StillWanted; }

    private async Task<(bool Found, TileKey Source, VectorTilePaints? Paints)> ReadAsync(TileKey tile)
    {
        IReadOnlyList<PmTilesArchive> maps; lock (_lock) maps = _archives;
        // For example, at zoom 3 there are 8 tiles a side, so tile X = 5 spans 0.625 to 0.75.
        var zoom = 1 << tile.Zoom;
        var area = new WorldRect((double)tile.X / zoom, (double)tile.Y / zoom, (double)(tile.X + 1) / zoom, (double)(tile.Y + 1) / zoom);
        var reaching = maps.Where(m => Bounds(m).Intersects(area) && m.Header.TileType == PmTilesTileType.VectorTile).ToList();
        // Maps that hold this scale are asked first, the smallest first.
        foreach (var map in reaching.Where(m => m.Header.MaxZoom >= tile.Zoom))
        {
            var data = await map.ReadTileAsync(tile.Zoom, tile.X, tile.Y).ConfigureAwait(false);
            if (data is not null) return (true, tile, Sorted(data, tile.Zoom, map.Header.MaxZoom));
        }
        var unreachable = false;
        var server = Server;
        if (server is { Length: > 0 })
        {
            // The server gives tiles only up to scale 15. For example, zoom 17, X = 100 shifts by
            // 2 to zoom 15, X = 25.
            var source = Within(tile, 15);
            var data = await FetchAsync(server, source).ConfigureAwait(false);
            // Null means the server was not reached. An empty body means it holds no tile here, so
            // the extracts are tried next.
            if (data is null) unreachable = true; else if (data.Length > 0) return (true, source, Sorted(Unpacked(data), source.Zoom, 15));
        }
        // A map that ends before this scale keeps the detail it holds, and draws it while the scale is inside its own.
        foreach (var map in reaching.Where(m => m.Header.MaxZoom < tile.Zoom))
        {
            var source = Within(tile, map.Header.MaxZoom);
            var data = await map.ReadTileAsync(source.Zoom, source.X, source.Y).ConfigureAwait(false);
            if (data is not null) return (true, source, Sorted(data, source.Zoom, map.Header.MaxZoom));
        }
        // Only a failed server is retried later. Nothing is kept, and Get returns null for
        // RetryFailed.
        if (unreachable) { lock (_lock) _failed[tile] = DateTime.UtcNow; return (false, tile, null); }
        // No source holds this tile, so an empty drawing is kept and it is not asked for again
        // while in memory.
        return (true, tile, null);
    }

    /// <summary>
    /// A tile's bytes from the server: from the disk cache while fresh, else downloaded and written
    /// back. Null when the server can't be reached (a stale copy still serves then), empty when it
    /// has no tile there. After failures in a row the server is left alone for a while.
    /// </summary>
    private async Task<byte[]?> FetchAsync(string server, TileKey tile)
    {
        var cached = _cache is null ? null : await _cache.ReadAsync(server, tile, CancellationToken.None).ConfigureAwait(false);
        if (cached is var (stored, at) && DateTimeOffset.UtcNow - at < (stored.Length == 0 ? StaleEmpty : Stale)) return stored;
        lock (_lock) if (DateTime.UtcNow < _offlineUntil) return cached?.Item1;
        byte[] data;
        try
        {
            using var response = await _http.GetAsync(MapTiles.AddressOf(server, tile)).ConfigureAwait(false);
            data = response.StatusCode is HttpStatusCode.NotFound or HttpStatusCode.NoContent
                ? []
                : await response.EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            lock (_lock) _failuresInARow = 0;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            lock (_lock) if (++_failuresInARow >= 3) _offlineUntil = DateTime.UtcNow + Offline;
            return cached?.Item1;
        }
        if (_cache is not null) await _cache.WriteAsync(server, tile, data).ConfigureAwait(false);
        return data;
    }

    /// <summary>A decoded tile sorted into the paints and labels the map draws at this zoom.</summary>
    private VectorTilePaints Sorted(byte[] data, int zoom, int maxZoom)
        => VectorMapStyle.Sorted(data, zoom, maxZoom, _nameKey);

    /// <summary>The tile at no more than the given scale that holds this one.</summary>
    private static TileKey Within(TileKey tile, int maxZoom)
    {
        // For example, zoom 14 within 15 gives shift 0, and the tile is returned unchanged.
        var shift = Math.Max(tile.Zoom - maxZoom, 0);
        return new TileKey(tile.Zoom - shift, tile.X >> shift, tile.Y >> shift);
    }

    /// <summary>The bytes as they are, when they are not gzipped.</summary>
    internal static byte[] Unpacked(byte[] data)
    {
        // 0x1F 0x8B opens every gzip stream. Any other bytes are returned as they are.
        if (data.Length < 2 || data[0] != 0x1F || data[1] != 0x8B) return data;
        using var compressed = new GZipStream(new System.IO.MemoryStream(data), CompressionMode.Decompress);
        // The starting size is only a guess; the stream grows as needed.
        using var unpacked = new System.IO.MemoryStream(data.Length * 4);
        compressed.CopyTo(unpacked);
        return unpacked.ToArray();
    }

    /// <summary>Where an extract lies, in the same 0 to 1 space the screen is.</summary>
    private static WorldRect Bounds(PmTilesArchive map)
    {
        // The north edge takes the higher latitude, which gives the smaller Y in this space.
        var northWest = WebMercator.ToWorld(new GeoPoint(map.Header.NorthEast.Latitude, map.Header.SouthWest.Longitude));
        var southEast = WebMercator.ToWorld(new GeoPoint(map.Header.SouthWest.Latitude, map.Header.NorthEast.Longitude));
        return new WorldRect(northWest.X, northWest.Y, southEast.X, southEast.Y);
    }

    private static VectorTileDrawing Build(TileKey key, VectorTilePaints paints)
    {
        var paths = new List<(MapPaint, Avalonia.Media.Geometry)>();
        foreach (var paint in paints.Paints)
        {
            bool outline = !VectorMapStyle.IsLine(paint);
            var geometry = new Avalonia.Media.StreamGeometry();
            using (var context = geometry.Open())
            {
                context.SetFillRule(Avalonia.Media.FillRule.NonZero);
                foreach (var part in paints.Parts(paint))
                {
                    // A filled shape needs at least three points (6 numbers) and a line at least
                    // two (4 numbers).
                    if (part.Length < (outline ? 6 : 4)) continue;
                    context.BeginFigure(new(part[0], part[1]), outline);
                    for (var i = 2; i < part.Length; i += 2) context.LineTo(new(part[i], part[i + 1]));
                    context.EndFigure(outline);
                }
            }
            paths.Add((paint, geometry));
        }
        return new VectorTileDrawing(key, paints.Extent, paths, paints.Labels);
    }

    private void PostLoaded()
    {
        // The flag is cleared before the handler runs, so a tile that finishes during the handler
        // posts a new event.
        lock (_lock) { if (_loadedPosted) return; _loadedPosted = true; }
        _onUiThread(() =>
        {
            lock (_lock) { _loadedPosted = false; }
            Loaded?.Invoke(this, EventArgs.Empty);
        });
    }
}
