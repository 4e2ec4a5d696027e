/*
 * Builds the read-only details column of the media view in code: a clickable preview, a title row
 * with an edit button, bound field lists, a linked-records box, a collections box, and file and
 * EXIF boxes. Nearly every control binds by property name to the current DataContext, so its
 * content follows whichever MediaViewModel is set. The two tool buttons instead bind their
 * commands through the enclosing UserControl's DataContext. OnDataContextChanged keeps the
 * page-change handler attached only to the current model and tells that model the view is ready.
 * Small helpers make tool buttons, field lists, card titles and bordered boxes.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>Detail view for a single media item, with an Edit button.</summary>
public partial class MediaView : UserControl
{
    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // Detaches from the previous model before _page is replaced. This stops a swapped-out
        // model from calling OnPageChanged on this view, and setting the same model again does not
        // attach the handler twice.
        if (_page is not null) _page.PropertyChanged -= OnPageChanged;
        _page = DataContext as MediaViewModel;
        if (_page is not null) _page.PropertyChanged += OnPageChanged;
        // ViewInitialized runs only when the new DataContext is a MediaViewModel. A null
        // DataContext, or one of another type, skips it.
        if (DataContext is MediaViewModel vm) vm.ViewInitialized(this);
    }

    /// <summary>Builds the read-only details: preview, title with edit button, fields, linked records, collections, file and EXIF boxes.</summary>
    private Control BuildDetailsPanel()
    {
        var image = new MediaImage();
        image.Bind(MediaImage.SourceProperty, new Binding("Preview"));
        image.Bind(MediaImage.FileProperty, new Binding("File"));

        var kindIcon = new Icon { Size = 44 };
        kindIcon.Classes.Add("media-kind");
        // Each kind class is switched on or off by a boolean property, so styles can choose how
        // the icon looks.
        kindIcon.BindClass("document", new Binding("IsDocument"), null!);
        kindIcon.BindClass("audio", new Binding("IsAudio"), null!);
        kindIcon.BindClass("video", new Binding("IsVideo"), null!);
        // ObjectConverters.IsNull turns a null File into true, which adds the "missing" class.
        kindIcon.BindClass("missing", new Binding("File") { Converter = ObjectConverters.IsNull }, null!);
        kindIcon.Bind(IsVisibleProperty, new Binding("ShowsIcon"));

        var videoIcon = new Icon { Size = 14 };
        videoIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Video"));
        var videoMark = new Border { Child = videoIcon };
        videoMark.Classes.Add("media-video-mark");
        videoMark.Bind(IsVisibleProperty, new Binding("ShowsVideoMark"));

        // The Panel puts the image, kind icon and video mark in one cell, and later children are
        // drawn over earlier ones. A pointer press anywhere on the preview goes to
        // OnPreviewPressed.
        var preview = new Border
        {
            Cursor = new Cursor(StandardCursorType.Hand),
            Child = new Panel { Children = { image, kindIcon, videoMark } },
        };
        preview.Classes.Add("media-preview");
        ToolTip.SetTip(preview, Texts.Media.OpenLargeTip);
        preview.PointerPressed += OnPreviewPressed;

        var title = new SelectableTextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("details-title");
        // OneWay keeps the selectable text block from writing back into Title.
        title.Bind(TextBlock.TextProperty, new Binding("Title") { Mode = BindingMode.OneWay });
        var editButton = CreateToolButton("Solnolio.Icon.Edit", "EditCommand", Texts.Media.EditItemTip, Texts.Media.EditTheItem);
        editButton.VerticalAlignment = VerticalAlignment.Top;
        // The title takes the remaining width. CreateToolButton has already placed the edit button
        // in column 1, the Auto column.
        var titleRow = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto"), ColumnSpacing = 10, Children = { title, editButton } };

        var linksTitle = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        linksTitle.Classes.Add("card-title");
        linksTitle.Bind(TextBlock.TextProperty, new Binding("LinksHeading"));
        var linkButton = CreateToolButton("Solnolio.Icon.Link", "LinkCommand", Texts.Media.LinkTip, Texts.Media.LinkToRecord);
        var linksHeader = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto"), Children = { linksTitle, linkButton } };
        // Each MediaLinkRow gets a fresh control from BuildPersonLink. Both template arguments are
        // ignored.
        var links = new ItemsControl { ItemTemplate = new FuncDataTemplate<MediaLinkRow>((_, _) => BuildPersonLink()) };
        links.Bind(ItemsControl.ItemsSourceProperty, new Binding("Links"));
        var notLinked = new TextBlock { Text = Texts.Media.NotLinkedYet, Margin = new Thickness(0, 6, 0, 0) };
        notLinked.Classes.Add("muted");
        notLinked.Classes.Add("small");
        // The "!" negates the bound value, so the hint shows only while HasLinks is false.
        notLinked.Bind(IsVisibleProperty, new Binding("!HasLinks"));

        // Chips are laid out by the panel that BuildPersonLinksPanel returns. The whole box is
        // hidden while HasCollections is false.
        var collections = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel?>(BuildPersonLinksPanel),
            ItemTemplate = new FuncDataTemplate<MediaCollectionLink>((_, _) => BuildShowCollectionButton()),
        };
        collections.Bind(ItemsControl.ItemsSourceProperty, new Binding("InCollections"));
        var collectionsBox = CreateDetailsBox(CreateCardTitle(Texts.Media.InCollections), collections);
        collectionsBox.Bind(IsVisibleProperty, new Binding("HasCollections"));

        var positionLabel = new TextBlock { Text = Texts.Media.FieldPosition };
        positionLabel.Classes.Add("detail-label");
        var positionText = new TextBlock { TextWrapping = TextWrapping.Wrap };
        // FallbackValue keeps the text empty when Position is null and the path cannot resolve.
        positionText.Bind(TextBlock.TextProperty, new Binding("Position.Text") { FallbackValue = "" });
        var positionButton = new Button { HorizontalAlignment = HorizontalAlignment.Left, Content = positionText };
        positionButton.Classes.Add("link");
        positionButton.Click += OnOpenPosition;
        ToolTip.SetTip(positionButton, Texts.Media.PositionTip);
        AutomationProperties.SetName(positionButton, Texts.Media.ShowPosition);
        // The label sits in column 0, which is fixed at 96 pixels, and the button fills column 1.
        Grid.SetColumn(positionButton, 1);
        var positionRow = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("96,*"),
            ColumnSpacing = 10,
            Margin = new Thickness(0, 3, 0, 3),
            Children = { positionLabel, positionButton },
        };
        positionRow.Bind(IsVisibleProperty, new Binding("HasPosition"));
        // The position row comes after the EXIF fields inside the EXIF box. When HasExif is false,
        // the position is hidden as well, even if HasPosition is true.
        var exifBox = CreateDetailsBox(CreateCardTitle(Texts.Exif.Heading), CreateFieldList("ExifFields"), positionRow);
        exifBox.Bind(IsVisibleProperty, new Binding("HasExif"));

        return new StackPanel
        {
            Spacing = 12,
            Children =
            {
                preview,
                titleRow,
                CreateFieldList("Fields"),
                CreateDetailsBox(linksHeader, links, notLinked),
                collectionsBox,
                CreateDetailsBox(CreateCardTitle(Texts.Media.FieldFile), CreateFieldList("FileFields")),
                exifBox,
            },
        };
    }

    /// <summary>Flat square icon button in the second grid column, bound to a command of the view's model.</summary>
    private Button CreateToolButton(string iconKey, string commandPath, string tip, string name)
    {
        var icon = new Icon { Size = 15 };
        icon.SetValue(Icon.DataProperty, this.FindResource(iconKey));
        var button = new Button { Content = icon };
        button.Classes.Add("flat");
        button.Classes.Add("square");
        // The binding walks up to the nearest UserControl and reads its DataContext. For example,
        // "EditCommand" becomes the path "DataContext.EditCommand", which resolves against the
        // page model and not against a nearer item context.
        button.Bind(Button.CommandProperty, new Binding("DataContext." + commandPath)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) },
        });
        ToolTip.SetTip(button, tip);
        AutomationProperties.SetName(button, name);
        // Because the column is set here, callers must place the button in a grid with a second
        // column. Both headers use "*,Auto".
        Grid.SetColumn(button, 1);
        return button;
    }

    private ItemsControl CreateFieldList(string itemsPath)
    {
        // If the resource is missing or is not an IDataTemplate, the cast leaves ItemTemplate
        // null.
        var list = new ItemsControl { ItemTemplate = this.FindResource("Solnolio.Template.MediaField") as IDataTemplate };
        list.Bind(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
        return list;
    }

    private static TextBlock CreateCardTitle(string text)
    {
        var title = new TextBlock { Text = text };
        title.Classes.Add("card-title");
        return title;
    }

    /// <summary>
    /// Children are stacked top to bottom in the order they are passed in.
    /// </summary>
    private static Border CreateDetailsBox(params Control[] children)
    {
        var panel = new StackPanel();
        panel.Children.AddRange(children);
        var box = new Border { Child = panel };
        box.Classes.Add("details-box");
        return box;
    }
}
