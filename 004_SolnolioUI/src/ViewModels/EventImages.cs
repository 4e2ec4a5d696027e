using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels
{
    /// <summary>
    /// One event image: the picture, and which photo it is — the person's own portrait or one
    /// from a source.
    /// </summary>
    public sealed class EventImageTile
    {
        public EventImageTile(MediaTile tile, EventImage image)
        {
            Tile = tile;
            IsFromCitation = image.IsFromCitation;
            // A citation image without a source title is credited to the unknown-source text; the
            // page is named only when there is one.
            ToolTip = image.IsFromCitation
                ? image.CitationPage is { } page
                    ? Texts.Person.ImageFromCitationPage(tile.Title, image.SourceTitle ?? Texts.Person.UnknownSource, page)
                    : Texts.Person.ImageFromCitation(tile.Title, image.SourceTitle ?? Texts.Person.UnknownSource)
                : tile.Title;
        }

        public MediaTile Tile { get; }

        /// <summary>A source's photograph — worth marking out from the person's own portrait.</summary>
        public bool IsFromCitation { get; }

        /// <summary>Names the picture and says where it's from.</summary>
        public string ToolTip { get; }
    }

    /// <summary>
    /// Opens one of an event's images — in the viewer when the user wants it there, on the
    /// media page inside Solnolio otherwise.
    /// </summary>
    public sealed class EventImageOpener(MediaPageSettings settings, Action<Guid> openOnMediaPage,
        Func<DialogViewModel, Task<bool>> showDialog, IDatabaseService database, MediaThumbnails thumbnails,
        Action<Action> onUiThread, MediaCopies? copies = null)
    {
        /// <summary>
        /// Shows one of these images: in the viewer when the user wants it there — cycling through
        /// every image of the person and its photos — otherwise on the media page, inside Solnolio.
        /// </summary>
        public void Open(IReadOnlyList<MediaTile> tiles, MediaTile tile)
        {
            // Falls back to the media page when the viewer is wanted but no dialog can be shown.
            if (settings.EventImagesInViewer && showDialog is not null)
            {
                // The dialog's result is not awaited; opening returns at once.
                showDialog(new MediaViewerDialogViewModel(tiles, tile, database, thumbnails, onUiThread, copies)
                {
                    Title = tile.Title,
                });
            }
            else
            {
                openOnMediaPage(tile.Id);
            }
        }
    }

    /// <summary>
    /// The images an event shows, for the event's card to lay out side by side.
    ///
    /// The first few are shown; the rest are counted, as the rest of the records' drawers do,
    /// and listed in the tooltip.
    /// </summary>
    public sealed partial class EventImages : ViewModelBase
    {
        private const int MaxTiles = 4;

        private readonly EventImageOpener? _opener;
        private readonly IReadOnlyList<MediaTile> _all;
        private readonly IReadOnlyList<EventImageTile> _first;

        public EventImages(IReadOnlyList<EventImageTile> tiles, EventImageOpener? opener)
        {
            _opener = opener;
            // Holds every image, not only the shown ones, so the viewer opened from any tile can
            // cycle through the event's whole set.
            _all = new List<MediaTile>(tiles.Select(t => t.Tile));
            Count = tiles.Count;
            // Only the first four become tiles; with six images, two go into the "+2" tag and its
            // tooltip instead.
            _first = new List<EventImageTile>(tiles.Take(MaxTiles));

            var rest = tiles.Skip(MaxTiles).Select(t => t.Tile.Title).ToList();
            // Invariant formatting keeps the tag's digits the same whatever the user's culture;
            // with no images beyond the first four the tag stays null and isn't shown.
            MoreText = rest.Count > 0 ? FormattableString.Invariant($"+{rest.Count}") : null;
            MoreTip = rest.Count > 0 ? string.Join("\n", rest) : null;

            // The count on the mark follows the user's culture, unlike the "+N" tag.
            CountText = Count.ToString(CultureInfo.CurrentCulture);
            MarkTip = Texts.Person.EventImagesMark(Count);
        }

        /// <summary>How many images the event has.</summary>
        public int Count { get; }

        /// <summary>
        /// On the person's page, an event's images show on the event's own card;
        /// elsewhere they're marked where they are, and shown when opened.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(Tiles), nameof(ShowsMore), nameof(ShowsMark))]
        private bool _isShown;

        /// <summary>The tiles actually shown; empty when the event's images aren't shown here.</summary>
        public IReadOnlyList<EventImageTile> Tiles => IsShown ? _first : [];

        /// <summary>The "+N" tag's caption — how many images there are more than are shown.</summary>
        public string? MoreText { get; }

        /// <summary>
        /// The tag needs both the tiles on show and images beyond them; hidden images get the mark
        /// instead.
        /// </summary>
        public bool ShowsMore => IsShown && MoreText is not null;

        /// <summary>The tag on an image that isn't shown — how many it has.</summary>
        public bool ShowsMark => !IsShown;

        /// <summary>The "+N" tag's tooltip — the names of the images not shown.</summary>
        public string? MoreTip { get; }

        public string CountText { get; }

        public string MarkTip { get; }

        [RelayCommand]
        private void Open(EventImageTile? tile)
        {
            // A null parameter from the view opens nothing; so does a missing opener.
            if (tile is not null)
            {
                _opener?.Open(_all, tile.Tile);
            }
        }

        /// <summary>
        /// Groups all the event images of a person by event, keeping them in their order on the
        /// person's record.
        /// </summary>
        public static Dictionary<Guid, EventImages> ByEvent(IReadOnlyList<EventImage> images,
            MediaThumbnails thumbnails, Action<Action> onUiThread, EventImageOpener? opener,
            DateFormatter? dates = null)
        {
            // GroupBy keeps the first-seen order of events and the input order within each, so
            // tiles follow the person's record.
            return images
                .GroupBy(i => i.EventId)
                .ToDictionary(
                    g => g.Key,
                    g => new EventImages(
                        [.. g.Select(i => new EventImageTile(new MediaTile(i.Item, thumbnails, onUiThread, dates), i))],
                        opener));
        }
    }
}
