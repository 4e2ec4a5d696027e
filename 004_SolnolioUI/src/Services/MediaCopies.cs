using System.Linq;

using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Records;

namespace Solnolio.UI.Services;

/// <summary>One file being copied to the clipboard: its title, the file, and the way its viewer turned it.</summary>
public sealed record MediaCopyItem(string Title, MediaFileRecord File, MediaDisplay Display)
{
    public static MediaCopyItem? Of(ViewModels.MediaTile tile)
    {
        var file = tile.Entry.File;
        return file is null ? null : new MediaCopyItem(tile.Entry.Title, file, file.Display);
    }
}

/// <summary>
/// A private folder made during a Copy, with an empty placeholder for every file in it already in
/// place, so the clipboard can point at each one the moment it is asked. The contents arrive on top
/// of those placeholders afterwards.
/// </summary>
public sealed class MediaCopyBatch
{
    private readonly CancellationTokenSource _cancel = new();

    internal MediaCopyBatch(string folder, IReadOnlyList<string> paths, Func<CancellationToken, Task<IReadOnlyList<string>>> write)
    {
        Folder = folder;
        Paths = paths;
        // Writing starts at once, in the background. The constructor returns without waiting, so
        // Paths can be used while the files are still empty.
        Written = Task.Run(() => write(_cancel.Token));
    }

    /// <summary>The folder the batch's files are in.</summary>
    public string Folder { get; }

    /// <summary>The files, one for each item in the order it was copied in. They are there at once, empty until their contents are written.</summary>
    public IReadOnlyList<string> Paths { get; }

    /// <summary>
    /// Each item's path once its contents are written, or null where they could not be and the placeholder was removed. One entry for every item, in order.
    /// </summary>
    public Task<IReadOnlyList<string>> Written { get; }

    /// <summary>Waits for the writing to finish, but no longer than the timeout; null means it did not finish in time.</summary>
    public IReadOnlyList<string>? WaitWritten(TimeSpan timeout)
    {
        WasAsked = true;
        // Written.Result is only read after Wait returns true, so it never blocks. If the writing
        // faulted, Wait throws instead of returning null.
        return Written.Wait(timeout) ? Written.Result : null;
    }

    /// <summary>True once someone has waited for the files.</summary>
    public bool WasAsked { get; private set; }

    /// <summary>Cancels the writing and, once it has stopped, deletes the folder.</summary>
    public Task Discard()
    {
        // The continuation runs whether writing finished, failed or was cancelled. The folder is
        // only deleted after the last write has let go of its files.
        _cancel.Cancel();
        // Only after everything that might hold a file open has stopped, and never on whatever
        // thread the copy happens to be queued on.
        return Written.ContinueWith(_ =>
        {
            try { System.IO.Directory.Delete(Folder, true); }
            catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException) { }
        }, TaskScheduler.Default);
    }
}

/// <summary>
/// Prepares a Copy of media files for the clipboard: each file's place is made at once, and the
/// contents are written afterwards into a folder of their own.
/// </summary>
public sealed class MediaCopies(IDatabaseService database, string folder, IMediaDecoder? decoder = null)
{
    /// <summary>How long a batch is left before it is cleared away.</summary>
    private static readonly TimeSpan KeepFor = TimeSpan.FromDays(1);

    public string Folder { get; } = folder;
    private IDatabaseService database = database;
    private IMediaDecoder? decoder = decoder;

    /// <summary>Whether the file is drawn anew rather than copied as it is, so the placeholder has the extension the picture will end up with.</summary>
    public static bool IsDrawn(MediaFileRecord file, MediaDisplay display) =>
        file.MimeType is { } mime && mime.StartsWith("image/", StringComparison.Ordinal) && MediaTypes.CanPreview(mime) &&
        (display.Normalized() != MediaDisplay.Upright ||
         mime is not ("image/jpeg" or "image/png" or "image/gif" or "image/webp"));

    /// <summary>The file's name wherever it is handed over: its title when it has one, the name it is stored under when it does not, and the extension its contents will have.</summary>
    public static string FileName(MediaCopyItem item)
    {
        var stem = string.IsNullOrWhiteSpace(item.Title) ? System.IO.Path.GetFileNameWithoutExtension(item.File.FileName) : item.Title;
        var extension = IsDrawn(item.File, item.Display)
            ? (WebPictures.IsPng(item.File.MimeType) ? ".png" : ".jpg")
            : System.IO.Path.GetExtension(item.File.FileName);
        // The extension is added after cleaning, so SafeName's 100-character cap applies to the
        // stem alone.
        return SafeName(stem) + extension;
    }

    public MediaCopyBatch Start(IReadOnlyList<MediaCopyItem> items)
    {
        RemoveOld();
        // Each batch gets a folder of its own, named after 12 hexadecimal characters of a new
        // GUID, so batches never share files.
        var folder = System.IO.Path.Combine(Folder, Guid.NewGuid().ToString("N")[..12]);
        System.IO.Directory.CreateDirectory(folder);

        var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var paths = new List<string>(items.Count);
        foreach (var item in items)
        {
            var path = System.IO.Path.Combine(folder, Unique(used, FileName(item)));
            // An empty file is created straight away for each item, so the clipboard has a real
            // path before any contents exist.
            System.IO.File.Create(path).Dispose();
            paths.Add(path);
        }

        return new MediaCopyBatch(folder, paths, cancellationToken => WriteAllAsync(items, paths, cancellationToken));
    }

    /// <summary>Every file in the batch, in the order it was copied in.</summary>
    private async Task<IReadOnlyList<string>> WriteAllAsync(IReadOnlyList<MediaCopyItem> items, IReadOnlyList<string> paths,
                                                            CancellationToken cancellationToken)
    {
        var written = new string[items.Count];
        // Files are written one after another, in item order, so that written[i] always matches
        // paths[i].
        for (var i = 0; i < items.Count; i++) written[i] = await WriteAsync(items[i], paths[i], cancellationToken).ConfigureAwait(false);
        return written;
    }

    /// <summary>Writes one item over its placeholder, as it is or drawn the way its viewer turned it, or returns null with the placeholder removed.</summary>
    private async Task<string?> WriteAsync(MediaCopyItem item, string path, CancellationToken cancellationToken)
    {
        try
        {
            await using var stream = await database.OpenMediaFileAsync(item.File.ContentHash, item.File.FileName, cancellationToken).ConfigureAwait(false);
            if (stream is not null)
            {
                if (!IsDrawn(item.File, item.Display))
                {
                    // FileMode.Create cuts the empty placeholder down to zero before copying.
                    // FileShare.None blocks readers until the copy is finished.
                    await using var target = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None, 65536, true);
                    await stream.CopyToAsync(target, cancellationToken).ConfigureAwait(false);
                    return path;
                }
                // 6000 is passed to the drawing step as a fixed size value. A null result falls
                // through, and the placeholder is then deleted.
                var picture = WebPictures.Draw(stream, item.File, item.Display, 6000, decoder);
                if (picture is not null)
                {
                    await System.IO.File.WriteAllBytesAsync(path, picture.Bytes, cancellationToken).ConfigureAwait(false);
                    return path;
                }
            }
        }
        catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException or OperationCanceledException) { }

        // This is reached on a missing stream, a failed drawing, cancellation or an IO error. In
        // each case the empty file is removed so nothing half-made is left.
        TryDelete(path);
        return null;
    }

    private static void TryDelete(string path)
    {
        try { System.IO.File.Delete(path); }
        catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException) { }
    }

    /// <summary>Left behind when a previous Copy was given up on, so as not to keep filling the cache with them.</summary>
    private void RemoveOld()
    {
        if (!System.IO.Directory.Exists(Folder)) return;
        foreach (var batch in System.IO.Directory.EnumerateDirectories(Folder))
        {
            // Batch folders more than a day old are removed here. A folder that is still locked is
            // skipped and tried again on the next Start.
            try { if (DateTime.UtcNow - System.IO.Directory.GetCreationTimeUtc(batch) > KeepFor) System.IO.Directory.Delete(batch, true); }
            catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException) { }
        }
    }

    private static string Unique(HashSet<string> used, string name)
    {
        var stem = System.IO.Path.GetFileNameWithoutExtension(name);
        var extension = System.IO.Path.GetExtension(name);
        var candidate = name;
        // Names are compared ignoring case. A second "Photo.jpg" becomes "Photo (2).jpg" and a
        // third becomes "Photo (3).jpg".
        for (var i = 2; !used.Add(candidate); i++) candidate = $"{stem} ({i}){extension}";
        return candidate;
    }

    /// <summary>A name the receiving app will accept: no path characters, no trailing dot, nothing the file system refuses.</summary>
    private static string SafeName(string name)
    {
        var invalid = System.IO.Path.GetInvalidFileNameChars().Concat("<>:\"/\\|?*").ToHashSet();
        var cleaned = new string(name.Select(c => invalid.Contains(c) || char.IsControl(c) ? ' ' : c).ToArray());
        // Runs of spaces, including those made from invalid characters, shrink to one space. A
        // trailing dot is trimmed, so "a:b." becomes "a b".
        cleaned = string.Join(" ", cleaned.Split(' ', StringSplitOptions.RemoveEmptyEntries)).TrimEnd('.');
        // A name left empty falls back to the Untitled text. Cutting at 100 characters can leave a
        // space at the end, so it is trimmed again.
        return cleaned.Length == 0 ? Texts.Media.Untitled : cleaned[..Math.Min(cleaned.Length, 100)].TrimEnd();
    }
}
