/*
 * Builds the whole statistics page in code: styles, item templates, headings, card grids and
 * lists, each bound by property name to the DataContext, which the click handlers treat as a
 * StatisticsViewModel. InitializeComponent first adds the page styles, then registers the
 * templates in Resources under string keys, then builds the layout. The later builders fetch those
 * templates by key through StaticResource, so the registration must come first. Each section is
 * shown or hidden by a boolean on the view model, and the empty-state text and the scroll viewer
 * use opposite bindings on IsDatabaseOpen. Two buttons act on DatabasePath through the clipboard
 * and a folder dialog.
 */
using System;
using System.IO;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class StatisticsView : UserControl
{
    /// <summary>
    /// Order matters here: the four templates must be in Resources before Section,
    /// CreateDatabaseCards or CreatePeopleCards run, because those read them once by key, and the
    /// result is cast with as, so a missing key leaves a null template. The chart section adds a
    /// style on its ContentPresenters that binds CardGridPanel.Span to each item's Span, so a chart
    /// item decides how many grid columns it covers. Both the empty text and the ScrollViewer live
    /// in one Panel, and their opposite IsDatabaseOpen bindings make exactly one of them visible.
    /// </summary>
    private void InitializeComponent()
    {
        AddPageStyles();

        Resources.Add("Solnolio.Template.ShareRow", CreateShareRowTemplate());
        Resources.Add("Solnolio.Template.RankedList", CreateRankedListTemplate());
        Resources.Add("Solnolio.Template.PersonList", new FuncDataTemplate<StatPersonList>((_, _) => BuildPeopleCard()));
        Resources.Add("Solnolio.Template.ChartCard", ChartCardTemplate);

        var emptyText = new TextBlock
        {
            Classes = { "empty-text" },
            Text = Texts.Common.NoDatabaseOpen,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            [!IsVisibleProperty] = new Binding("!IsDatabaseOpen"),
        };

        var timeCharts = Section("Charts", "Solnolio.Template.ChartCard", "HasPersons", CardGridPanelTemplate);
        timeCharts.Styles.Add(new Style(x => x.OfType<ContentPresenter>())
        {
            Setters = { new Setter(CardGridPanel.SpanProperty, new Binding("Span")) },
        });

        var page = new StackPanel
        {
            Classes = { "stats-page" },
            Children =
            {
                CreateHeader(),
                new TextBlock
                {
                    Classes = { "small-help", "warning" },
                    TextWrapping = TextWrapping.Wrap,
                    [!TextBlock.TextProperty] = new Binding("Notice"),
                    [!IsVisibleProperty] = new Binding("HasNotice"),
                },
                new ItemsControl
                {
                    ItemsPanel = TileItemsPanel,
                    ItemTemplate = new FuncDataTemplate<StatTile>((_, _) => BuildStatTile()),
                    [!ItemsControl.ItemsSourceProperty] = new Binding("Tiles"),
                    [AutomationProperties.NameProperty] = Texts.Statistics.Counts,
                },
                Heading(Texts.Statistics.TheDatabase, "HasStatistics"),
                CreateDatabaseCards(),
                Heading(Texts.Statistics.People, "HasPersons"),
                CreatePeopleCards(),
                Section("Names", "Solnolio.Template.RankedList", "HasPersons", CardGridPanelTemplate),
                Heading(Texts.Statistics.ThroughTime, "HasPersons"),
                timeCharts,
                Heading(Texts.Statistics.PlacesAndEvents, "HasPersons"),
                Section("PlaceLists", "Solnolio.Template.RankedList", "HasPersons", CardGridPanelTemplate),
                Heading(Texts.Statistics.Records, "HasPersons"),
                Section("Records", "Solnolio.Template.PersonList", "HasPersons", CardGridPanelTemplate),
                new StackPanel
                {
                    Spacing = 6,
                    [!IsVisibleProperty] = new Binding("HasChecks"),
                    Children =
                    {
                        new TextBlock { Classes = { "stats-heading" }, Text = Texts.Statistics.WorthChecking },
                        new TextBlock
                        {
                            Classes = { "small-help", "muted" },
                            TextWrapping = TextWrapping.Wrap,
                            Text = Texts.Statistics.WorthCheckingHelp,
                        },
                    },
                },
                Section("Checks", "Solnolio.Template.PersonList", "HasChecks", CardGridPanelTemplate),
            },
        };

        var scroll = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = page,
            [!IsVisibleProperty] = new Binding("IsDatabaseOpen"),
        };

        Content = new Panel { Children = { emptyText, scroll } };
    }

    /// <summary>
    /// Builds a header grid with three columns. The heading takes the star column, the "reading"
    /// label sits in column 1 and shows only while IsLoading, and the refresh button sits in column
    /// 2.
    /// </summary>
    private Grid CreateHeader()
    {
        // The button runs the view model's ReloadCommand. Its icon data is read once through
        // StaticResource, so the icon key must resolve from this control or the application when
        // the header is built.
        var refresh = new Button
        {
            Classes = { "outlined" },
            VerticalAlignment = VerticalAlignment.Center,
            Content = new StackPanel
            {
                Classes = { "navitem" },
                Children =
                {
                    new Icon { Size = 16, [Icon.DataProperty] = StaticResource("Solnolio.Icon.Statistics") },
                    new TextBlock { Text = Texts.Common.Refresh, Margin = new Thickness(6, 0, 0, 0) },
                },
            },
            [Grid.ColumnProperty] = 2,
            [!Button.CommandProperty] = new Binding("ReloadCommand"),
            [ToolTip.TipProperty] = Texts.Statistics.RefreshTip,
            [AutomationProperties.NameProperty] = Texts.Common.Refresh,
        };

        // The Auto columns are sized to the label and the button first, and the heading gets the
        // width that is left. A long heading therefore wraps onto more lines instead of pushing
        // the button out of view.
        return new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"),
            ColumnSpacing = 12,
            Children =
            {
                new TextBlock
                {
                    Classes = { "h1" },
                    TextWrapping = TextWrapping.Wrap,
                    VerticalAlignment = VerticalAlignment.Center,
                    [!TextBlock.TextProperty] = new Binding("Heading"),
                },
                new TextBlock
                {
                    Classes = { "muted" },
                    Text = Texts.Common.Reading,
                    VerticalAlignment = VerticalAlignment.Center,
                    [Grid.ColumnProperty] = 1,
                    [!IsVisibleProperty] = new Binding("IsLoading"),
                },
                refresh,
            },
        };
    }

    /// <summary>
    /// Builds the database section, shown only when HasStatistics is true. It holds three children:
    /// the file card with its facts, path and actions, the activity chart, and the recent-changes
    /// card.
    /// </summary>
    private CardGridPanel CreateDatabaseCards()
    {
        // The handler reads DataContext when the button is clicked, not when it is built, so it
        // always uses the current view model's path.
        var copyPath = new Button
        {
            Classes = { "outlined" },
            Content = new TextBlock { Text = Texts.Statistics.CopyPath },
            [AutomationProperties.NameProperty] = Texts.Statistics.CopyPathName,
        };
        copyPath.Click += OnCopyPath;

        // Like copy path, this button resolves the folder from DatabasePath at click time.
        var openFolder = new Button
        {
            Classes = { "outlined" },
            Content = new TextBlock { Text = Texts.Statistics.OpenFolder },
            [AutomationProperties.NameProperty] = Texts.Statistics.OpenFolderName,
        };
        openFolder.Click += OnOpenFolder;

        // The path is shown in a SelectableTextBlock, so users can also select and copy part of it
        // by hand.
        var fileCard = Card(new StackPanel
        {
            Children =
            {
                CardTitle(Texts.Statistics.File),
                new ItemsControl
                {
                    ItemTemplate = new FuncDataTemplate<StatFact>((_, _) => BuildFactRow()),
                    [!ItemsControl.ItemsSourceProperty] = new Binding("DatabaseFacts"),
                    [AutomationProperties.NameProperty] = Texts.Statistics.TheDatabase,
                },
                new TextBlock
                {
                    Classes = { "muted" },
                    Text = Texts.Statistics.Location,
                    Margin = new Thickness(0, 6, 0, 0),
                },
                new SelectableTextBlock
                {
                    Classes = { "stats-path" },
                    TextWrapping = TextWrapping.Wrap,
                    [!TextBlock.TextProperty] = new Binding("DatabasePath"),
                },
                new WrapPanel
                {
                    Classes = { "stats-actions" },
                    Children = { copyPath, openFolder },
                },
            },
        });

        // Reuses the chart-card template registered in InitializeComponent for the single Activity
        // value. The control is hidden while Activity is null, because ObjectConverters.IsNotNull
        // turns a null into false.
        var changesChart = new ContentControl
        {
            ContentTemplate = StaticResource("Solnolio.Template.ChartCard") as IDataTemplate,
            [!ContentControl.ContentProperty] = new Binding("Activity"),
            [!IsVisibleProperty] = new Binding("Activity") { Converter = ObjectConverters.IsNotNull },
        };

        // When HasRecentChanges is false, the "nothing changed" note shows. The list stays in
        // place but has no rows to show.
        var changesCard = Card(new StackPanel
        {
            Children =
            {
                CardTitle(Texts.Statistics.RecentChanges),
                new TextBlock
                {
                    Classes = { "muted" },
                    Text = Texts.Statistics.NothingChanged,
                    [!IsVisibleProperty] = new Binding("!HasRecentChanges"),
                },
                new ItemsControl
                {
                    ItemTemplate = new FuncDataTemplate<RecentChangeRow>((_, _) => BuildChangeRow()),
                    [!ItemsControl.ItemsSourceProperty] = new Binding("RecentChanges"),
                    [AutomationProperties.NameProperty] = Texts.Statistics.RecentChanges,
                },
            },
        });

        // All three cards share one CardGridPanel, so the panel decides how they wrap across
        // columns.
        return new CardGridPanel
        {
            [!IsVisibleProperty] = new Binding("HasStatistics"),
            Children = { fileCard, changesChart, changesCard },
        };
    }

    /// <summary>
    /// Builds the people section, shown only when HasPersons is true: share rows by sex and by
    /// living status, derived facts, and completeness meters.
    /// </summary>
    private CardGridPanel CreatePeopleCards()
    {
        // IsSharedSizeScope on this body makes the Sexes and Living lists share the "StatCount"
        // column width. The figures of both lists then line up under each other in this card.
        var sharesCard = Card(new StackPanel
        {
            [Grid.IsSharedSizeScopeProperty] = true,
            Children =
            {
                CardTitle(Texts.Common.Sex),
                new ItemsControl
                {
                    ItemTemplate = StaticResource("Solnolio.Template.ShareRow") as IDataTemplate,
                    [!ItemsControl.ItemsSourceProperty] = new Binding("Sexes"),
                    [AutomationProperties.NameProperty] = Texts.Common.Sex,
                },
                new TextBlock
                {
                    Classes = { "card-title" },
                    Text = Texts.Common.Living,
                    Margin = new Thickness(0, 8, 0, 0),
                },
                new ItemsControl
                {
                    ItemTemplate = StaticResource("Solnolio.Template.ShareRow") as IDataTemplate,
                    [!ItemsControl.ItemsSourceProperty] = new Binding("Living"),
                    [AutomationProperties.NameProperty] = Texts.Common.Living,
                },
            },
        });

        // Facts uses the same StatFact type as the database card but a different row builder,
        // BuildDerivedRow.
        var factsCard = Card(new StackPanel
        {
            Children =
            {
                CardTitle(Texts.Statistics.Facts),
                new ItemsControl
                {
                    ItemTemplate = new FuncDataTemplate<StatFact>((_, _) => BuildDerivedRow()),
                    [!ItemsControl.ItemsSourceProperty] = new Binding("Facts"),
                    [AutomationProperties.NameProperty] = Texts.Statistics.Facts,
                },
            },
        });

        // Each Completeness item is a MeterRow drawn by BuildMeterRow.
        var metersCard = Card(new StackPanel
        {
            Children =
            {
                CardTitle(Texts.Statistics.HowMuchRecorded),
                new ItemsControl
                {
                    ItemTemplate = new FuncDataTemplate<MeterRow>((_, _) => BuildMeterRow()),
                    [!ItemsControl.ItemsSourceProperty] = new Binding("Completeness"),
                    [AutomationProperties.NameProperty] = Texts.Statistics.HowMuchRecorded,
                },
            },
        });

        // The people cards are laid out by their own CardGridPanel, separate from the database
        // cards.
        return new CardGridPanel
        {
            [!IsVisibleProperty] = new Binding("HasPersons"),
            Children = { sharesCard, factsCard, metersCard },
        };
    }

    /// <summary>A share of the whole: its label, a bar and the figure, the figures lined up across a card.</summary>
    private static IDataTemplate CreateShareRowTemplate() =>
        new FuncDataTemplate<ShareRow>((_, _) =>
        {
            // The bar fills column 1 and takes its fill level from the row's Share.
            var bar = new ShareBar { [Grid.ColumnProperty] = 1, [!ShareBar.ValueProperty] = new Binding("Share") };
            // These three BindClass calls switch the male, female and sex-unknown classes from the
            // row's booleans. The matching ShareBar styles in AddPageStyles then replace the
            // accent fill with a sex colour.
            bar.BindClass("male", new Binding("IsMale"), null);
            bar.BindClass("female", new Binding("IsFemale"), null);
            bar.BindClass("sex-unknown", new Binding("IsSexUnknown"), null);
            // The star columns split the width left after the count column in a 3 to 2 ratio. For
            // example, 250 px left gives 150 px to the label and 100 px to the bar. The Auto count
            // column belongs to SharedSizeGroup "StatCount", so inside a shared-size scope every
            // row's count column takes the widest figure's width.
            return new Grid
            {
                Classes = { "stats-share" },
                ColumnDefinitions =
                {
                    new ColumnDefinition(3, GridUnitType.Star),
                    new ColumnDefinition(2, GridUnitType.Star),
                    new ColumnDefinition(GridLength.Auto) { SharedSizeGroup = "StatCount" },
                },
                [!ToolTip.TipProperty] = new Binding("ToolTip"),
                Children =
                {
                    new TextBlock
                    {
                        // The label is held to its star column, so a long label is cut with an
                        // ellipsis rather than squeezing the bar.
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        VerticalAlignment = VerticalAlignment.Center,
                        [!TextBlock.TextProperty] = new Binding("Label"),
                    },
                    bar,
                    new TextBlock { Classes = { "stats-value" }, [Grid.ColumnProperty] = 2, [!TextBlock.TextProperty] = new Binding("Value") },
                },
            };
        });

    /// <summary>A ranked list as a card: its title, its help line, its share rows, or a note that nothing is recorded.</summary>
    private IDataTemplate CreateRankedListTemplate() =>
        new FuncDataTemplate<RankedList>((_, _) => Card(new StackPanel
        {
            [Grid.IsSharedSizeScopeProperty] = true,
            Children =
            {
                new TextBlock { Classes = { "card-title" }, [!TextBlock.TextProperty] = new Binding("Title") },
                new TextBlock
                {
                    Classes = { "small-help", "muted" },
                    [!TextBlock.TextProperty] = new Binding("Help"),
                    [!IsVisibleProperty] = new Binding("HasHelp"),
                },
                new ItemsControl
                {
                    ItemTemplate = StaticResource("Solnolio.Template.ShareRow") as IDataTemplate,
                    [!ItemsControl.ItemsSourceProperty] = new Binding("Rows"),
                    [!AutomationProperties.NameProperty] = new Binding("Title"),
                },
                new TextBlock
                {
                    Classes = { "muted" },
                    Text = Texts.Statistics.NothingRecorded,
                    [!IsVisibleProperty] = new Binding("IsEmpty"),
                },
            },
        }));

    /// <summary>
    /// Does nothing unless the DataContext is a StatisticsViewModel with a non-empty path and the
    /// control has a top level with a clipboard.
    /// </summary>
    private async void OnCopyPath(object? sender, RoutedEventArgs e)
    {
        // The property pattern DatabasePath.Length > 0 fails both for a null path and for an empty
        // one, so only a real path reaches the clipboard.
        if (DataContext is StatisticsViewModel { DatabasePath.Length: > 0 } page && TopLevel.GetTopLevel(this)?.Clipboard is { } clipboard)
            await clipboard.SetTextAsync(page.DatabasePath);
    }

    /// <summary>
    /// Opens the folder that holds the database file; for example, "/data/tree.db" gives "/data".
    /// </summary>
    private async void OnOpenFolder(object? sender, RoutedEventArgs e)
    {
        // Path.GetDirectoryName returns null for a root path, and the { } pattern then skips the
        // call. The dialog helper gets a function, so it looks up the top level only when it needs
        // it.
        if (DataContext is StatisticsViewModel { DatabasePath.Length: > 0 } page && Path.GetDirectoryName(page.DatabasePath) is { } folder)
            await new StorageFileDialogs(() => TopLevel.GetTopLevel(this)).OpenFolderAsync(folder);
    }

    /// <summary>
    /// Makes a bound ItemsControl from an items path, a template key, a visibility path and a panel
    /// template. The template is looked up right away, so its key must already be registered.
    /// </summary>
    private ItemsControl Section(string itemsPath, string templateKey, string visiblePath, ITemplate<Panel?> panel) =>
        new ItemsControl
        {
            ItemTemplate = StaticResource(templateKey) as IDataTemplate,
            ItemsPanel = panel,
            [!ItemsControl.ItemsSourceProperty] = new Binding(itemsPath),
            [!IsVisibleProperty] = new Binding(visiblePath),
        };

    /// <summary>
    /// Section headings share the stats-heading style and hide with their section's flag.
    /// </summary>
    private static TextBlock Heading(string text, string visiblePath) =>
        new TextBlock
        {
            Classes = { "stats-heading" },
            Text = text,
            [!IsVisibleProperty] = new Binding(visiblePath),
        };

    /// <summary>
    /// Gives fixed card titles the shared card-title class.
    /// </summary>
    private static TextBlock CardTitle(string text) =>
        new TextBlock { Classes = { "card-title" }, Text = text };

    /// <summary>
    /// Changes the given body by adding stats-card-body, which gives it 8 px spacing. It then wraps
    /// the body in a Border whose stats-card class gets the hover shadow.
    /// </summary>
    private static Border Card(StackPanel body)
    {
        body.Classes.Add("stats-card-body");
        // The card class comes from outside this view. Only stats-card is styled in AddPageStyles.
        return new Border { Classes = { "card", "stats-card" }, Child = body };
    }

    /// <summary>
    /// Looks the key up from this control first, then from the application. The value is read once
    /// when called, so later changes to that resource do not reach the controls built with it.
    /// </summary>
    private object? StaticResource(string key) =>
        this.TryFindResource(key, out var value) ? value : Application.Current?.FindResource(key);

    /// <summary>
    /// DynamicResourceExtension is an IBinding, so a Setter given it binds to the resource and
    /// follows later changes to it, unlike StaticResource.
    /// </summary>
    private static object Dynamic(string key) => new DynamicResourceExtension(key);

    /// <summary>
    /// These styles go into this control's own Styles, so they reach only this view and its
    /// descendants. InitializeComponent calls this first.
    /// </summary>
    private void AddPageStyles()
    {
        // Sets 14 px between page blocks and a page margin of 24 on the sides, 22 at the top and
        // 28 at the bottom.
        Styles.Add(new Style(x => x.OfType<StackPanel>().Class("stats-page"))
        {
            Setters =
            {
                new Setter(StackPanel.SpacingProperty, 14d),
                new Setter(MarginProperty, new Thickness(24, 22, 24, 28)),
            },
        });
        // The bottom margin of -4 pulls the next block up. The 14 px page spacing below a heading
        // thus becomes 10 px, tying each heading to its content.
        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("stats-heading"))
        {
            Setters =
            {
                new Setter(TextBlock.FontFamilyProperty, Dynamic("Solnolio.Font.Heading")),
                new Setter(TextBlock.FontSizeProperty, 20d),
                new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
                new Setter(MarginProperty, new Thickness(2, 12, 0, -4)),
            },
        });
        // Adds the card shadow only while the pointer is over a stats card.
        Styles.Add(new Style(x => x.OfType<Border>().Class("stats-card").Class(":pointerover"))
        {
            Setters = { new Setter(Border.BoxShadowProperty, Dynamic("Solnolio.Shadow.Card")) },
        });
        // Sets the 8 px spacing for every body passed through Card.
        Styles.Add(new Style(x => x.OfType<StackPanel>().Class("stats-card-body"))
        {
            Setters = { new Setter(StackPanel.SpacingProperty, 8d) },
        });
        // +tnum asks for tabular figures, so every digit has the same width and right-aligned
        // numbers in stacked rows line up digit by digit.
        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("stats-value"))
        {
            Setters =
            {
                new Setter(TextBlock.FontFeaturesProperty, new FontFeatureCollection { FontFeature.Parse("+tnum") }),
                new Setter(HorizontalAlignmentProperty, HorizontalAlignment.Right),
                new Setter(VerticalAlignmentProperty, VerticalAlignment.Center),
            },
        });
        // Spaces the share-row columns 10 px apart, with 3 px above and below each row.
        Styles.Add(new Style(x => x.OfType<Grid>().Class("stats-share"))
        {
            Setters =
            {
                new Setter(Grid.ColumnSpacingProperty, 10d),
                new Setter(MarginProperty, new Thickness(0, 3, 0, 3)),
            },
        });
        // One Or selector gives fact rows and change rows the same 3 px vertical margin.
        Styles.Add(new Style(x => Selectors.Or(
            x.OfType<Grid>().Class("stats-fact"),
            x.OfType<Grid>().Class("stats-change")))
        {
            Setters = { new Setter(MarginProperty, new Thickness(0, 3, 0, 3)) },
        });
        // Person rows get a little more vertical room than fact rows.
        Styles.Add(new Style(x => x.OfType<Grid>().Class("stats-person"))
        {
            Setters = { new Setter(MarginProperty, new Thickness(0, 4, 0, 4)) },
        });
        // Meter grids put 4 px between their rows.
        Styles.Add(new Style(x => x.OfType<Grid>().Class("stats-meter"))
        {
            Setters =
            {
                new Setter(Grid.RowSpacingProperty, 4d),
                new Setter(MarginProperty, new Thickness(0, 4, 0, 4)),
            },
        });
        // Only chips inside change rows get a 6 px right margin, so several chips in a row stay
        // apart.
        Styles.Add(new Style(x => x.OfType<Grid>().Class("stats-change").Descendant().OfType<Border>().Class("chip"))
        {
            Setters = { new Setter(MarginProperty, new Thickness(0, 0, 6, 0)) },
        });
        // Uses the shared small font size for the database path.
        Styles.Add(new Style(x => x.OfType<SelectableTextBlock>().Class("stats-path"))
        {
            Setters = { new Setter(TextBlock.FontSizeProperty, Dynamic("Solnolio.FontSize.Small")) },
        });
        // Spaces the copy and open buttons 8 px apart, with 6 px between lines when they wrap.
        Styles.Add(new Style(x => x.OfType<WrapPanel>().Class("stats-actions"))
        {
            Setters =
            {
                new Setter(WrapPanel.ItemSpacingProperty, 8d),
                new Setter(WrapPanel.LineSpacingProperty, 6d),
                new Setter(MarginProperty, new Thickness(0, 4, 0, 0)),
            },
        });
        // Share bars fill in the accent, and the sex rows in the sex colours.
        Styles.Add(new Style(x => x.OfType<ShareBar>())
        {
            Setters =
            {
                new Setter(HeightProperty, 8d),
                new Setter(VerticalAlignmentProperty, VerticalAlignment.Center),
                new Setter(ShareBar.FillProperty, Dynamic("Solnolio.Brush.Accent")),
            },
        });
        // These three class styles come after the general ShareBar style and set the same Fill, so
        // a sex class replaces the accent.
        Styles.Add(new Style(x => x.OfType<ShareBar>().Class("male")) { Setters = { new Setter(ShareBar.FillProperty, Dynamic("Solnolio.Brush.SexMale")) } });
        Styles.Add(new Style(x => x.OfType<ShareBar>().Class("female")) { Setters = { new Setter(ShareBar.FillProperty, Dynamic("Solnolio.Brush.SexFemale")) } });
        Styles.Add(new Style(x => x.OfType<ShareBar>().Class("sex-unknown")) { Setters = { new Setter(ShareBar.FillProperty, Dynamic("Solnolio.Brush.SexUnknown")) } });
        // Meter bars are thinner than share bars and show a track brush behind the fill.
        Styles.Add(new Style(x => x.OfType<ShareBar>().Class("meter"))
        {
            Setters =
            {
                new Setter(HeightProperty, 6d),
                new Setter(ShareBar.TrackProperty, Dynamic("Solnolio.Brush.SurfaceHover")),
            },
        });
        // Styles stat-tile buttons as cards: they stretch to their cell, put their content at the
        // top left, and use the surface, border and radius resources.
        Styles.Add(new Style(x => x.OfType<Button>().Class("stat-tile"))
        {
            Setters =
            {
                new Setter(HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                new Setter(VerticalAlignmentProperty, VerticalAlignment.Stretch),
                new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Left),
                new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Top),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(14, 10, 14, 10)),
                new Setter(TemplatedControl.BackgroundProperty, Dynamic("Solnolio.Brush.Surface")),
                new Setter(TemplatedControl.BorderBrushProperty, Dynamic("Solnolio.Brush.Border")),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                new Setter(TemplatedControl.CornerRadiusProperty, Dynamic("Solnolio.Radius.Card")),
                new Setter(TemplatedControl.ForegroundProperty, Dynamic("Solnolio.Brush.Text")),
                new Setter(ClipToBoundsProperty, false),
            },
        });
        // Button themes commonly restyle PART_ContentPresenter on pointerover and pressed. These
        // three branches, normal, hovered and pressed, give it the same surface, border, text and
        // shadow in every state, so a plain tile does not react to the pointer.
        Styles.Add(new Style(x => Selectors.Or(
            x.OfType<Button>().Class("stat-tile").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"),
            x.OfType<Button>().Class("stat-tile").Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"),
            x.OfType<Button>().Class("stat-tile").Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter")))
        {
            Setters =
            {
                new Setter(ContentPresenter.BackgroundProperty, Dynamic("Solnolio.Brush.Surface")),
                new Setter(ContentPresenter.BorderBrushProperty, Dynamic("Solnolio.Brush.Border")),
                new Setter(ContentPresenter.ForegroundProperty, Dynamic("Solnolio.Brush.Text")),
                new Setter(ContentPresenter.BoxShadowProperty, Dynamic("Solnolio.Shadow.Card")),
            },
        });
        // Only tiles that also carry the opens class show a hand cursor.
        Styles.Add(new Style(x => x.OfType<Button>().Class("stat-tile").Class("opens"))
        {
            Setters = { new Setter(CursorProperty, new Cursor(StandardCursorType.Hand)) },
        });
        // This style is added after the one above and is narrower. Only hovered tiles with opens
        // get the hover surface, accent border and raised shadow.
        Styles.Add(new Style(x => x.OfType<Button>().Class("stat-tile").Class("opens").Class(":pointerover")
            .Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
        {
            Setters =
            {
                new Setter(ContentPresenter.BackgroundProperty, Dynamic("Solnolio.Brush.SurfaceHover")),
                new Setter(ContentPresenter.BorderBrushProperty, Dynamic("Solnolio.Brush.Accent")),
                new Setter(ContentPresenter.BoxShadowProperty, Dynamic("Solnolio.Shadow.CardRaised")),
            },
        });
        // Tile labels are small, muted and centred vertically.
        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("stat-tile-label"))
        {
            Setters =
            {
                new Setter(TextBlock.FontSizeProperty, Dynamic("Solnolio.FontSize.Small")),
                new Setter(TextBlock.ForegroundProperty, Dynamic("Solnolio.Brush.TextMuted")),
                new Setter(VerticalAlignmentProperty, VerticalAlignment.Center),
            },
        });
        // Tile values use the heading font at 24 with tabular figures, so counts on tiles side by
        // side have even digit widths.
        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("stat-tile-value"))
        {
            Setters =
            {
                new Setter(TextBlock.FontFamilyProperty, Dynamic("Solnolio.Font.Heading")),
                new Setter(TextBlock.FontSizeProperty, 24d),
                new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
                new Setter(TextBlock.FontFeaturesProperty, new FontFeatureCollection { FontFeature.Parse("+tnum") }),
            },
        });
    }
}
