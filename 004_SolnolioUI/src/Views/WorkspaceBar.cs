/*
 * Builds the workspace bar entirely in code: a heading that can collapse, a strip of open tabs
 * with an overflow button and a new-tab button, and the split-view actions on the right.
 * BuildContent creates each control and binds it by path to the inherited DataContext (Tabs,
 * ActiveTab, Templates and the command properties). It places the three groups in the columns of
 * one grid and finally registers the named parts in a NameScope attached to the control. Before
 * any control is built, AddStyles puts every look on this control's own Styles, mostly through
 * DynamicResource keys. Icons are resolved once by key, with a fallback to the application's
 * resources.
 */
#pragma warning disable 1591
namespace Solnolio.UI.Views
{
    using System;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Presenters;
    using Avalonia.Controls.Primitives;
    using Avalonia.Controls.Templates;
    using Avalonia.Data;
    using Avalonia.Layout;
    using Avalonia.Markup.Xaml;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Media;
    using Avalonia.Styling;
    using Avalonia.Automation;
    using Solnolio.Core.Localization;
    using Solnolio.UI.Controls;
    using Solnolio.UI.ViewModels;
    using System.Linq;

    public partial class WorkspaceBar : UserControl
    {
        /// <summary>
        /// Each field holds a part created in BuildContent and is registered under the same name in
        /// the control's NameScope.
        /// </summary>
        private Border Bar;
        private Collapser Heading;
        private Grid Strip;
        private ListBox TabList;
        private Button AllTabs;
        private ItemsControl AllTabsList;
        private TextBlock HiddenCount;
        private Button NewTabButton;
        private StackPanel Actions;
        private Button TemplatesButton;
        private StackPanel TemplatesMenu;

        /// <summary>
        /// Builds the visual tree directly in code; no XAML is loaded.
        /// </summary>
        private void InitializeComponent()
        {
            BuildContent();
        }

        private void BuildContent()
        {
            // The whole bar, actions included, is shown or hidden from the view model's
            // ShowsBar flag.
            this.Bind(IsVisibleProperty, new Binding("ShowsBar"));

            // The styles sit on this control, so their selectors reach the descendants created
            // below.
            AddStyles();

            // The heading sits in the outer grid's first, auto-sized column; the styles below fold
            // it away when the bar carries the narrow class.
            Heading = new Collapser
            {
                Name = "Heading",
                Classes = { "ws-heading" },
                Child = new TextBlock { Classes = { "ws-label" }, Text = Texts.Workspace.Heading },
            };
            Grid.SetColumn(Heading, 0);

            // The tab list fills the star column of the strip grid, so it is the part that gives
            // up width when space is short, while the two buttons beside it keep their auto size.
            TabList = new ListBox
            {
                Name = "TabList",
                Classes = { "tabs" },
            };
            TabList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Tabs"));
            // SelectedItem binds two-way by default, so clicking a tab writes it back to
            // ActiveTab, and setting ActiveTab in the view model moves the selection.
            TabList.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("ActiveTab"));
            // With both scroll bars disabled the inner ScrollViewer limits the items panel to the
            // visible width, so tabs never scroll; overflow is left to the panel from
            // BuildTabListPanel and to the all-tabs flyout.
            ScrollViewer.SetHorizontalScrollBarVisibility(TabList, ScrollBarVisibility.Disabled);
            ScrollViewer.SetVerticalScrollBarVisibility(TabList, ScrollBarVisibility.Disabled);
            AutomationProperties.SetName(TabList, Texts.Workspace.OpenTabs);
            TabList.ItemsPanel = new FuncTemplate<Panel>(BuildTabListPanel);
            // The template is typed to WorkspaceTabViewModel, so each tab's visual comes from
            // BuildTabItem for that item.
            TabList.ItemTemplate = new FuncDataTemplate<WorkspaceTabViewModel>((tab, _) => BuildTabItem(tab));

            // The flyout list binds to the same Tabs collection as the strip, so it lists every
            // open tab, not just the ones that did not fit.
            AllTabsList = new ItemsControl { Name = "AllTabsList" };
            AllTabsList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Tabs"));
            AutomationProperties.SetName(AllTabsList, Texts.Workspace.OpenTabs);
            AllTabsList.ItemsPanel = new FuncTemplate<Panel>(BuildAllTabsPanel);
            AllTabsList.ItemTemplate = new FuncDataTemplate<WorkspaceTabViewModel>((tab, _) => BuildAllTabsRow(tab));

            var allTabsFlyout = new Flyout
            {
                Placement = PlacementMode.BottomEdgeAlignedLeft,
                Content = AllTabsList,
            };
            // The presenter class links this flyout to the all-tabs FlyoutPresenter style: width
            // 280 to 420, height up to 520, no horizontal scrolling.
            allTabsFlyout.FlyoutPresenterClasses.Add("all-tabs");

            HiddenCount = new TextBlock { Name = "HiddenCount" };

            // The overflow button starts hidden with an empty count; its chevron and HiddenCount
            // sit side by side, and clicking it opens the all-tabs flyout.
            AllTabs = new Button
            {
                Name = "AllTabs",
                Classes = { "flat", "tab-count" },
                IsVisible = false,
                Margin = new Thickness(8, 0, 0, 0),
                Flyout = allTabsFlyout,
                Content = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Children = { CreateIcon("Solnolio.Icon.ChevronDown", 14), HiddenCount },
                },
            };
            Grid.SetColumn(AllTabs, 1);
            ToolTip.SetTip(AllTabs, Texts.Workspace.AllTabs);
            AutomationProperties.SetName(AllTabs, Texts.Workspace.AllTabs);

            NewTabButton = new Button
            {
                Name = "NewTabButton",
                Classes = { "flat", "square" },
                Margin = new Thickness(4, 0, 0, 0),
                Content = CreateIcon("Solnolio.Icon.Plus"),
            };
            Grid.SetColumn(NewTabButton, 2);
            NewTabButton.Bind(Button.CommandProperty, new Binding("NewTabCommand"));
            // The tooltip comes from the DataContext of the nearest MainView up the logical tree
            // rather than from the bar's own DataContext; if no MainView ancestor is found or the
            // path fails, the plain localized New Tab text is shown.
            NewTabButton.Bind(ToolTip.TipProperty, new Binding("DataContext.NewTabToolTip")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(MainView),
                    Tree = TreeType.Logical,
                },
                FallbackValue = Texts.Workspace.NewTab,
            });
            AutomationProperties.SetName(NewTabButton, Texts.Workspace.NewTab);

            // The strip is left-aligned, so it takes only the width its tabs and buttons need, up
            // to what the middle column of the outer grid allows.
            Strip = new Grid
            {
                Name = "Strip",
                ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 12, 0),
                Children = { TabList, AllTabs, NewTabButton },
            };
            Grid.SetColumn(Strip, 1);

            var templateList = new ItemsControl();
            templateList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Templates"));
            AutomationProperties.SetName(templateList, Texts.Workspace.Templates);
            templateList.ItemsPanel = new FuncTemplate<Panel>(BuildTemplatesPanel);
            // The row template is handed no item; the row built by BuildTemplateRow reaches its
            // SplitTemplateChoice through the DataContext the items control gives it.
            templateList.ItemTemplate = new FuncDataTemplate<SplitTemplateChoice>((_, _) => BuildTemplateRow());

            var saveTemplate = new Button
            {
                Classes = { "menu-row" },
                Content = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Children =
                    {
                        CreateIcon("Solnolio.Icon.Plus", 14),
                        new TextBlock { Text = Texts.Workspace.SaveTemplate, Margin = new Thickness(8, 0, 0, 0) },
                    },
                },
            };
            saveTemplate.Bind(Button.CommandProperty, new Binding("SaveTemplateCommand"));
            // Saving a template is enabled only while the active tab is split, so there is a
            // layout to save.
            saveTemplate.Bind(IsEnabledProperty, new Binding("ActiveTab.IsSplit"));

            // The all-tabs class reuses the StackPanel style that sets a spacing of 1 between the
            // menu's parts.
            TemplatesMenu = new StackPanel
            {
                Name = "TemplatesMenu",
                Classes = { "all-tabs" },
                Children =
                {
                    new TextBlock { Classes = { "menu-heading" }, Text = Texts.Workspace.TemplatesHeading },
                    templateList,
                    new Separator { Classes = { "menu" } },
                    saveTemplate,
                },
            };

            // The menu opens aligned to the button's right edge, because the button sits at the
            // right end of the bar.
            var templatesFlyout = new Flyout
            {
                Placement = PlacementMode.BottomEdgeAlignedRight,
                Content = TemplatesMenu,
            };
            templatesFlyout.FlyoutPresenterClasses.Add("templates");

            // The chevron is added after the icon and text of the nav item, giving icon, label,
            // chevron in that order.
            var templatesChevron = CreateIcon("Solnolio.Icon.ChevronDown", 14);
            templatesChevron.Margin = new Thickness(5, 0, 0, 0);
            var templatesContent = CreateNavItem("Solnolio.Icon.Overview", Texts.Workspace.Templates);
            templatesContent.Children.Add(templatesChevron);

            TemplatesButton = new Button
            {
                Name = "TemplatesButton",
                Classes = { "outlined" },
                Flyout = templatesFlyout,
                Content = templatesContent,
            };
            AutomationProperties.SetName(TemplatesButton, Texts.Workspace.Templates);
            ToolTip.SetTip(TemplatesButton, Texts.Workspace.TemplatesTip);

            var linkPanes = new ToggleButton
            {
                Classes = { "ws-action" },
                Content = CreateNavItem("Solnolio.Icon.Link", Texts.Workspace.LinkPanes),
            };
            // The link toggle and the close-split button show only for a split tab, while the
            // split button uses the negated path, so exactly one of these two sets is visible at a
            // time.
            linkPanes.Bind(IsVisibleProperty, new Binding("ActiveTab.IsSplit"));
            // OneWay keeps a click from writing IsChecked back into the view model. The checked
            // state follows ActiveTab.IsLinked, and ToggleLinkCommand does the actual toggling.
            linkPanes.Bind(ToggleButton.IsCheckedProperty, new Binding("ActiveTab.IsLinked") { Mode = BindingMode.OneWay });
            linkPanes.Bind(Button.CommandProperty, new Binding("ToggleLinkCommand"));
            AutomationProperties.SetName(linkPanes, Texts.Workspace.LinkPanes);
            ToolTip.SetTip(linkPanes, Texts.Workspace.LinkPanesTip);

            var closeSplit = new Button
            {
                Classes = { "outlined" },
                Content = CreateNavItem("Solnolio.Icon.Close", Texts.Workspace.CloseSplit, 14),
            };
            closeSplit.Bind(IsVisibleProperty, new Binding("ActiveTab.IsSplit"));
            closeSplit.Bind(Button.CommandProperty, new Binding("CloseSplitCommand"));
            AutomationProperties.SetName(closeSplit, Texts.Workspace.CloseSplit);
            ToolTip.SetTip(closeSplit, Texts.Workspace.CloseSplitTip);

            var splitView = new Button
            {
                Classes = { "outlined" },
                Content = CreateNavItem("Solnolio.Icon.Split", Texts.Workspace.SplitView),
            };
            splitView.Bind(IsVisibleProperty, new Binding("!ActiveTab.IsSplit"));
            splitView.Bind(Button.CommandProperty, new Binding("SplitCommand"));
            AutomationProperties.SetName(splitView, Texts.Workspace.SplitView);
            ToolTip.SetTip(splitView, Texts.Workspace.SplitViewTip);

            // The actions sit in the outer grid's last, auto-sized column, spaced 6 apart.
            Actions = new StackPanel
            {
                Name = "Actions",
                Orientation = Orientation.Horizontal,
                Spacing = 6,
                VerticalAlignment = VerticalAlignment.Center,
                Children = { TemplatesButton, linkPanes, closeSplit, splitView },
            };
            Grid.SetColumn(Actions, 2);

            // The outer grid is Auto, star, Auto: heading, tab strip, actions, so the strip gets
            // whatever width the other two leave.
            Bar = new Border
            {
                Name = "Bar",
                Classes = { "wsbar" },
                Child = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                    Children = { Heading, Strip, Actions },
                },
            };
            Content = Bar;

            // Names only resolve through the scope once it is set on the control; every Register
            // call must run before Complete, since a completed scope takes no more names.
            var scope = new NameScope();
            scope.Register("Bar", Bar);
            scope.Register("Heading", Heading);
            scope.Register("Strip", Strip);
            scope.Register("TabList", TabList);
            scope.Register("AllTabs", AllTabs);
            scope.Register("AllTabsList", AllTabsList);
            scope.Register("HiddenCount", HiddenCount);
            scope.Register("NewTabButton", NewTabButton);
            scope.Register("Actions", Actions);
            scope.Register("TemplatesButton", TemplatesButton);
            scope.Register("TemplatesMenu", TemplatesMenu);
            NameScope.SetNameScope(this, scope);
            scope.Complete();
        }

        private void AddStyles()
        {
            // The bar draws only a 1-pixel bottom border and pads 16 on the left and 12 on the
            // right; height and brushes come from theme keys.
            Styles.Add(new Style
            {
                Selector = Selectors.OfType<Border>(null).Class("wsbar"),
                Setters =
                {
                    new Setter(Layoutable.HeightProperty, Dynamic("Solnolio.Size.WorkspaceBarHeight")),
                    new Setter(Border.BackgroundProperty, Dynamic("Solnolio.Brush.Background")),
                    new Setter(Border.BorderBrushProperty, Dynamic("Solnolio.Brush.Border")),
                    new Setter(Border.BorderThicknessProperty, new Thickness(0, 0, 0, 1)),
                    new Setter(Decorator.PaddingProperty, new Thickness(16, 0, 12, 0)),
                },
            });

            Styles.Add(new Style
            {
                Selector = Selectors.OfType<TextBlock>(null).Class("ws-label"),
                Setters =
                {
                    new Setter(TextBlock.FontSizeProperty, 11d),
                    new Setter(TextBlock.LetterSpacingProperty, 1.4),
                    new Setter(TextBlock.ForegroundProperty, Dynamic("Solnolio.Brush.TextMuted")),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 14, 0)),
                },
            });

            // Any change to the heading's Openness eases out over 200 ms instead of jumping, so
            // adding or removing the narrow class animates the fold.
            Styles.Add(new Style
            {
                Selector = Selectors.OfType<Collapser>(null).Class("ws-heading"),
                Setters =
                {
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(Avalonia.Animation.Animatable.TransitionsProperty, new Avalonia.Animation.Transitions
                    {
                        new Avalonia.Animation.DoubleTransition
                        {
                            Property = Collapser.OpennessProperty,
                            Duration = TimeSpan.FromMilliseconds(200),
                            Easing = new Avalonia.Animation.Easings.CubicEaseOut(),
                        },
                    }),
                },
            });

            // When the bar carries the narrow class, the heading's Openness goes to 0, which the
            // transition above animates.
            Styles.Add(new Style
            {
                Selector = Selectors.OfType<Border>(null).Class("wsbar").Class("narrow")
                    .Descendant().OfType<Collapser>().Class("ws-heading"),
                Setters =
                {
                    new Setter(Collapser.OpennessProperty, 0d),
                },
            });

            Styles.Add(new Style
            {
                Selector = Selectors.OfType<ListBox>(null).Class("tabs"),
                Setters =
                {
                    new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                    new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden),
                },
            });

            // MinHeight 0 lets tabs be as short as their content plus the 4-pixel top and bottom
            // padding.
            Styles.Add(new Style
            {
                Selector = TabItems(),
                Setters =
                {
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(10, 4, 4, 4)),
                    new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch),
                    new Setter(Layoutable.MinHeightProperty, 0d),
                    new Setter(TemplatedControl.CornerRadiusProperty, Dynamic("Solnolio.Radius.Control")),
                },
            });

            // Tab state colours are set on PART_ContentPresenter inside the item template, so the
            // overrides target that part; hover leaves an unselected tab transparent.
            Styles.Add(new Style
            {
                Selector = ContentPart(TabItems().Class(":pointerover")),
                Setters =
                {
                    new Setter(ContentPresenter.BackgroundProperty, Brushes.Transparent),
                    new Setter(ContentPresenter.ForegroundProperty, Dynamic("Solnolio.Brush.Text")),
                },
            });

            // Listing the selected state together with hover, pressed and focus keeps the selected
            // surface, border and shadow in each of those combined states; this style comes later
            // than the hover rule, so it wins for a selected tab under the pointer.
            Styles.Add(new Style
            {
                Selector = Selectors.Or(
                    ContentPart(TabItems().Class(":selected")),
                    ContentPart(TabItems().Class(":selected").Class(":pointerover")),
                    ContentPart(TabItems().Class(":selected").Class(":pressed")),
                    ContentPart(TabItems().Class(":selected").Class(":focus"))),
                Setters =
                {
                    new Setter(ContentPresenter.BackgroundProperty, Dynamic("Solnolio.Brush.Surface")),
                    new Setter(ContentPresenter.BorderBrushProperty, Dynamic("Solnolio.Brush.Border")),
                    new Setter(ContentPresenter.ForegroundProperty, Dynamic("Solnolio.Brush.Text")),
                    new Setter(ContentPresenter.BoxShadowProperty, Dynamic("Solnolio.Shadow.Card")),
                },
            });

            // Tab titles are capped at 240 wide, so one long name cannot take over the strip.
            Styles.Add(new Style
            {
                Selector = Selectors.OfType<NameBlock>(null).Class("tab-title"),
                Setters =
                {
                    new Setter(Layoutable.MaxWidthProperty, 240d),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(Layoutable.MarginProperty, new Thickness(7, 0, 7, 0)),
                },
            });

            Styles.Add(new Style
            {
                Selector = Selectors.OfType<FlyoutPresenter>(null).Class("all-tabs"),
                Setters =
                {
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(6)),
                    new Setter(Layoutable.MinWidthProperty, 280d),
                    new Setter(Layoutable.MaxWidthProperty, 420d),
                    new Setter(Layoutable.MaxHeightProperty, 520d),
                    new Setter(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled),
                },
            });

            Styles.Add(new Style
            {
                Selector = Selectors.OfType<StackPanel>(null).Class("all-tabs"),
                Setters =
                {
                    new Setter(StackPanel.SpacingProperty, 1d),
                },
            });

            // A menu row marked with the current class keeps the accent colours, also while
            // hovered.
            Styles.Add(new Style
            {
                Selector = Selectors.Or(
                    ContentPart(Selectors.OfType<Button>(null).Class("menu-row").Class("current")),
                    ContentPart(Selectors.OfType<Button>(null).Class("menu-row").Class("current").Class(":pointerover"))),
                Setters =
                {
                    new Setter(ContentPresenter.BackgroundProperty, Dynamic("Solnolio.Brush.AccentSoft")),
                    new Setter(ContentPresenter.ForegroundProperty, Dynamic("Solnolio.Brush.Accent")),
                },
            });

            // Matched by name, not class, so it styles only the overflow count next to the
            // chevron.
            Styles.Add(new Style
            {
                Selector = Selectors.OfType<TextBlock>(null).Name("HiddenCount"),
                Setters =
                {
                    new Setter(TextBlock.FontSizeProperty, Dynamic("Solnolio.FontSize.Small")),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(Layoutable.MarginProperty, new Thickness(4, 0, 0, 0)),
                },
            });

            // Close buttons start faint at 0.4 opacity, get 0.8 when their tab is hovered or
            // selected or their all-tabs row is hovered, and 1 when the button itself is hovered.
            // The last rule is added later and wins when several match: a hovered close button on
            // a selected tab shows at 1.
            Styles.Add(new Style
            {
                Selector = Selectors.OfType<Button>(null).Class("tab-close"),
                Setters =
                {
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                    new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                    new Setter(TemplatedControl.BorderBrushProperty, Brushes.Transparent),
                    new Setter(OpacityProperty, 0.4),
                    new Setter(Layoutable.WidthProperty, Dynamic("Solnolio.Size.ControlHeight")),
                    new Setter(Layoutable.HeightProperty, Dynamic("Solnolio.Size.ControlHeight")),
                    new Setter(TemplatedControl.CornerRadiusProperty, Dynamic("Solnolio.Radius.Control")),
                },
            });

            Styles.Add(new Style
            {
                Selector = Selectors.Or(
                    TabItems().Class(":pointerover").Descendant().OfType<Button>().Class("tab-close"),
                    TabItems().Class(":selected").Descendant().OfType<Button>().Class("tab-close"),
                    Selectors.OfType<DockPanel>(null).Class("all-tabs-row").Class(":pointerover")
                        .Descendant().OfType<Button>().Class("tab-close")),
                Setters =
                {
                    new Setter(OpacityProperty, 0.8),
                },
            });

            Styles.Add(new Style
            {
                Selector = Selectors.OfType<Button>(null).Class("tab-close").Class(":pointerover"),
                Setters =
                {
                    new Setter(OpacityProperty, 1d),
                },
            });

            // Keeps the close button's presenter transparent at rest, then paints it with the
            // border brush on hover.
            Styles.Add(new Style
            {
                Selector = ContentPart(Selectors.OfType<Button>(null).Class("tab-close")),
                Setters =
                {
                    new Setter(ContentPresenter.BackgroundProperty, Brushes.Transparent),
                },
            });

            Styles.Add(new Style
            {
                Selector = ContentPart(Selectors.OfType<Button>(null).Class("tab-close").Class(":pointerover")),
                Setters =
                {
                    new Setter(ContentPresenter.BackgroundProperty, Dynamic("Solnolio.Brush.Border")),
                },
            });

            // The templates flyout is narrower than the all-tabs one: width 260 to 380, height up
            // to 520.
            Styles.Add(new Style
            {
                Selector = Selectors.OfType<FlyoutPresenter>(null).Class("templates"),
                Setters =
                {
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(6)),
                    new Setter(Layoutable.MinWidthProperty, 260d),
                    new Setter(Layoutable.MaxWidthProperty, 380d),
                    new Setter(Layoutable.MaxHeightProperty, 520d),
                    new Setter(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled),
                },
            });

            // Template names and section text trim with an ellipsis, so long entries stay on one
            // line within the flyout's maximum width.
            Styles.Add(new Style
            {
                Selector = Selectors.OfType<TextBlock>(null).Class("template-sections"),
                Setters =
                {
                    new Setter(TextBlock.FontSizeProperty, Dynamic("Solnolio.FontSize.Small")),
                    new Setter(TextBlock.ForegroundProperty, Dynamic("Solnolio.Brush.TextMuted")),
                    new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis),
                    new Setter(Layoutable.MarginProperty, new Thickness(0, 1, 0, 0)),
                },
            });

            Styles.Add(new Style
            {
                Selector = Selectors.OfType<TextBlock>(null).Class("template-name"),
                Setters =
                {
                    new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis),
                },
            });

            // The link toggle is styled as an outlined action with surface background, 1-pixel
            // border and 10 by 5 padding.
            Styles.Add(new Style
            {
                Selector = Selectors.OfType<ToggleButton>(null).Class("ws-action"),
                Setters =
                {
                    new Setter(TemplatedControl.BackgroundProperty, Dynamic("Solnolio.Brush.Surface")),
                    new Setter(TemplatedControl.BorderBrushProperty, Dynamic("Solnolio.Brush.Border")),
                    new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                    new Setter(TemplatedControl.ForegroundProperty, Dynamic("Solnolio.Brush.Text")),
                    new Setter(TemplatedControl.CornerRadiusProperty, Dynamic("Solnolio.Radius.Control")),
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(10, 5, 10, 5)),
                },
            });

            Styles.Add(new Style
            {
                Selector = ContentPart(Selectors.OfType<ToggleButton>(null).Class("ws-action").Class(":pointerover")),
                Setters =
                {
                    new Setter(ContentPresenter.BackgroundProperty, Dynamic("Solnolio.Brush.SurfaceHover")),
                    new Setter(ContentPresenter.BorderBrushProperty, Dynamic("Solnolio.Brush.TextMuted")),
                    new Setter(ContentPresenter.ForegroundProperty, Dynamic("Solnolio.Brush.Text")),
                },
            });

            // A checked toggle (panes linked) shows accent colours, kept through hover and press
            // by listing those combined states.
            Styles.Add(new Style
            {
                Selector = Selectors.Or(
                    ContentPart(Selectors.OfType<ToggleButton>(null).Class("ws-action").Class(":checked")),
                    ContentPart(Selectors.OfType<ToggleButton>(null).Class("ws-action").Class(":checked").Class(":pointerover")),
                    ContentPart(Selectors.OfType<ToggleButton>(null).Class("ws-action").Class(":checked").Class(":pressed"))),
                Setters =
                {
                    new Setter(ContentPresenter.BackgroundProperty, Dynamic("Solnolio.Brush.AccentSoft")),
                    new Setter(ContentPresenter.BorderBrushProperty, Dynamic("Solnolio.Brush.Accent")),
                    new Setter(ContentPresenter.ForegroundProperty, Dynamic("Solnolio.Brush.Accent")),
                },
            });
        }

        /// <summary>
        /// Matches any ListBoxItem under a ListBox with the tabs class, so these rules leave other
        /// list boxes alone.
        /// </summary>
        private static Selector TabItems() =>
            Selectors.OfType<ListBox>(null).Class("tabs").Descendant().OfType<ListBoxItem>();

        /// <summary>
        /// Extends a selector into the control's template to its PART_ContentPresenter, the part
        /// that paints the state backgrounds and borders overridden above.
        /// </summary>
        private static Selector ContentPart(Selector owner) =>
            owner.Template().OfType<ContentPresenter>().Name("PART_ContentPresenter");

        /// <summary>
        /// A dynamic resource follows its key, so setters using it pick up new brushes and sizes
        /// when resources change.
        /// </summary>
        private static DynamicResourceExtension Dynamic(string key) => new DynamicResourceExtension(key);

        /// <summary>
        /// Looks the key up from this control first and, if that fails, from Application.Current;
        /// this matters while the bar is being built and is not yet in a tree that reaches the
        /// application's resources. Returns null if neither has the key.
        /// </summary>
        private object? FindStaticResource(string key) =>
            this.TryFindResource(key, out var value) ? value : Application.Current?.FindResource(key);

        /// <summary>
        /// The icon data is looked up once at creation and does not follow later resource changes.
        /// When size is null the Icon keeps its own default size; CreateIcon(key, 14) sets Size to
        /// 14.
        /// </summary>
        private Icon CreateIcon(string resourceKey, double? size = null)
        {
            var icon = new Icon();
            icon.SetValue(Icon.DataProperty, FindStaticResource(resourceKey));
            if (size.HasValue)
                icon.Size = size.Value;
            return icon;
        }

        /// <summary>
        /// Returns a navitem panel holding the icon followed by the label with a 7-pixel gap;
        /// callers can append more children, as the templates button does with its chevron.
        /// </summary>
        private StackPanel CreateNavItem(string iconKey, string text, double? iconSize = null) =>
            new StackPanel
            {
                Classes = { "navitem" },
                Children =
                {
                    CreateIcon(iconKey, iconSize),
                    new TextBlock { Text = text, Margin = new Thickness(7, 0, 0, 0) },
                },
            };
    }
}
