/*
 * Builds in code the visual tree for one media tile: a bordered card holding a thumbnail area and
 * two text rows. Per-item values such as title, thumbnail and kind flags bind to the tile's own
 * data context. Tile width and thumbnail height come from the enclosing UserControl's view model
 * through ViewModelBinding. Pressing the tile calls OnTilePressed.
 */
using System.Runtime.CompilerServices;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using System.IO;
using global::Avalonia.Data;
using global::Avalonia.Data.Core;
using global::Avalonia.Data.Core.Plugins;

namespace Solnolio.UI.Views;

public partial class MediaView : UserControl
{
    /// <summary>
    /// Reads the property from the DataContext of the nearest ancestor UserControl rather than the
    /// item's context. The fallback applies until that ancestor resolves, for example a width of
    /// 168 before the tile is attached.
    /// </summary>
    private static Binding ViewModelBinding(string property, object fallback) =>
        new Binding("DataContext." + property)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) },
            FallbackValue = fallback
        };

    private Control BuildMediaTile()
    {
        var tile = new Border();
        tile.Classes.Add("media-tile");
        tile.BindClass("selected", new Binding("IsSelected"), null);
        tile.Bind(WidthProperty, ViewModelBinding(nameof(MediaViewModel.TileWidth), 168d));
        tile.Bind(ToolTip.TipProperty, new Binding("Title"));
        tile.Bind(AutomationProperties.NameProperty, new Binding("Description"));
        tile.PointerPressed += OnTilePressed;

        var content = new StackPanel { Spacing = 4d };
        tile.Child = content;

        var thumb = new Border();
        thumb.Classes.Add("media-thumb");
        thumb.Bind(HeightProperty, ViewModelBinding(nameof(MediaViewModel.ThumbnailHeight), 134d));
        content.Children.Add(thumb);

        // A Panel puts all its children in the same cell, so the image, kind icon and video mark
        // overlay each other in that order.
        var thumbPanel = new Panel();
        thumb.Child = thumbPanel;

        var image = new MediaImage();
        image.Bind(MediaImage.SourceProperty, new Binding("Thumbnail"));
        image.Bind(MediaImage.FileProperty, new Binding("Entry.File"));
        thumbPanel.Children.Add(image);

        var kindIcon = new Icon();
        kindIcon.Classes.Add("media-kind");
        // Each flag toggles its own class independently, so styles decide what the icon shows.
        kindIcon.BindClass("document", new Binding("IsDocument"), null);
        kindIcon.BindClass("audio", new Binding("IsAudio"), null);
        kindIcon.BindClass("video", new Binding("IsVideo"), null);
        kindIcon.BindClass("missing", new Binding("HasNoFile"), null);
        kindIcon.Size = 34d;
        kindIcon.Bind(IsVisibleProperty, new Binding("ShowsIcon"));
        thumbPanel.Children.Add(kindIcon);

        var videoMark = new Border();
        videoMark.Classes.Add("media-video-mark");
        videoMark.Bind(IsVisibleProperty, new Binding("ShowsVideoMark"));
        thumbPanel.Children.Add(videoMark);

        var videoIcon = new Icon();
        // The video glyph is looked up once, when the tile is built, from this view's resources.
        videoIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Video"));
        videoIcon.Size = 14d;
        videoMark.Child = videoIcon;

        var title = new TextBlock();
        title.Classes.Add("media-title");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        title.TextTrimming = TextTrimming.CharacterEllipsis;
        content.Children.Add(title);

        var details = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        content.Children.Add(details);

        var dateText = new TextBlock();
        dateText.Classes.Add("people-life");
        // The single-space fallback keeps the row's height when Year cannot be resolved.
        dateText.Bind(TextBlock.TextProperty, new Binding("Year") { FallbackValue = " " });
        dateText.TextTrimming = TextTrimming.CharacterEllipsis;
        details.Children.Add(dateText);

        var sizeText = new TextBlock();
        // Column 1 is Auto, so the size text keeps its full width and only the date in the star
        // column is trimmed.
        Grid.SetColumn(sizeText, 1);
        sizeText.Classes.Add("people-life");
        sizeText.Bind(TextBlock.TextProperty, new Binding("FilesText"));
        details.Children.Add(sizeText);

        return tile;
    }
}
