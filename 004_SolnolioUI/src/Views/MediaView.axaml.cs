/*
 * Builds the media page entirely in code. InitializeComponent creates the control tree, binds it
 * to view-model properties by name, registers the named parts in a NameScope and keeps the ones
 * the constructor needs in fields, while AddStyles attaches styles local to this page. The
 * constructor then wires pointer, context, size and drag-drop handlers onto those parts. The page
 * is a SidePanelLayout with a filters panel on the left, the header and media grid (or the viewer)
 * in the middle, and a resizable details panel on the right. Each side panel has a strip that
 * shows while the panel is collapsed.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using System.Linq;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MediaView : UserControl
{
    private MediaViewModel? _page;
    private bool _resizing;
    /// <summary>
    /// These part fields stay null until InitializeComponent assigns them, so nothing may touch
    /// them before it runs.
    /// </summary>
    private SidePanelLayout PageLayout = null!;
    private ListBox MediaGrid = null!;
    private Border DropHint = null!;
    private Border DetailsResizer = null!;

    public MediaView()
    {
        // This must run first, because the subscriptions below dereference DetailsResizer and
        // MediaGrid, which it assigns.
        InitializeComponent();
        DetailsResizer.PointerPressed += OnResizerPressed;
        DetailsResizer.PointerMoved += OnResizerMoved;
        DetailsResizer.PointerReleased += OnResizerReleased;
        DetailsResizer.PointerCaptureLost += OnResizerCaptureLost;
        DetailsResizer.DoubleTapped += OnResizerDoubleTapped;
        MediaGrid.ContextRequested += OnGridContextRequested;
        MediaGrid.SizeChanged += OnGridSizeChanged;
        // handledEventsToo, because the grid's items handle the pointer for selection.
        MediaGrid.AddHandler(PointerMovedEvent, OnTileMoved, RoutingStrategies.Bubble, true);
        // Clears the pending press on every release. handledEventsToo lets the reset happen even
        // when a grid item has already handled the release.
        MediaGrid.AddHandler(PointerReleasedEvent, (_, _) => _press = null, RoutingStrategies.Bubble, true);
        // DragEnter and DragOver share one handler, so the drop feedback is set as soon as a drag
        // arrives, not only on later moves.
        AddHandler(DragDrop.DragEnterEvent, OnDragOver);
        AddHandler(DragDrop.DragOverEvent, OnDragOver);
        AddHandler(DragDrop.DragLeaveEvent, OnDragLeave);
        // DragLeave now has two handlers, OnDragLeave and then OnDragEnd, and both run on each
        // leave in the order they were added.
        AddHandler(DragDrop.DragLeaveEvent, OnDragEnd);
        AddHandler(DragDrop.DropEvent, OnDrop);
    }

    /// <summary>
    /// Styles and the deferred field template are added before any content exists. The template
    /// factory runs only when the key is first looked up. Bindings starting with "!" negate the
    /// value, and "!!TypeFilters.Count" turns a count into a bool: 0 hides the Kind field and 3
    /// shows it. The viewer's DataContext is rebound to Viewer, so its visibility reads
    /// IsViewerOpen through the ancestor UserControl. The empty text shows only when IsEmpty is
    /// true and IsLoading is false. The scope is attached and completed last, after every part is
    /// registered.
    /// </summary>
    private void InitializeComponent()
    {
        var scope = new NameScope();

        AddStyles();
        ((ResourceDictionary)Resources).AddDeferred("Solnolio.Template.MediaField", _ => CreateDetailFieldTemplate());

        var root = new Panel();
        Content = root;

        root.Children.Add(new TextBlock
        {
            Classes = { "empty-text" },
            Text = Texts.Common.NoDatabaseOpen,
            [!Visual.IsVisibleProperty] = new Binding("!IsDatabaseOpen"),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        });

        var pageLayout = new SidePanelLayout
        {
            Name = "PageLayout",
            [!Visual.IsVisibleProperty] = new Binding("IsDatabaseOpen"),
        };
        scope.Register("PageLayout", pageLayout);
        PageLayout = pageLayout;
        root.Children.Add(pageLayout);

        // Collapsed strip for the search and filter panel
        var filtersStrip = new Border
        {
            Classes = { "people-strip" },
            [!Visual.IsVisibleProperty] = new Binding("!IsFiltersPanelOpen"),
            Child = SquareButton("ToggleFiltersPanelCommand", Texts.Media.ShowSearchAndFilters, Texts.Media.ShowSearchAndFilters, "Solnolio.Icon.ChevronRight", 16),
        };
        SidePanelLayout.SetSide(filtersStrip, PanelSide.Left);
        pageLayout.Children.Add(filtersStrip);

        // Search and filter panel
        var filtersPanel = new Border
        {
            Classes = { "people-panel", "sources-panel" },
            [!Visual.IsVisibleProperty] = new Binding("IsFiltersPanelOpen"),
        };
        SidePanelLayout.SetSide(filtersPanel, PanelSide.Left);
        pageLayout.Children.Add(filtersPanel);

        var filtersBody = new StackPanel { Classes = { "sources-panel-body" } };
        filtersPanel.Child = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = filtersBody,
        };

        var filtersHeader = new Grid
        {
            Classes = { "panel-header" },
            ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"),
            ColumnSpacing = 8,
        };
        filtersHeader.Children.Add(new TextBlock
        {
            Classes = { "h2" },
            Text = Texts.Common.Media,
            VerticalAlignment = VerticalAlignment.Center,
        });
        var clearAll = new Button
        {
            Classes = { "link" },
            [!Button.CommandProperty] = new Binding("ClearFiltersCommand"),
            [!Visual.IsVisibleProperty] = new Binding("HasActiveFilters"),
            VerticalAlignment = VerticalAlignment.Center,
            Content = new TextBlock { Text = Texts.Common.ClearAll },
        };
        Grid.SetColumn(clearAll, 1);
        AutomationProperties.SetName(clearAll, Texts.Common.ClearAllFilters);
        filtersHeader.Children.Add(clearAll);
        var collapseFilters = SquareButton("ToggleFiltersPanelCommand", Texts.Media.CollapseSearchAndFilters, Texts.Media.CollapseSearchAndFilters, "Solnolio.Icon.ChevronLeft", 16);
        Grid.SetColumn(collapseFilters, 2);
        filtersHeader.Children.Add(collapseFilters);
        filtersBody.Children.Add(filtersHeader);

        var searchIcon = MakeIcon("Solnolio.Icon.Search", 14);
        searchIcon.Margin = new Thickness(10, 0, 0, 0);
        var search = new TextBox
        {
            Classes = { "search", "people-search", "page-search" },
            [!TextBox.TextProperty] = new Binding("SearchText"),
            PlaceholderText = Texts.MediaDialogs.SearchMediaPlaceholder,
            InnerLeftContent = searchIcon,
        };
        ToolTip.SetTip(search, Texts.Media.SearchTip);
        AutomationProperties.SetName(search, Texts.MediaDialogs.SearchMedia);
        filtersBody.Children.Add(search);

        var collectionsHeader = new Grid
        {
            Classes = { "filters-header" },
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
        };
        collectionsHeader.Children.Add(new TextBlock
        {
            Classes = { "card-title" },
            Text = Texts.Common.Collections,
            VerticalAlignment = VerticalAlignment.Center,
        });
        var newCollection = SquareButton("NewCollectionCommand", Texts.Media.NewCollection, Texts.Media.NewCollection, "Solnolio.Icon.Plus", 15);
        Grid.SetColumn(newCollection, 1);
        collectionsHeader.Children.Add(newCollection);
        filtersBody.Children.Add(collectionsHeader);

        var collectionList = new ItemsControl
        {
            Name = "CollectionList",
            Classes = { "media-collections" },
            [!ItemsControl.ItemsSourceProperty] = new Binding("Collections"),
            ItemTemplate = new FuncDataTemplate<MediaCollectionChoice>((_, _) => BuildMediaCollectionRow()),
        };
        scope.Register("CollectionList", collectionList);
        AutomationProperties.SetName(collectionList, Texts.Common.Collections);
        Grid.SetIsSharedSizeScope(collectionList, true);
        filtersBody.Children.Add(collectionList);

        var filtersTitle = new Grid { Classes = { "filters-header" } };
        filtersTitle.Children.Add(new TextBlock
        {
            Classes = { "card-title" },
            Text = Texts.Common.Filters,
            VerticalAlignment = VerticalAlignment.Center,
        });
        filtersBody.Children.Add(filtersTitle);

        var sourceFilters = new StackPanel { Classes = { "source-filters" } };
        filtersBody.Children.Add(sourceFilters);

        var typeFilters = new ItemsControl
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("TypeFilters"),
            ItemTemplate = new FuncDataTemplate<MediaTypeFilter>((_, _) => BuildTypeFilterToggle()),
        };
        AutomationProperties.SetName(typeFilters, Texts.Media.KindsOfMedia);
        var kindField = Field(Texts.Media.FieldKind, typeFilters);
        kindField[!Visual.IsVisibleProperty] = new Binding("!!TypeFilters.Count");
        sourceFilters.Children.Add(kindField);

        var onlyUnlinked = new CheckBox
        {
            [!ToggleButton.IsCheckedProperty] = new Binding("OnlyUnlinked"),
            Content = new TextBlock
            {
                Text = Texts.Media.OnlyUnlinked,
                TextWrapping = TextWrapping.Wrap,
            },
        };
        ToolTip.SetTip(onlyUnlinked, Texts.Media.OnlyUnlinkedTip);
        sourceFilters.Children.Add(onlyUnlinked);

        var order = new ComboBox
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("SortOptions"),
            [!SelectingItemsControl.SelectedItemProperty] = new Binding("SelectedSort"),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ItemTemplate = new FuncDataTemplate<MediaChoice>((_, _) => BuildTitleText()),
        };
        AutomationProperties.SetName(order, Texts.Media.Order);
        sourceFilters.Children.Add(Field(Texts.Media.Order, order));

        var thumbnails = new ComboBox
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("ThumbnailSizes"),
            [!SelectingItemsControl.SelectedItemProperty] = new Binding("SelectedThumbnailSize"),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ItemTemplate = new FuncDataTemplate<MediaChoice>((_, _) => BuildSelectedTitleText()),
        };
        AutomationProperties.SetName(thumbnails, Texts.Media.ThumbnailSize);
        sourceFilters.Children.Add(Field(Texts.Media.Thumbnails, thumbnails));

        // Main area
        var main = new Grid
        {
            Classes = { "sources-main" },
            RowDefinitions = new RowDefinitions("Auto,*"),
        };
        pageLayout.Children.Add(main);

        var header = new HeaderBar { Classes = { "sources-header" }, Spacing = 8 };
        main.Children.Add(header);

        header.Children.Add(new TextBlock
        {
            Classes = { "h1" },
            [!TextBlock.TextProperty] = new Binding("Title"),
            VerticalAlignment = VerticalAlignment.Center,
            TextTrimming = TextTrimming.CharacterEllipsis,
        });

        var import = new Button
        {
            Classes = { "primary" },
            [!Button.CommandProperty] = new Binding("ImportCommand"),
            Content = NavItem("Solnolio.Icon.Import", new TextBlock { Text = Texts.Common.Import }),
        };
        AutomationProperties.SetName(import, Texts.Common.Import);
        ToolTip.SetTip(import, Texts.Media.ImportTip);
        header.Children.Add(import);

        var edit = new Button
        {
            Classes = { "outlined" },
            [!Button.CommandProperty] = new Binding("EditCommand"),
            [!AutomationProperties.NameProperty] = new Binding("EditLabel"),
            Content = NavItem("Solnolio.Icon.Edit", new TextBlock { [!TextBlock.TextProperty] = new Binding("EditLabel") }),
        };
        ToolTip.SetTip(edit, Texts.Media.EditTip);
        header.Children.Add(edit);

        var collectionContent = NavItem("Solnolio.Icon.Open", new TextBlock { Text = Texts.Media.AddToCollection });
        var chevron = MakeIcon("Solnolio.Icon.ChevronDown", 13);
        chevron.Margin = new Thickness(4, 0, 0, 0);
        collectionContent.Children.Add(chevron);
        var collectionButton = new Button
        {
            Name = "CollectionButton",
            Classes = { "outlined" },
            [!InputElement.IsEnabledProperty] = new Binding("HasSelection"),
            Content = collectionContent,
        };
        scope.Register("CollectionButton", collectionButton);
        collectionButton.Click += OnCollectionMenu;
        AutomationProperties.SetName(collectionButton, Texts.Media.AddToCollection);
        ToolTip.SetTip(collectionButton, Texts.Media.AddToCollectionTip);
        header.Children.Add(collectionButton);

        var remove = new Button
        {
            Classes = { "outlined" },
            [!Button.CommandProperty] = new Binding("RemoveFromCollectionCommand"),
            [!Visual.IsVisibleProperty] = new Binding("ShownCollection") { Converter = ObjectConverters.IsNotNull },
            [!AutomationProperties.NameProperty] = new Binding("RemoveFromCollectionLabel"),
            Content = NavItem("Solnolio.Icon.Minus", new TextBlock { [!TextBlock.TextProperty] = new Binding("RemoveFromCollectionLabel") }),
        };
        ToolTip.SetTip(remove, Texts.Media.RemoveFromCollectionTip);
        header.Children.Add(remove);

        header.Children.Add(SquareButton("DeleteCommand", Texts.Media.DeleteTip, Texts.Media.DeleteSelected, "Solnolio.Icon.Trash", 15));

        var viewer = new MediaViewerView
        {
            [!DataContextProperty] = new Binding("Viewer"),
            [!Visual.IsVisibleProperty] = new Binding("DataContext.IsViewerOpen")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) },
            },
        };
        Grid.SetRow(viewer, 1);
        Motion.SetReveal(viewer, MotionKind.Pop);
        main.Children.Add(viewer);

        var dropArea = new Panel
        {
            Name = "DropArea",
            [!Visual.IsVisibleProperty] = new Binding("!IsViewerOpen"),
        };
        scope.Register("DropArea", dropArea);
        Grid.SetRow(dropArea, 1);
        DragDrop.SetAllowDrop(dropArea, true);
        main.Children.Add(dropArea);

        var table = new Panel();
        dropArea.Children.Add(new Border
        {
            Classes = { "card", "source-table" },
            Child = table,
        });

        var mediaGrid = new ListBox
        {
            Name = "MediaGrid",
            Classes = { "media-grid" },
            [!ItemsControl.ItemsSourceProperty] = new Binding("Items"),
            Focusable = true,
            ItemTemplate = new FuncDataTemplate<MediaRow>((_, _) => BuildTileList()),
        };
        scope.Register("MediaGrid", mediaGrid);
        MediaGrid = mediaGrid;
        ListPlaceKeeper.SetList(mediaGrid, "media");
        AutomationProperties.SetName(mediaGrid, Texts.Media.MediaGrid);
        table.Children.Add(mediaGrid);

        table.Children.Add(new TextBlock
        {
            Classes = { "empty-text", "table-empty" },
            [!TextBlock.TextProperty] = new Binding("EmptyText"),
            TextWrapping = TextWrapping.Wrap,
            VerticalAlignment = VerticalAlignment.Top,
            IsHitTestVisible = false,
            [!Visual.IsVisibleProperty] = new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings = { new Binding("IsEmpty"), new Binding("!IsLoading") },
            },
        });

        table.Children.Add(new TextBlock
        {
            Classes = { "small-help", "warning", "table-empty" },
            [!TextBlock.TextProperty] = new Binding("Warning"),
            TextWrapping = TextWrapping.Wrap,
            VerticalAlignment = VerticalAlignment.Bottom,
            [!Visual.IsVisibleProperty] = new Binding("HasWarning"),
        });

        table.Children.Add(new ProgressBar
        {
            Classes = { "tree-busy" },
            IsIndeterminate = true,
            [!Visual.IsVisibleProperty] = new Binding("IsLoading"),
            VerticalAlignment = VerticalAlignment.Top,
        });

        var dropContent = new StackPanel
        {
            Classes = { "navitem" },
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        dropContent.Children.Add(MakeIcon("Solnolio.Icon.Import", 22));
        dropContent.Children.Add(new TextBlock
        {
            Classes = { "h2" },
            Text = Texts.Media.DropToImport,
            Margin = new Thickness(10, 0, 0, 0),
        });
        var dropHint = new Border
        {
            Name = "DropHint",
            Classes = { "media-drop" },
            IsVisible = false,
            IsHitTestVisible = false,
            Child = dropContent,
        };
        scope.Register("DropHint", dropHint);
        DropHint = dropHint;
        dropArea.Children.Add(dropHint);

        // Collapsed strip for the details panel
        var detailsStrip = new Border
        {
            Classes = { "people-strip", "details-strip" },
            [!Visual.IsVisibleProperty] = new Binding("!IsDetailsOpen"),
            Child = SquareButton("ToggleDetailsCommand", Texts.Common.ShowDetails, Texts.Common.ShowDetails, "Solnolio.Icon.ChevronLeft", 16),
        };
        SidePanelLayout.SetSide(detailsStrip, PanelSide.Right);
        pageLayout.Children.Add(detailsStrip);

        // Details panel
        var detailsPanel = new Border
        {
            Name = "DetailsPanel",
            Classes = { "relations-panel" },
            [!SidePanelLayout.PreferredWidthProperty] = new Binding("DetailsWidth"),
            MinWidth = 260,
            [!Visual.IsVisibleProperty] = new Binding("IsDetailsOpen"),
        };
        scope.Register("DetailsPanel", detailsPanel);
        SidePanelLayout.SetSide(detailsPanel, PanelSide.Right);
        pageLayout.Children.Add(detailsPanel);

        var detailsRoot = new Panel();
        detailsPanel.Child = detailsRoot;

        var details = new StackPanel { Classes = { "media-details" } };
        detailsRoot.Children.Add(new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = details,
        });

        var detailsHeader = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        detailsHeader.Children.Add(new TextBlock
        {
            Classes = { "h2" },
            Text = Texts.Common.Details,
            VerticalAlignment = VerticalAlignment.Center,
        });
        var collapseDetails = SquareButton("ToggleDetailsCommand", Texts.Common.CollapseDetails, Texts.Common.CollapseDetails, "Solnolio.Icon.ChevronRight", 16);
        Grid.SetColumn(collapseDetails, 1);
        detailsHeader.Children.Add(collapseDetails);
        details.Children.Add(detailsHeader);

        details.Children.Add(new TextBlock
        {
            Classes = { "muted" },
            Text = Texts.Media.SelectItem,
            TextWrapping = TextWrapping.Wrap,
            [!Visual.IsVisibleProperty] = new Binding("Details") { Converter = ObjectConverters.IsNull },
        });

        var detailsContent = new ContentControl
        {
            [!ContentControl.ContentProperty] = new Binding("Details"),
        };
        detailsContent.DataTemplates.Add(new FuncDataTemplate<MediaDetails>((_, _) => BuildDetailsPanel()));
        detailsContent.DataTemplates.Add(new FuncDataTemplate<MediaSelectionSummary>((_, _) => BuildSelectionPanel()));
        details.Children.Add(detailsContent);

        var detailsResizer = new Border
        {
            Name = "DetailsResizer",
            Classes = { "panel-resizer" },
        };
        scope.Register("DetailsResizer", detailsResizer);
        DetailsResizer = detailsResizer;
        ToolTip.SetTip(detailsResizer, Texts.Common.ResizeColumn);
        detailsRoot.Children.Add(detailsResizer);

        NameScope.SetNameScope(this, scope);
        scope.Complete();
    }

    /// <summary>
    /// Every style here applies only inside this view. GridItem matches the ListBoxItems under the
    /// media-grid ListBox, and ItemPresenter matches the content presenter in an item's template.
    /// </summary>
    private void AddStyles()
    {
        static Selector GridItem() =>
            Selectors.OfType<ListBox>(null).Class("media-grid").Descendant().OfType<ListBoxItem>();

        static Selector ItemPresenter(Selector item) =>
            item.Template().OfType<ContentPresenter>().Name("PART_ContentPresenter");

        Styles.Add(new Style(x => x.OfType<ListBox>().Class("media-grid"))
        {
            Setters =
            {
                new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 10, 12, 10)),
                new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
            },
        });

        // Grid items are not focusable, and their bottom padding of 12 spaces the rows apart.
        Styles.Add(new Style(_ => GridItem())
        {
            Setters =
            {
                new Setter(TemplatedControl.PaddingProperty, new Thickness(0, 0, 0, 12)),
                new Setter(InputElement.FocusableProperty, false),
            },
        });

        // This makes the item presenter transparent in the normal, hover, selected, pressed and
        // focused states. Without it the ListBox's own highlight would paint behind the tiles, and
        // the media-tile styles below supply the visual state instead.
        Styles.Add(new Style(_ => Selectors.Or(
            ItemPresenter(GridItem()),
            ItemPresenter(GridItem().Class(":pointerover")),
            ItemPresenter(GridItem().Class(":selected")),
            ItemPresenter(GridItem().Class(":selected").Class(":pointerover")),
            ItemPresenter(GridItem().Class(":pressed")),
            ItemPresenter(GridItem().Class(":selected").Class(":focus"))))
        {
            Setters =
            {
                new Setter(ContentPresenter.BackgroundProperty, Brushes.Transparent),
            },
        });

        Styles.Add(new Style(x => x.OfType<StackPanel>().Class("media-row"))
        {
            Setters =
            {
                new Setter(StackPanel.OrientationProperty, Orientation.Horizontal),
                new Setter(StackPanel.SpacingProperty, 12d),
            },
        });

        Styles.Add(new Style(x => x.OfType<Border>().Class("media-tile").Class(":pointerover"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, Res("Solnolio.Brush.SurfaceHover")),
            },
        });

        // "selected" has no colon, so it matches a class set on the tile Border, not the
        // ListBoxItem's :selected pseudo-class.
        Styles.Add(new Style(x => x.OfType<Border>().Class("media-tile").Class("selected"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, Res("Solnolio.Brush.AccentSoft")),
                new Setter(Border.BorderBrushProperty, Res("Solnolio.Brush.Accent")),
            },
        });

        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("media-title"))
        {
            Setters =
            {
                new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
                new Setter(Layoutable.MarginProperty, new Thickness(2, 2, 2, 0)),
            },
        });

        // The drop hint is a translucent accent overlay. InitializeComponent creates it hidden and
        // not hit-testable, so it never takes a drop away from DropArea.
        Styles.Add(new Style(x => x.OfType<Border>().Class("media-drop"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, Res("Solnolio.Brush.AccentSoft")),
                new Setter(Border.BorderBrushProperty, Res("Solnolio.Brush.Accent")),
                new Setter(Border.BorderThicknessProperty, new Thickness(2)),
                new Setter(Border.CornerRadiusProperty, Res("Solnolio.Radius.Card")),
                new Setter(Visual.OpacityProperty, 0.92),
            },
        });

        Styles.Add(new Style(x => x.OfType<ItemsControl>().Class("media-collections"))
        {
            Setters =
            {
                new Setter(Layoutable.MarginProperty, new Thickness(8, 0, 8, 6)),
            },
        });

        Styles.Add(new Style(x => x.OfType<Border>().Class("media-collection"))
        {
            Setters =
            {
                new Setter(Border.CornerRadiusProperty, Res("Solnolio.Radius.Control")),
                new Setter(Border.BorderThicknessProperty, new Thickness(1)),
                new Setter(Border.BorderBrushProperty, Brushes.Transparent),
                new Setter(Border.BackgroundProperty, Brushes.Transparent),
            },
        });

        Styles.Add(new Style(x => x.OfType<Border>().Class("media-collection").Class("shown"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, Res("Solnolio.Brush.AccentSoft")),
            },
        });

        Styles.Add(new Style(x => x.OfType<Border>().Class("media-collection").Class("drop"))
        {
            Setters =
            {
                new Setter(Border.BorderBrushProperty, Res("Solnolio.Brush.Accent")),
                new Setter(Border.BackgroundProperty, Res("Solnolio.Brush.AccentSoft")),
            },
        });

        Styles.Add(new Style(x => x.OfType<Button>().Class("media-collection-button"))
        {
            Setters =
            {
                new Setter(TemplatedControl.PaddingProperty, new Thickness(10, 6, 10, 6)),
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch),
            },
        });

        // The edit button in a collection row starts at opacity 0, which keeps its layout space,
        // so showing it does not shift the row.
        Styles.Add(new Style(x => x.OfType<Border>().Class("media-collection").Descendant().OfType<Button>().Class("media-collection-edit"))
        {
            Setters =
            {
                new Setter(Visual.OpacityProperty, 0d),
            },
        });

        // The edit button becomes visible when the pointer is over its row or when focus is inside
        // the button, so keyboard users can see it too.
        Styles.Add(new Style(_ => Selectors.Or(
            Selectors.OfType<Border>(null).Class("media-collection").Class(":pointerover").Descendant().OfType<Button>().Class("media-collection-edit"),
            Selectors.OfType<Border>(null).Class("media-collection").Descendant().OfType<Button>().Class("media-collection-edit").Class(":focus-within")))
        {
            Setters =
            {
                new Setter(Visual.OpacityProperty, 1d),
            },
        });

        Styles.Add(new Style(x => x.OfType<Border>().Class("media-preview"))
        {
            Setters =
            {
                new Setter(Layoutable.HeightProperty, 240d),
                new Setter(Border.BackgroundProperty, Res("Solnolio.Brush.Background")),
                new Setter(Border.CornerRadiusProperty, Res("Solnolio.Radius.Card")),
                new Setter(Visual.ClipToBoundsProperty, true),
                new Setter(Decorator.PaddingProperty, new Thickness(6)),
            },
        });
    }

    /// <summary>
    /// A dynamic resource reference lets setters follow changes to the resource, such as a theme
    /// switch, after the style is applied.
    /// </summary>
    private static DynamicResourceExtension Res(string key) => new(key);

    /// <summary>
    /// Returns a label stacked above the editor. The caller can still set properties on the
    /// returned panel, as the Kind field's visibility binding does.
    /// </summary>
    private static StackPanel Field(string label, Control editor)
    {
        var field = new StackPanel { Classes = { "field" } };
        field.Children.Add(new TextBlock { Classes = { "setting-name" }, Text = label });
        field.Children.Add(editor);
        return field;
    }

    private Icon MakeIcon(string key, double size)
    {
        var icon = new Icon { Size = size };
        // If there is no current Application or the key is missing, the icon's Data is set to
        // null.
        icon.SetValue(Icon.DataProperty, Application.Current?.FindResource(key));
        return icon;
    }

    /// <summary>
    /// The tooltip and the automation name are separate because they can differ, as with the delete
    /// button's tip and its name.
    /// </summary>
    private Button SquareButton(string command, string tip, string name, string iconKey, double iconSize)
    {
        var button = new Button
        {
            Classes = { "flat", "square" },
            [!Button.CommandProperty] = new Binding(command),
            Content = MakeIcon(iconKey, iconSize),
        };
        ToolTip.SetTip(button, tip);
        AutomationProperties.SetName(button, name);
        return button;
    }

    private StackPanel NavItem(string iconKey, TextBlock label)
    {
        // This changes the caller's label in place, adding a gap of 6 between the 15-pixel icon
        // and the text.
        label.Margin = new Thickness(6, 0, 0, 0);
        var item = new StackPanel { Classes = { "navitem" } };
        item.Children.Add(MakeIcon(iconKey, 15));
        item.Children.Add(new Collapser { Classes = { "fit-label" }, Child = label });
        return item;
    }
}
