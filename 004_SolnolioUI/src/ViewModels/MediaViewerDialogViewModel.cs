using System;
using System.Collections.Generic;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A picture shown on its own as a dialog; Previous/Next step within the
/// list it was opened from, and closing the viewer cancels the dialog.
/// </summary>
public sealed class MediaViewerDialogViewModel : DialogViewModel
{
    public MediaViewerDialogViewModel(
        IReadOnlyList<MediaTile> tiles, MediaTile shown,
        IDatabaseService database, MediaThumbnails thumbnails, Action<Action> onUiThread,
        MediaCopies? copies = null)
    {
        // The callback for the current item changing does nothing, and closing the viewer runs the
        // dialog's cancel command.
        Viewer = new MediaViewerViewModel(shown, database, thumbnails, onUiThread,
            (tile, step) => Neighbour(tiles, tile, step),
            _ => { },
            () => CancelCommand.Execute(null),
            null)
        {
            // Stepping is offered only when the list holds more than one tile.
            IsPopup = true,
            HasSteps = tiles.Count > 1,
            Copies = copies
        };
    }

    public MediaViewerViewModel Viewer { get; }

    public override bool IsViewer => true;

    /// <summary>
    /// Tiles are matched by id, not by reference. The result is null when the tile is not in the
    /// list or when the step would leave it, and it never wraps. For example, step 1 from the last
    /// of 3 tiles gives index 3 and returns null.
    /// </summary>
    private static MediaTile? Neighbour(IReadOnlyList<MediaTile> tiles, MediaTile tile, int step)
    {
        int index = -1;
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].Id == tile.Id)
            {
                index = i;
                break;
            }
        }

        int next = index + step;
        return index < 0 || next < 0 || next >= tiles.Count ? null : tiles[next];
    }
}
