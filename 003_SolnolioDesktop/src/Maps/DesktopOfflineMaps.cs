using Solnolio.Core;
using Solnolio.Core.Maps;
using Solnolio.UI.Services;

namespace Solnolio.Desktop.Maps;

/// <summary>
/// The offline maps kept on this computer: PMTiles files in the maps folder, one folder a map, the
/// file named for the build it is. Archives handed out stay open until the next <see cref="OpenAsync"/>
/// or until their map is removed.
/// </summary>
public sealed class DesktopOfflineMaps(AppPaths paths, HttpClient? http = null) : IOfflineMaps
{
    private const string Extension = ".pmtiles";
    private readonly string _folder = paths.MapsFolder;
    private readonly HttpClient _http = http ?? new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
    private readonly SemaphoreSlim _gate = new(1, 1);
    private List<(string Path, PmTilesFile File)> _open = [];

    public async Task<IReadOnlyList<PmTilesArchive>> OpenAsync(CancellationToken cancellationToken)
    {
        await _gate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            Close(_ => true);
            foreach (var map in Files())
            {
                try
                {
                    _open.Add((map.FullName, await PmTilesFile.OpenAsync(map.FullName, cancellationToken).ConfigureAwait(false)));
                }
                catch (Exception e) when (e is IOException or InvalidDataException or UnauthorizedAccessException)
                {
                    // A damaged file is left out rather than keeping every other map from the screen.
                }
            }
            return _open.Select(o => o.File.Archive).ToList();
        }
        finally
        {
            _gate.Release();
        }
    }

    public Task<IReadOnlyList<DeviceMap>> ListAsync(CancellationToken cancellationToken) =>
        Task.Run<IReadOnlyList<DeviceMap>>(() => Files()
            .Select(f => new DeviceMap(f.Directory!.Name, Path.GetFileNameWithoutExtension(f.Name), f.Length))
            .ToList(), cancellationToken);

    public async Task DownloadAsync(MapDownload map, Uri address, IProgress<long> progress, CancellationToken cancellationToken)
    {
        var folder = FolderOf(map.Id);
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, FileName(map.Build) + Extension);
        var download = path + ".download";
        try
        {
            using (var response = await _http.GetAsync(address, HttpCompletionOption.ResponseHeadersRead, cancellationToken)
                       .ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                await using var source = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
                await using var target = new FileStream(download, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true);
                var buffer = new byte[81920];
                var received = 0L;
                int read;
                while ((read = await source.ReadAsync(buffer, cancellationToken).ConfigureAwait(false)) > 0)
                {
                    await target.WriteAsync(buffer.AsMemory(0, read), cancellationToken).ConfigureAwait(false);
                    received += read;
                    progress.Report(received);
                }
            }
            // Only a file that opens as a map takes the place of the one kept before.
            using (await PmTilesFile.OpenAsync(download, cancellationToken).ConfigureAwait(false)) { }
            File.Move(download, path, overwrite: true);
        }
        catch
        {
            File.Delete(download);
            throw;
        }

        // Older builds of the same map go; one still open elsewhere goes at its removal.
        foreach (var older in Directory.EnumerateFiles(folder, "*" + Extension).Where(p => p != path))
        {
            try { File.Delete(older); }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException) { }
        }
    }

    public async Task RemoveAsync(string id, CancellationToken cancellationToken)
    {
        var folder = FolderOf(id);
        await _gate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // Its files are closed first, or some systems refuse to delete them.
            Close(p => Path.GetDirectoryName(p) == folder);
            if (Directory.Exists(folder)) Directory.Delete(folder, recursive: true);
        }
        finally
        {
            _gate.Release();
        }
    }

    private IEnumerable<FileInfo> Files()
    {
        var folder = new DirectoryInfo(_folder);
        return folder.Exists ? folder.EnumerateDirectories().SelectMany(d => d.EnumerateFiles("*" + Extension)) : [];
    }

    private void Close(Func<string, bool> which)
    {
        foreach (var open in _open.Where(o => which(o.Path))) open.File.Dispose();
        _open = _open.Where(o => !which(o.Path)).ToList();
    }

    /// <summary>The map's own folder; an id from the catalogue never names a place outside the maps folder.</summary>
    private string FolderOf(string id) => Path.Combine(_folder, FileName(id));

    private static string FileName(string name) =>
        name.Length > 0 && name == Path.GetFileName(name) && name is not ("." or "..")
            ? name
            : throw new InvalidDataException(name);
}
