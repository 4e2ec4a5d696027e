using System.IO;
using Microsoft.Win32.SafeHandles;

namespace Solnolio.Core.Maps;

/// <summary>A PMTiles archive in a local file, read through a file handle.</summary>
public sealed class PmTilesFile : IDisposable
{
    private readonly SafeFileHandle _handle;

    private PmTilesFile(SafeFileHandle handle, PmTilesArchive archive)
    {
        _handle = handle;
        Archive = archive;
    }

    public PmTilesArchive Archive { get; }

    public static async Task<PmTilesFile> OpenAsync(string path, CancellationToken cancellationToken = default)
    {
        var handle = File.OpenHandle(path, FileMode.Open, FileAccess.Read, FileShare.Read, FileOptions.Asynchronous | FileOptions.RandomAccess);
        try
        {
            var archive = await PmTilesArchive.OpenAsync(
                (offset, length, ct) => ReadAsync(handle, offset, length, ct), cancellationToken).ConfigureAwait(false);
            return new PmTilesFile(handle, archive);
        }
        catch
        {
            // On failure the handle is closed here, as no PmTilesFile exists to own and dispose
            // it.
            handle.Dispose();
            throw;
        }
    }

    // Positioned reads do not use the handle's file pointer, so concurrent tiles cannot queue up behind a seek.
    // A read reaching past the end of the file is cut short at the end rather than treated as an error.
    private static async ValueTask<byte[]> ReadAsync(SafeFileHandle handle, long offset, int length, CancellationToken cancellationToken)
    {
        // Taking the length on every read lets a short file give a short buffer, as OpenAsync
        // relies on when reading its first 16 KiB.
        var available = RandomAccess.GetLength(handle);
        var buffer = new byte[(int)Math.Clamp(available - offset, 0, length)];
        var read = 0;
        while (read < buffer.Length)
        {
            var count = await RandomAccess.ReadAsync(handle, buffer.AsMemory(read), offset + read, cancellationToken).ConfigureAwait(false);
            // Zero bytes before the buffer is full means the file shrank after its length was
            // taken.
            if (count == 0) throw new InvalidDataException("The PMTiles file ends too early.");
            read += count;
        }
        return buffer;
    }

    public void Dispose() => _handle.Dispose();
}
