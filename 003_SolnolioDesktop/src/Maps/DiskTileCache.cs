using System.Security.Cryptography;
using System.Text;
using Solnolio.Core;
using Solnolio.Core.Maps;
using Solnolio.UI.Services;

namespace Solnolio.Desktop.Maps;

/// <summary>
/// Map tiles kept on disk under the cache folder, one file a tile, a folder for each server. A tile's
/// write time says how old its picture is; its access time, set on every read, says when it was last
/// drawn, which is what pruning goes by.
/// </summary>
public sealed class DiskTileCache(AppPaths paths) : IMapTileCache
{
    private readonly string _folder = paths.MapTilesFolder;

    public async Task<(byte[], DateTimeOffset)?> ReadAsync(string source, TileKey tile, CancellationToken cancellationToken)
    {
        var path = PathOf(source, tile);
        try
        {
            if (!File.Exists(path)) return null;
            var data = await File.ReadAllBytesAsync(path, cancellationToken).ConfigureAwait(false);
            File.SetLastAccessTimeUtc(path, DateTime.UtcNow);
            return (data, new DateTimeOffset(File.GetLastWriteTimeUtc(path)));
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            // A tile that cannot be read is fetched again, as if it had never been kept.
            return null;
        }
    }

    public async Task WriteAsync(string source, TileKey tile, byte[] data)
    {
        var path = PathOf(source, tile);
        var temporary = path + ".tmp";
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            await File.WriteAllBytesAsync(temporary, data).ConfigureAwait(false);
            // Moved into place whole, so a reader never meets half a tile.
            File.Move(temporary, path, overwrite: true);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            // The cache only saves a download; the tile on screen does not depend on it.
            try { File.Delete(temporary); }
            catch (Exception again) when (again is IOException or UnauthorizedAccessException) { }
        }
    }

    public Task<long> SizeAsync(CancellationToken cancellationToken) =>
        Task.Run(() => Tiles(cancellationToken).Sum(f => f.Length), cancellationToken);

    public Task PruneAsync(long maxBytes, CancellationToken cancellationToken) => Task.Run(() =>
    {
        // The tiles an older version kept in the data folder are not read any more; with the cache
        // inside the data folder (portable) that is where they are kept now.
        if (paths.OldMapTilesFolder != _folder) Delete(paths.OldMapTilesFolder);
        foreach (var file in TileCachePruning.ToRemove(Tiles(cancellationToken), f => f.Length,
                     f => f.LastAccessTimeUtc > f.LastWriteTimeUtc ? f.LastAccessTimeUtc : f.LastWriteTimeUtc, maxBytes))
        {
            cancellationToken.ThrowIfCancellationRequested();
            try { file.Delete(); }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException) { }
        }
    }, cancellationToken);

    public Task ClearAsync() => Task.Run(() => Delete(_folder));

    private List<FileInfo> Tiles(CancellationToken cancellationToken)
    {
        var folder = new DirectoryInfo(_folder);
        if (!folder.Exists) return [];
        var tiles = new List<FileInfo>();
        foreach (var file in folder.EnumerateFiles("*.tile", SearchOption.AllDirectories))
        {
            cancellationToken.ThrowIfCancellationRequested();
            tiles.Add(file);
        }
        return tiles;
    }

    /// <summary>Each server gets a folder named from its address, so two servers never mix their tiles.</summary>
    private string PathOf(string source, TileKey tile) => Path.Combine(_folder,
        Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(source)), 0, 8),
        tile.Zoom.ToString(System.Globalization.CultureInfo.InvariantCulture),
        tile.X.ToString(System.Globalization.CultureInfo.InvariantCulture),
        tile.Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + ".tile");

    private static void Delete(string folder)
    {
        try
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, recursive: true);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException) { }
    }
}
