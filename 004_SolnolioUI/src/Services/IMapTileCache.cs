/*
 * Tile cache contract keyed by source and TileKey; ReadAsync returns a nullable
 * bytes-and-DateTimeOffset pair that callers must null-check.
 */
namespace Solnolio.UI.Services;

public interface IMapTileCache
{
    Task<(byte[], DateTimeOffset)?> ReadAsync(string source, TileKey tile, CancellationToken cancellationToken);

    Task WriteAsync(string source, TileKey tile, byte[] data);

    Task<long> SizeAsync(CancellationToken cancellationToken);

    Task PruneAsync(long maxBytes, CancellationToken cancellationToken);

    Task ClearAsync();
}
