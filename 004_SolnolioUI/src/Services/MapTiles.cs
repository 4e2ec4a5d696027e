using System;
using System.Buffers;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Settings;
using Avalonia.Media.Imaging;

namespace Solnolio.UI.Services;

/// <summary>
/// Geographic maps under the node graph. Tiles come from the OSM server the Settings page names, are
/// kept in memory and on disk, and nothing else is listed here, so a self-hosted server is its only host.
/// Until one is set the provider answers nothing and the graph is drawn bare.
/// </summary>
public sealed partial class MapTiles
{
    private readonly MapSettings _settings;
    private readonly Action<Action> _onUiThread;
    private readonly IMapTileCache? _cache;
    private readonly HttpClient _http;

    // Least recently drawn first.
    private readonly object _lock = new();
    /// <summary>
    /// Each node is listed twice: this dictionary finds a tile, and _order ranks it with the most
    /// recently drawn at the front. The two must always change together.
    /// </summary>
    private readonly Dictionary<TileKey, LinkedListNode<(TileKey Tile, Bitmap Picture)>> _memory = [];
    private readonly LinkedList<(TileKey Tile, Bitmap Picture)> _order = new();
    /// <summary>
    /// A tile in here is already being fetched, so Get does not start a second fetch for it.
    /// </summary>
    private readonly HashSet<TileKey> _loading = [];
    private readonly Dictionary<TileKey, DateTime> _failed = [];
    private readonly Dictionary<TileKey, DateTime> _asked = [];   // every tile still possibly on screen
    private int _failuresInARow;
    private DateTime _offlineUntil;
    private string _source = "";
    private bool _loadedPosted;

    /// <summary>
    /// No more than four fetches run at once. Any others wait in LoadAsync and still hold their
    /// place in _loading.
    /// </summary>
    private readonly SemaphoreSlim _fetching = new(4);

    private static readonly TimeSpan Stale = TimeSpan.FromDays(30);
    private static readonly TimeSpan RetryFailed = TimeSpan.FromMinutes(1);
    private static readonly TimeSpan Offline = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan StillWanted = TimeSpan.FromSeconds(3);
    internal static readonly HttpClient SharedClient = CreateClient();

    public MapTiles(MapSettings settings, Action<Action> onUiThread, IMapTileCache? cache = null,
                    HttpClient? http = null, VectorTiles? vector = null)
    {
        _settings = settings;
        _onUiThread = onUiThread;
        _cache = cache;
        _http = http ?? SharedClient;
        Vector = vector;
    }

    /// <summary>Vector tiles, which draw rather than picture and so remain once the zoom goes past what pictures may reach.</summary>
    public VectorTiles? Vector { get; }

    public bool UsesVector => !IsEnabled && Vector is { HasMaps: true };

    /// <summary>What to credit: whichever the map already said is on the screen.</summary>
    public string? CurrentAttribution =>
        IsEnabled ? Attribution : (UsesVector ? Core.Localization.Texts.Maps.OpenStreetMapCredit : null);

    /// <summary>Raised on the UI thread when a tile has arrived and records that would have been skipped need drawing again.</summary>
    public event EventHandler? Loaded;

    /// <summary>Whether the Settings address could draw a map at all. Without this the page keeps its flat grid.</summary>
    public bool IsEnabled => IsValidTemplate(_settings.TileUrl);

    public string Attribution => _settings.TileAttribution;

    /// <summary>A template the loader can use: an http or https address, with all three parts to fill in.</summary>
    public static bool IsValidTemplate(string? template)
    {
        if (string.IsNullOrWhiteSpace(template)) return false;
        if (!template.Contains("{z}", StringComparison.Ordinal) || !template.Contains("{x}", StringComparison.Ordinal) ||
            !template.Contains("{y}", StringComparison.Ordinal)) return false;
        var trial = template.Replace("{z}", "0", StringComparison.Ordinal).Replace("{x}", "0", StringComparison.Ordinal)
                            .Replace("{y}", "0", StringComparison.Ordinal);
        return Uri.TryCreate(trial, UriKind.Absolute, out var uri) &&
               (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp);
    }

    /// <summary>The address a template gives one tile.</summary>
    public static string AddressOf(string template, TileKey tile) =>
        template.Replace("{z}", tile.Zoom.ToString(System.Globalization.CultureInfo.InvariantCulture), StringComparison.Ordinal)
                .Replace("{x}", tile.X.ToString(System.Globalization.CultureInfo.InvariantCulture), StringComparison.Ordinal)
                .Replace("{y}", tile.Y.ToString(System.Globalization.CultureInfo.InvariantCulture), StringComparison.Ordinal);

    /// <summary>The tile if it is already drawn; otherwise it is fetched and the map calls Loaded.</summary>
    public Bitmap? Get(TileKey tile)
    {
        var template = _settings.TileUrl;
        if (!IsValidTemplate(template)) return null;

        lock (_lock)
        {
            // Templates are compared by string, so changing only the letter case still counts as a
            // new server.
            if (template != _source)
            {
                // A different server gives different pictures, so nothing drawn from the old one may survive.
                ClearLocked();
                _source = template;
            }

            if (_memory.TryGetValue(tile, out var node))
            {
                // A tile that is drawn again moves to the front. The end of _order is then the one
                // drawn least recently and goes first when space runs out.
                _order.Remove(node);
                _order.AddFirst(node);
                return node.Value.Picture;
            }

            var now = DateTime.UtcNow;
            // Pruning only starts after 2000 entries. Until then, entries are never removed except
            // by ClearLocked.
            if (_asked.Count > 2000)
            {
                Prune(_asked, now - StillWanted);
                Prune(_failed, now - RetryFailed);
            }
            _asked[tile] = now;
            // A tile that failed is not asked for again for one minute. Until then Get returns
            // null for it and does not fetch.
            if (_loading.Contains(tile) || (_failed.TryGetValue(tile, out var at) && now - at < RetryFailed)) return null;
            _loading.Add(tile);
        }

        // The fetch runs in the background and Get returns null for now. Loaded fires once the
        // tile is in memory.
        _ = Task.Run(() => LoadAsync(template, tile));
        return null;
    }

    /// <summary>The picture in the cache already, or null. No file is read, nothing is fetched.</summary>
    public Bitmap? Peek(TileKey tile)
    {
        lock (_lock) return _memory.TryGetValue(tile, out var node) ? node.Value.Picture : null;
    }

    /// <summary>Forgets the answers for tiles the screen stopped asking about, so the sets stay as small as the screen ever needs.</summary>
    private static void Prune(Dictionary<TileKey, DateTime> times, DateTime before)
    {
        // The keys are copied into a list first, because removing entries while going through the
        // dictionary itself would throw.
        foreach (var tile in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(
                     System.Linq.Enumerable.Where(times, t => t.Value < before), t => t.Key)))
            times.Remove(tile);
    }

    private void ClearLocked()
    {
        _memory.Clear();
        _order.Clear();
        _failed.Clear();
        _asked.Clear();
        _failuresInARow = 0;
        _offlineUntil = default;
    }

    private async Task LoadAsync(string template, TileKey tile)
    {
        Bitmap? loaded = null;
        try
        {
            // The slot is taken inside the try. A fetch that throws still gives its slot back and
            // still reaches the cleanup under the lock.
            await _fetching.WaitAsync().ConfigureAwait(false);
            try { loaded = await FetchAsync(template, tile).ConfigureAwait(false); }
            finally { _fetching.Release(); }
        }
        catch (Exception ex) when (ex is HttpRequestException or IOException or TaskCanceledException
                                       or ArgumentException or InvalidOperationException)
        {
            loaded = null;
        }

        lock (_lock)
        {
            _loading.Remove(tile);
            // A tile from the old server is dropped. _loading is still cleared first so that later
            // tiles are not held up by it.
            if (template != _source) return;   // the server changed while it was being fetched
            if (loaded is null) { _failed[tile] = DateTime.UtcNow; return; }

            _failed.Remove(tile);
            var node = _order.AddFirst((tile, loaded));
            _memory[tile] = node;
            // Memory holds at most 160 tiles. The oldest are dropped from both the list and the
            // dictionary.
            while (_order.Count > 160)
            {
                var last = _order.Last;
                if (last is null) break;
                _order.RemoveLast();
                _memory.Remove(last.Value.Tile);
            }

            if (_loadedPosted) return;
            _loadedPosted = true;
        }

        // Coalesced: many tiles can finish together and the map only needs repainting once.
        _onUiThread(() =>
        {
            // The flag is cleared before the event is raised, so tiles that arrive while the
            // handler runs can post a new repaint.
            lock (_lock) _loadedPosted = false;
            Loaded?.Invoke(this, EventArgs.Empty);
        });
    }

    /// <summary>
    /// One tile: from the disk cache while fresh, else from the server, and then written to the
    /// cache. A stale copy still serves when the server can't be reached; after failures in a row
    /// the server is left alone for a while.
    /// </summary>
    private async Task<Bitmap?> FetchAsync(string template, TileKey tile)
    {
        var cached = _cache is null ? null : await _cache.ReadAsync(template, tile, CancellationToken.None).ConfigureAwait(false);
        if (cached is var (stored, at) && DateTimeOffset.UtcNow - at < Stale && Decode(stored) is { } fresh) return fresh;
        lock (_lock) if (DateTime.UtcNow < _offlineUntil) return cached is { } old ? Decode(old.Item1) : null;
        byte[] data;
        try
        {
            data = await _http.GetByteArrayAsync(AddressOf(template, tile)).ConfigureAwait(false);
            lock (_lock) _failuresInARow = 0;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            // Only an unreachable server counts towards going offline; an error answer is one tile's.
            if (ex is not HttpRequestException { StatusCode: not null })
                lock (_lock) if (++_failuresInARow >= 3) _offlineUntil = DateTime.UtcNow + Offline;
            return cached is { } old ? Decode(old.Item1) : null;
        }
        var picture = Decode(data);
        if (picture is not null && _cache is not null) await _cache.WriteAsync(template, tile, data).ConfigureAwait(false);
        return picture;
    }

    /// <summary>The picture the bytes hold, or null when they are not one.</summary>
    private static Bitmap? Decode(byte[] data)
    {
        try
        {
            using var stream = new MemoryStream(data);
            return new Bitmap(stream);
        }
        catch (Exception ex) when (ex is ArgumentException or InvalidOperationException or IOException or NotSupportedException)
        {
            return null;
        }
    }

    private static HttpClient CreateClient()
    {
        // A fetch that hangs is stopped after 15 seconds. LoadAsync treats that like any other
        // failure.
        var client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        try { client.DefaultRequestHeaders.UserAgent.ParseAdd("Solnolio/1.0"); }
        catch (Exception ex) when (ex is FormatException or InvalidOperationException or PlatformNotSupportedException) { }
        return client;
    }
}
