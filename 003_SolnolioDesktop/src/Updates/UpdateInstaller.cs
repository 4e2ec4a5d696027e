namespace Solnolio.Desktop.Updates;

using Solnolio.Core.Localization;
using Solnolio.Core.Updates;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Formats.Tar;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Fetches a release and installs it. The new build never runs before it
/// passes the size and checksum the update server announced; a broken
/// download must not become the app.
/// </summary>
internal static class UpdateInstaller
{
    /// <summary>
    /// Streams the release to path while hashing it, and throws if the size or SHA-256 differ from
    /// what the update announced. On any failure, cancellation included, the partial file is
    /// deleted before the exception goes on.
    /// </summary>
    public static async Task DownloadAsync(
        HttpClient http,
        AppUpdate update,
        string path,
        IProgress<double> progress,
        CancellationToken cancellationToken)
    {
        try
        {
            using var response = await http.GetAsync(
                update.Url,
                HttpCompletionOption.ResponseHeadersRead,
                cancellationToken);
            // A declared length that differs from the announced size fails before any byte is
            // written; a response without a length goes on and is checked while reading.
            if (!response.IsSuccessStatusCode
                || response.Content.Headers.ContentLength is { } length && length != update.Size)
                throw new IOException(Texts.Updates.DownloadBroken);

            using var hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
            await using var source = await response.Content.ReadAsStreamAsync(cancellationToken);
            await using var target = new FileStream(
                path,
                FileMode.Create,
                FileAccess.Write,
                FileShare.None,
                bufferSize: 81920,
                useAsync: true);

            var buffer = new byte[81920];
            var received = 0L;
            int read;
            while ((read = await source.ReadAsync(buffer, cancellationToken)) > 0)
            {
                received += read;
                // Stops as soon as the body outgrows the announced size, so an oversized response
                // never fills the disk.
                if (received > update.Size)
                    throw new IOException(Texts.Updates.DownloadBroken);
                hash.AppendData(buffer, 0, read);
                await target.WriteAsync(buffer.AsMemory(0, read), cancellationToken);
                // The fraction runs from 0 to 1; with a size of 200000 bytes, 81920 received
                // reports 0.4096.
                progress.Report(received / (double)update.Size);
            }

            // The hash is compared as lowercase hex with ordinal rules, so the announced checksum
            // has to be lowercase too.
            if (received != update.Size
                || !Convert.ToHexStringLower(hash.GetHashAndReset()).Equals(
                    update.Sha256,
                    StringComparison.Ordinal))
                throw new IOException(Texts.Updates.DownloadBroken);
        }
        catch
        {
            TryDelete(path);
            throw;
        }
    }

    /// <summary>
    /// The download sits next to the target and its name starts with the target's file name, which
    /// is the pattern CleanUp sweeps.
    /// </summary>
    public static string DownloadPath(InstallTarget target, AppUpdate update)
        => target.Kind switch
        {
            InstallKind.Executable => target.Path + ".download",
            InstallKind.TarredExecutable
                => target.Path + "-" + update.Version + ".tar.gz.download",
            _ => target.Path + "-" + update.Version + ".zip.download"
        };

    public static void Install(InstallTarget target, string download)
    {
        try
        {
            switch (target.Kind)
            {
                case InstallKind.Executable:
                    ReplaceFile(target.Path, download);
                    break;

                case InstallKind.TarredExecutable:
                    // The extracted program is written to a sibling first, so the running file is
                    // touched only once extraction has succeeded.
                    var update = target.Path + ".new";
                    try
                    {
                        ExtractProgram(download, update);
                        ReplaceFile(target.Path, update);
                    }
                    finally
                    {
                        // After a successful replace the ".new" file is already gone; this clears
                        // it only when extraction or the replace failed.
                        TryDelete(update);
                    }
                    break;

                case InstallKind.MacBundle:
                    ReplaceBundle(target, download);
                    break;
            }
        }
        finally
        {
            // The download is removed whether the install succeeded or not.
            TryDelete(download);
        }
    }

    /// <summary>Moves the running executable aside and puts the download in
    /// its place. A unix rename leaves the running binary untouched: the
    /// process keeps the old inode until it restarts.</summary>
    public static void ReplaceFile(string program, string replacement)
    {
        var old = program + ".old";
        // Only one old build is kept; a leftover from an earlier update would block the move.
        if (File.Exists(old)) File.Delete(old);
        File.Move(program, old);
        try
        {
            File.Move(replacement, program);
        }
        catch
        {
            // Put the old build back rather than leaving the installation
            // without a program.
            File.Move(old, program);
            throw;
        }
    }

    /// <summary>
    /// Takes the first regular file named "Solnolio" at any depth and ignores every other entry; an
    /// archive without one counts as broken.
    /// </summary>
    public static void ExtractProgram(string tarGz, string destination)
    {
        using var input = File.OpenRead(tarGz);
        using var gzip = new GZipStream(input, CompressionMode.Decompress);
        using var archive = new TarReader(gzip);
        while (archive.GetNextEntry() is { } entry)
        {
            if ((entry.EntryType is TarEntryType.RegularFile or TarEntryType.V7RegularFile)
                && Path.GetFileName(entry.Name.TrimEnd('/')) == "Solnolio")
            {
                entry.ExtractToFile(destination, overwrite: true);
                return;
            }
        }
        throw new IOException(Texts.Updates.DownloadBroken);
    }

    /// <summary>ditto unpacks the archive into a sibling folder rather than
    /// into the running bundle. The running bundle is moved aside only once
    /// the archive holds exactly one app with its program, and is put back
    /// if the new one cannot take its place.</summary>
    private static void ReplaceBundle(InstallTarget target, string zip)
    {
        var work = target.Path + "-update";
        TryDeleteFolder(work);
        try
        {
            // ditto exits non-zero on a bad archive, and Run turns that into an IOException
            // carrying its error output.
            Run("/usr/bin/ditto", "-x", "-k", zip, work);
            var bundles = Directory.GetDirectories(work, "*.app");
            // Checked before the running bundle moves, so a malformed archive leaves the
            // installation untouched.
            if (bundles.Length != 1
                || !File.Exists(Path.Combine(bundles[0], "Contents", "MacOS", "Solnolio")))
                throw new IOException(Texts.Updates.DownloadBroken);
            var old = target.Path + ".old";
            TryDeleteFolder(old);
            Directory.Move(target.Path, old);
            try
            {
                Directory.Move(bundles[0], target.Path);
            }
            catch
            {
                // Puts the old bundle back so the installation is never left without an app.
                Directory.Move(old, target.Path);
                throw;
            }
        }
        finally
        {
            // Deleting the work folder is attempted in every case, so a failure leaves no
            // half-unpacked bundle behind.
            TryDeleteFolder(work);
        }
    }

    /// <summary>A folder of the previous install can stay locked for a while
    /// right after its process exits; retry briefly, then let a later start
    /// try again.</summary>
    public static async Task CleanUp(InstallTarget target)
    {
        // Removes what earlier installs left over, trying up to five times two seconds apart;
        // whatever is still locked stays for a later start.
        var leftovers = new[] { target.Path + ".old", target.Path + ".new", target.Path + "-update" };
        for (var attempt = 0; attempt < 5; attempt++)
        {
            var remaining = false;
            foreach (var path in leftovers)
                remaining |= !(target.Kind == InstallKind.MacBundle
                    ? TryDeleteFolder(path)
                    : TryDelete(path));
            foreach (var path in Directory.EnumerateFiles(
                target.Folder,
                Path.GetFileName(target.Path) + "*.download"))
            {
                remaining |= !TryDelete(path);
            }
            if (!remaining) return;
            await Task.Delay(TimeSpan.FromSeconds(2));
        }
    }
    private static void Run(string program, params string[] arguments)
    {
        var info = new ProcessStartInfo(program)
        {
            UseShellExecute = false,
            RedirectStandardError = true
        };
        foreach (var argument in arguments) info.ArgumentList.Add(argument);
        using var process = Process.Start(info)
            ?? throw new IOException(Texts.Updates.DownloadBroken);
        // Standard error is read to the end before waiting, so a child that fills the pipe cannot
        // block both processes.
        var error = process.StandardError.ReadToEnd();
        process.WaitForExit();
        if (process.ExitCode != 0)
            throw new IOException(Texts.Updates.DownloadBroken + " (" + error.Trim() + ")");
    }

    private static bool TryDelete(string path)
    {
        try
        {
            File.Delete(path);
            return true;
        }
        catch (Exception exception) when (exception is IOException
            or UnauthorizedAccessException)
        {
            // A running executable cannot be removed from under itself.
            return false;
        }
    }

    private static bool TryDeleteFolder(string path)
    {
        try
        {
            // A missing folder counts as removed.
            if (Directory.Exists(path))
                Directory.Delete(path, recursive: true);
            return true;
        }
        catch (Exception exception) when (exception is IOException
            or UnauthorizedAccessException)
        {
            return false;
        }
    }
}
