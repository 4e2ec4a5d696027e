using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Platform.Storage;

namespace Solnolio.UI.Services;

/// <summary>
/// Copies media files to the clipboard. The files' places are on the clipboard at once; a program
/// that pastes them waits, a little, for their contents to be written (<see cref="MediaCopyBatch"/>).
/// </summary>
public static class MediaTransfer
{
    /// <summary>How long a paste waits for the files to be written.</summary>
    private static readonly TimeSpan Patience = TimeSpan.FromSeconds(30);

    /// <summary>The batch on the clipboard now.</summary>
    private static MediaCopyBatch? _current;

    /// <summary>The copy key, Ctrl+C.</summary>
    public static KeyGesture CopyKey { get; } = new(Key.C, KeyModifiers.Control);

    public static bool IsCopyKey(KeyEventArgs e) => CopyKey.Matches(e);

    /// <summary>Puts the items on the clipboard as files.</summary>
    public static async Task CopyAsync(TopLevel? top, MediaCopies copies, IReadOnlyList<MediaCopyItem> items)
    {
        if (top?.Clipboard is not { } clipboard || items.Count == 0) return;
        var batch = copies.Start(items);
        var data = new DataTransfer();
        foreach (var path in batch.Paths)
        {
            if (await top.StorageProvider.TryGetFileFromPathAsync(path) is not { } file) continue;
            data.Add(DataTransferItem.Create(DataFormat.File, () =>
            {
                batch.WaitWritten(Patience);
                return file;
            }));
        }
        await clipboard.SetDataAsync(data);
        // A batch nobody pasted is of no more use once another takes its place on the clipboard.
        if (_current is { WasAsked: false } replaced) _ = replaced.Discard();
        _current = batch;
    }
}
