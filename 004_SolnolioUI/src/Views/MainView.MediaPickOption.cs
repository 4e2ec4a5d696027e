/*
 * Builds, in code, the control tree for one selectable media entry: a button whose tooltip,
 * accessible name and caption all show the item's Title. Clicking it runs the ToggleCommand of the
 * nearest ListBox's DataContext, passing the item itself. Inside, a thumbnail panel layers the
 * image, a kind icon and a video badge above a trimmed caption.
 */
namespace Solnolio.UI.Views;

using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media;

public partial class MainView
{
    private partial class Templates
    {
        public static Control BuildMediaPickOption()
        {
            var button = new Button();
            button.Classes.Add("menu-row");
            button.Classes.Add("media-pick");
            // The "selected" class is added or removed as IsSelected changes, so styles can
            // highlight chosen rows.
            button.BindClass("selected", new Binding("IsSelected"), null);
            // The command lives on the list's view model, not the item, so the binding climbs to
            // the nearest ListBox and reads its DataContext.
            button.Bind(Button.CommandProperty, new Binding("DataContext.ToggleCommand")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ListBox) }
            });
            // An empty Binding passes the whole item as the parameter, telling the command which
            // entry to toggle.
            button.Bind(Button.CommandParameterProperty, new Binding());
            button.Bind(ToolTip.TipProperty, new Binding("Title"));
            button.Bind(AutomationProperties.NameProperty, new Binding("Title"));

            var content = new StackPanel();
            button.Content = content;
            content.Spacing = 3D;

            var thumb = new Border();
            content.Children.Add(thumb);
            thumb.Classes.Add("media-thumb");
            thumb.Classes.Add("strip");

            // A Panel stacks its children on top of each other in the order added, so the icons
            // draw over the image.
            var thumbPanel = new Panel();
            thumb.Child = thumbPanel;

            var image = new global::Solnolio.UI.Controls.MediaImage();
            thumbPanel.Children.Add(image);
            image.Bind(global::Solnolio.UI.Controls.MediaImage.SourceProperty, new Binding("Thumbnail"));
            image.Bind(global::Solnolio.UI.Controls.MediaImage.FileProperty, new Binding("Entry.File"));

            var kindIcon = new global::Solnolio.UI.Controls.Icon();
            thumbPanel.Children.Add(kindIcon);
            kindIcon.Classes.Add("media-kind");
            // Each class follows its own flag, letting styles choose the glyph per media kind or
            // for a missing file.
            kindIcon.BindClass("document", new Binding("IsDocument"), null);
            kindIcon.BindClass("audio", new Binding("IsAudio"), null);
            kindIcon.BindClass("video", new Binding("IsVideo"), null);
            kindIcon.BindClass("missing", new Binding("HasNoFile"), null);
            kindIcon.Size = 28D;
            // Only one of the file-type icon and the video badge is expected to show, as governed
            // by the Shows flags.
            kindIcon.Bind(Visual.IsVisibleProperty, new Binding("ShowsIcon"));

            var videoMark = new Border();
            thumbPanel.Children.Add(videoMark);
            videoMark.Classes.Add("media-video-mark");
            videoMark.Bind(Visual.IsVisibleProperty, new Binding("ShowsVideoMark"));

            var videoIcon = new global::Solnolio.UI.Controls.Icon();
            videoMark.Child = videoIcon;
            // The glyph is looked up as a resource from the control's tree, not set directly.
            videoIcon.Bind(global::Solnolio.UI.Controls.Icon.DataProperty, videoIcon.GetResourceObservable("Solnolio.Icon.Video"));
            videoIcon.Size = 14D;

            var caption = new TextBlock();
            content.Children.Add(caption);
            caption.Classes.Add("small");
            caption.Bind(TextBlock.TextProperty, new Binding("Title"));
            // Long titles end in an ellipsis, and the tooltip still shows the full text.
            caption.TextTrimming = TextTrimming.CharacterEllipsis;

            return button;
        }
    }
}
