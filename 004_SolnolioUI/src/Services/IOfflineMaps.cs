/*
 * Offline map storage contract; downloads take a MapDownload plus a Uri and report progress as
 * long values, while removal works by a string id.
 */
using Solnolio.Core.Maps;

namespace Solnolio.UI.Services;

public interface IOfflineMaps
{
    Task<IReadOnlyList<PmTilesArchive>> OpenAsync(CancellationToken cancellationToken);

    Task<IReadOnlyList<DeviceMap>> ListAsync(CancellationToken cancellationToken);

    Task DownloadAsync(MapDownload map, Uri address, IProgress<long> progress, CancellationToken cancellationToken);

    Task RemoveAsync(string id, CancellationToken cancellationToken);
}
