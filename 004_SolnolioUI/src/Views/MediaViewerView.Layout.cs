/*
 * Builds the media viewer's whole visual tree in code: local styles, then a bordered three-row
 * grid holding a header bar, a central stage and an editing adjustments strip. Nearly every
 * control is wired to the DataContext by string binding paths. The view swaps between viewing and
 * editing purely through flags such as IsEditing, IsPopup and the Shows* properties, with no
 * code-behind switching. InitializeComponent calls the three Build methods in order, and those
 * builders assign the four named fields as a side effect. The name scope is registered only after
 * the builders return, once the fields are set. Small static factories create buttons, icons,
 * sliders and labels with shared classes.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MediaViewerView : UserControl
{
    /// <summary>
    /// These four fields start as null! and are assigned only by BuildHeaderBar and BuildStage, so
    /// nothing may read them before InitializeComponent has run those builders.
    /// </summary>
    private Button CopyButton = null!;
    private ScrollViewer ViewerScroll = null!;
    private MediaImage ViewerImage = null!;
    private MediaCropEditor CropEditor = null!;

    /// <summary>
    /// Styles are added to this control's own Styles, so they apply only inside this view. The
    /// frame gets the card class only when IsPopup is false, and the pointerover style adds the
    /// card shadow only when a frame carries both classes. The grid rows are Auto,*,Auto, so the
    /// header and adjustments size to their content and the stage takes the remaining height. The
    /// name scope makes the four named controls findable by name from this view.
    /// </summary>
    private void InitializeComponent()
    {
        Focusable = true;

        Styles.Add(new Style(x => x.OfType<Border>().Class("media-viewer"))
        {
            Setters =
            {
                new Setter(Border.PaddingProperty, new Thickness(0)),
                new Setter(Visual.ClipToBoundsProperty, true),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("media-viewer").Class("card").Class(":pointerover"))
        {
            Setters = { new Setter(Border.BoxShadowProperty, new DynamicResourceExtension("Solnolio.Shadow.Card")) }
        });
        Styles.Add(new Style(x => x.OfType<HeaderBar>().Class("media-viewer-bar"))
        {
            Setters = { new Setter(Layoutable.MarginProperty, new Thickness(10, 8, 12, 8)) }
        });
        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("media-zoom"))
        {
            Setters =
            {
                new Setter(Layoutable.MinWidthProperty, 48d),
                new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center),
                new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Solnolio.Brush.TextMuted")),
            }
        });
        Styles.Add(new Style(x => x.OfType<Grid>().Class("media-straighten"))
        {
            Setters = { new Setter(Layoutable.MarginProperty, new Thickness(18, 6, 18, 12)) }
        });

        var frame = new Border();
        frame.Classes.Add("media-viewer");
        frame.BindClass("card", new Binding("!IsPopup"), null);
        Content = frame;

        var layout = new Grid { RowDefinitions = new RowDefinitions("Auto,*,Auto") };
        frame.Child = layout;

        layout.Children.Add(BuildHeaderBar());
        layout.Children.Add(BuildStage());
        layout.Children.Add(BuildAdjustments());

        var names = new NameScope();
        names.Register("CopyButton", CopyButton);
        names.Register("ViewerScroll", ViewerScroll);
        names.Register("ViewerImage", ViewerImage);
        names.Register("CropEditor", CropEditor);
        NameScope.SetNameScope(this, names);
        names.Complete();
    }

    /// <summary>
    /// Controls are added left to right in a fixed order. Viewing controls bind visibility to
    /// !IsEditing and editing controls to IsEditing, so the two groups replace each other rather
    /// than appear together.
    /// </summary>
    private HeaderBar BuildHeaderBar()
    {
        var bar = new HeaderBar { Spacing = 6 };
        bar.Classes.Add("media-viewer-bar");

        var titlePanel = new DockPanel();
        // The back chevron and the close button both run CloseCommand; IsPopup picks which one
        // shows, so exactly one is visible in either mode.
        var back = CreateIconButton("CloseCommand", "!IsPopup", Texts.Viewer.BackTip, Texts.Viewer.Back, "Solnolio.Icon.ChevronLeft", 16);
        DockPanel.SetDock(back, Dock.Left);
        titlePanel.Children.Add(back);

        // The title is the last child of the DockPanel, so it fills whatever width the back button
        // leaves and trims with an ellipsis when space runs out.
        var title = new TextBlock
        {
            Margin = new Thickness(6, 0, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
            TextTrimming = TextTrimming.CharacterEllipsis,
        };
        title.Classes.Add("h2");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        // The tooltip repeats the title so the full text stays readable when the visible text is
        // trimmed.
        title.Bind(ToolTip.TipProperty, new Binding("Title"));
        titlePanel.Children.Add(title);
        bar.Children.Add(titlePanel);

        // Previous and Next appear only when ShowsSteps is true, independent of the editing mode.
        bar.Children.Add(CreateIconButton("PreviousCommand", "ShowsSteps", Texts.Viewer.PreviousTip, Texts.Viewer.Previous, "Solnolio.Icon.ChevronLeft"));
        bar.Children.Add(CreateIconButton("NextCommand", "ShowsSteps", Texts.Viewer.NextTip, Texts.Viewer.Next, "Solnolio.Icon.ChevronRight"));
        bar.Children.Add(CreateIconButton("ZoomOutCommand", "!IsEditing", Texts.Viewer.ZoomOutTip, Texts.Common.ZoomOut, "Solnolio.Icon.ZoomOut"));

        var zoom = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        zoom.Classes.Add("media-zoom");
        zoom.Bind(TextBlock.TextProperty, new Binding("ZoomText"));
        zoom.Bind(Visual.IsVisibleProperty, new Binding("!IsEditing"));
        bar.Children.Add(zoom);

        bar.Children.Add(CreateIconButton("ZoomInCommand", "!IsEditing", Texts.Viewer.ZoomInTip, Texts.Common.ZoomIn, "Solnolio.Icon.ZoomIn"));
        bar.Children.Add(CreateButton("FitCommand", "!IsEditing", Texts.Viewer.FitTip,
            CreateNavItem("Solnolio.Icon.Fit", Texts.Viewer.Fit, true), "flat"));
        bar.Children.Add(CreateButton("ActualSizeCommand", "!IsEditing", Texts.Viewer.ActualSizeTip,
            new TextBlock { Text = "100 %" }, "flat"));

        // ToggleButton.IsChecked binds two-way by default, so toggling writes ShowOriginal, which
        // also drives ViewerImage's Original property in BuildStage.
        var original = new ToggleButton { Content = CreateNavItem("Solnolio.Icon.Media", Texts.Viewer.ShowOriginal, true) };
        original.Classes.Add("flat");
        original.Bind(ToggleButton.IsCheckedProperty, new Binding("ShowOriginal"));
        original.Bind(Visual.IsVisibleProperty, new Binding("ShowsOriginalToggle"));
        ToolTip.SetTip(original, Texts.Viewer.ShowOriginalTip);
        bar.Children.Add(original);

        bar.Children.Add(CreateButton("UsePictureCommand", "ShowsUsePicture", Texts.Viewer.UsePictureTip,
            CreateNavItem("Solnolio.Icon.Person", Texts.Viewer.UsePicture, true), "flat"));

        // Unlike the other buttons, Copy runs the OnCopy click handler instead of a bound command.
        // Its content is only an icon, so the automation name supplies its accessible label, and
        // it has no tooltip.
        CopyButton = new Button { Name = "CopyButton", Content = CreateIcon("Solnolio.Icon.Copy", 15) };
        CopyButton.Classes.Add("flat");
        CopyButton.Classes.Add("square");
        CopyButton.Click += OnCopy;
        CopyButton.Bind(Visual.IsVisibleProperty, new Binding("ShowsCopy"));
        AutomationProperties.SetName(CopyButton, Texts.Viewer.Copy);
        bar.Children.Add(CopyButton);

        bar.Children.Add(CreateButton("EditCommand", "ShowsEdit", Texts.Viewer.EditTip,
            CreateNavItem("Solnolio.Icon.Crop", Texts.Viewer.Edit, true), "outlined"));
        bar.Children.Add(CreateIconButton("CloseCommand", "IsPopup", Texts.Viewer.CloseTip, Texts.Common.Close, "Solnolio.Icon.Close"));
        bar.Children.Add(CreateIconButton("RotateLeftCommand", "IsEditing", Texts.Viewer.TurnLeftTip, Texts.Viewer.TurnLeft, "Solnolio.Icon.RotateLeft"));
        bar.Children.Add(CreateIconButton("RotateRightCommand", "IsEditing", Texts.Viewer.TurnRightTip, Texts.Viewer.TurnRight, "Solnolio.Icon.RotateRight"));
        bar.Children.Add(CreateButton("ResetEditCommand", "IsEditing", Texts.Viewer.ResetTip,
            new TextBlock { Text = Texts.Viewer.Reset }, "flat"));
        bar.Children.Add(CreateButton("CancelEditCommand", "IsEditing", Texts.Viewer.CancelTip,
            new TextBlock { Text = Texts.Common.Cancel }, "outlined"));

        // No static tip is passed here. The tooltip is instead bound to MediaDoneTip on the
        // DataContext of the nearest MainView ancestor, and it falls back to the DoneTip text when
        // no such ancestor or value resolves.
        var done = CreateButton("ApplyEditCommand", "IsEditing", null, new TextBlock { Text = Texts.Common.Done }, "primary");
        done.Bind(ToolTip.TipProperty, new Binding("DataContext.MediaDoneTip")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(MainView) },
            FallbackValue = Texts.Viewer.DoneTip,
        });
        bar.Children.Add(done);

        return bar;
    }

    /// <summary>
    /// The children share one Panel cell, so later children draw over earlier ones; the busy bars
    /// are added last to stay on top. ViewerScroll and CropEditor bind visibility to opposite
    /// values of IsEditing, so only one of them shows at a time.
    /// </summary>
    private Panel BuildStage()
    {
        var stage = new Panel();
        Grid.SetRow(stage, 1);

        ViewerScroll = new ScrollViewer
        {
            Name = "ViewerScroll",
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
        };
        ViewerScroll.Bind(Visual.IsVisibleProperty, new Binding("!IsEditing"));

        ViewerImage = new MediaImage
        {
            Name = "ViewerImage",
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        // EffectiveZoom sizes the image. Once it grows past the viewport, the scroll viewer's Auto
        // bars appear; while it is smaller, center alignment keeps it in the middle.
        ViewerImage.Bind(MediaImage.SourceProperty, new Binding("Picture"));
        ViewerImage.Bind(MediaImage.FileProperty, new Binding("File"));
        ViewerImage.Bind(MediaImage.ZoomProperty, new Binding("EffectiveZoom"));
        ViewerImage.Bind(MediaImage.OriginalProperty, new Binding("ShowOriginal"));
        ViewerImage.Bind(AutomationProperties.NameProperty, new Binding("Title"));
        ViewerScroll.Content = ViewerImage;
        stage.Children.Add(ViewerScroll);

        CropEditor = new MediaCropEditor { Name = "CropEditor", Margin = new Thickness(16) };
        // The editor receives the same Picture and File as the viewer, plus Display and Crop. It
        // is not given EffectiveZoom or ShowOriginal.
        CropEditor.Bind(MediaImage.SourceProperty, new Binding("Picture"));
        CropEditor.Bind(MediaImage.FileProperty, new Binding("File"));
        CropEditor.Bind(MediaImage.DisplayProperty, new Binding("Display"));
        CropEditor.Bind(MediaCropEditor.CropProperty, new Binding("Crop"));
        CropEditor.Bind(Visual.IsVisibleProperty, new Binding("IsEditing"));
        AutomationProperties.SetName(CropEditor, Texts.Viewer.CropEditor);
        stage.Children.Add(CropEditor);

        var placeholder = new StackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Spacing = 16,
        };
        // No icon data is set here. The icon carries media-kind plus whichever of these classes
        // the Tile flags turn on, and nothing in this code keeps more than one flag from being
        // true at once.
        var kind = new Icon { Size = 64 };
        kind.Classes.Add("media-kind");
        kind.BindClass("document", new Binding("Tile.IsDocument"), null);
        kind.BindClass("audio", new Binding("Tile.IsAudio"), null);
        kind.BindClass("video", new Binding("Tile.IsVideo"), null);
        kind.BindClass("missing", new Binding("Tile.HasNoFile"), null);
        kind.Bind(Visual.IsVisibleProperty, new Binding("ShowsIcon"));
        placeholder.Children.Add(kind);

        // Passing false for collapsible keeps this button's label always visible rather than
        // wrapped in a Collapser.
        var open = CreateButton("OpenInPlayerCommand", "ShowsOpenInPlayer", null,
            CreateNavItem("Solnolio.Icon.Play", Texts.Media.OpenInPlayer, false), "primary");
        open.HorizontalAlignment = HorizontalAlignment.Center;
        placeholder.Children.Add(open);
        stage.Children.Add(placeholder);

        // Each busy bar tracks its own source, one for loading and one for the running open
        // command. Both sit at the top of the stage, so when both are true they overlap in the
        // same place.
        stage.Children.Add(CreateBusyBar("IsLoading"));
        stage.Children.Add(CreateBusyBar("OpenInPlayerCommand.IsRunning"));

        return stage;
    }

    /// <summary>
    /// The seven columns pair up as label, slider, value for two groups, then a final button
    /// column. Both star columns share the spare width equally, so Brightness and Contrast in row 1
    /// get sliders of equal width. In row 0, Straighten takes column 1 and Tone spans columns 4 to
    /// 6.
    /// </summary>
    private Grid BuildAdjustments()
    {
        var adjustments = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto,Auto,*,Auto,Auto"),
            RowDefinitions = new RowDefinitions("Auto,Auto"),
            ColumnSpacing = 12,
            RowSpacing = 4,
        };
        Grid.SetRow(adjustments, 2);
        adjustments.Classes.Add("media-straighten");
        adjustments.Bind(Visual.IsVisibleProperty, new Binding("IsEditing"));

        adjustments.Children.Add(CreateSettingName(Texts.Viewer.Straighten, 0, 0, 0));
        // Straighten runs from -45 to 45 degrees; a small change moves it 0.1 and a large change
        // moves it 1.
        adjustments.Children.Add(CreateSlider("FineRotation", Texts.Viewer.StraightenDegrees, 0, 1, -45, 45, 0.1, 1));
        adjustments.Children.Add(CreateValueText("FineRotationText", 0, 2));
        // The 12 left margin adds extra space before the second group, on top of the 12 column
        // spacing.
        adjustments.Children.Add(CreateSettingName(Texts.Viewer.Tone, 0, 3, 12));

        var tone = new ComboBox
        {
            MinWidth = 150,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
            ItemTemplate = new FuncDataTemplate<ToneOption>((_, _) => BuildToneOptionItem()),
        };
        Grid.SetColumn(tone, 4);
        Grid.SetColumnSpan(tone, 3);
        tone.Bind(ItemsControl.ItemsSourceProperty, new Binding("Tones"));
        tone.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedTone"));
        ToolTip.SetTip(tone, Texts.Viewer.ToneTip);
        AutomationProperties.SetName(tone, Texts.Viewer.Tone);
        adjustments.Children.Add(tone);

        adjustments.Children.Add(CreateSettingName(Texts.Viewer.Brightness, 1, 0, 0));
        // Brightness and Contrast share a -100 to 100 range with steps of 1 and 10.
        adjustments.Children.Add(CreateSlider("Brightness", Texts.Viewer.Brightness, 1, 1, -100, 100, 1, 10));
        adjustments.Children.Add(CreateValueText("BrightnessText", 1, 2));
        adjustments.Children.Add(CreateSettingName(Texts.Viewer.Contrast, 1, 3, 12));
        adjustments.Children.Add(CreateSlider("Contrast", Texts.Viewer.Contrast, 1, 4, -100, 100, 1, 10));
        adjustments.Children.Add(CreateValueText("ContrastText", 1, 5));

        // With a null visibility path, this button has no visibility binding of its own and shows
        // whenever the adjustments grid shows, which is only while IsEditing.
        var autoContrast = CreateButton("AutoContrastCommand", null, Texts.Viewer.AutoContrastTip,
            new TextBlock { Text = Texts.Viewer.AutoContrast }, "outlined");
        autoContrast.VerticalAlignment = VerticalAlignment.Center;
        Grid.SetRow(autoContrast, 1);
        Grid.SetColumn(autoContrast, 6);
        adjustments.Children.Add(autoContrast);

        return adjustments;
    }

    /// <summary>
    /// A null visiblePath leaves visibility unbound, and a null tip sets no tooltip. The params
    /// classes are added exactly as given.
    /// </summary>
    private static Button CreateButton(string commandPath, string? visiblePath, object? tip, object content, params string[] classes)
    {
        var button = new Button { Content = content };
        button.Classes.AddRange(classes);
        button.Bind(Button.CommandProperty, new Binding(commandPath));
        if (visiblePath != null)
            button.Bind(Visual.IsVisibleProperty, new Binding(visiblePath));
        if (tip != null)
            ToolTip.SetTip(button, tip);
        return button;
    }

    /// <summary>
    /// Icon-only buttons have no text, so the name is set separately as the accessible label, while
    /// tip stays the tooltip. These buttons always get the flat and square classes and a 15 icon
    /// size unless size is given.
    /// </summary>
    private static Button CreateIconButton(string commandPath, string visiblePath, string tip, string name, string iconKey, double size = 15)
    {
        var button = CreateButton(commandPath, visiblePath, tip, CreateIcon(iconKey, size), "flat", "square");
        AutomationProperties.SetName(button, name);
        return button;
    }

    private static Icon CreateIcon(string resourceKey, double size)
    {
        var icon = new Icon { Size = size };
        // The resource is looked up once and stored as a plain value, not as a dynamic reference,
        // so a later resource change does not update the icon. When there is no current
        // application, null is stored.
        icon.SetValue(Icon.DataProperty, Application.Current?.FindResource(resourceKey));
        return icon;
    }

    /// <summary>
    /// With collapsible true, the label is wrapped in a fit-label Collapser; otherwise it is added
    /// directly and always shown. The icon is fixed at size 15.
    /// </summary>
    private static StackPanel CreateNavItem(string iconKey, string text, bool collapsible)
    {
        var panel = new StackPanel();
        panel.Classes.Add("navitem");
        panel.Children.Add(CreateIcon(iconKey, 15));

        var label = new TextBlock { Text = text, Margin = new Thickness(6, 0, 0, 0) };
        if (collapsible)
        {
            var collapser = new Collapser { Child = label };
            collapser.Classes.Add("fit-label");
            panel.Children.Add(collapser);
        }
        else
        {
            panel.Children.Add(label);
        }
        return panel;
    }

    private static ProgressBar CreateBusyBar(string visiblePath)
    {
        // Top alignment keeps the indeterminate bar as a strip along the stage's top edge instead
        // of stretching over the image.
        var busy = new ProgressBar { IsIndeterminate = true, VerticalAlignment = VerticalAlignment.Top };
        busy.Classes.Add("tree-busy");
        busy.Bind(Visual.IsVisibleProperty, new Binding(visiblePath));
        return busy;
    }

    private static TextBlock CreateSettingName(string text, int row, int column, double leftMargin)
    {
        var name = new TextBlock { Text = text, VerticalAlignment = VerticalAlignment.Center };
        // Only a positive margin is applied; zero or negative keeps the default margin.
        if (leftMargin > 0)
            name.Margin = new Thickness(leftMargin, 0, 0, 0);
        name.Classes.Add("setting-name");
        Grid.SetRow(name, row);
        Grid.SetColumn(name, column);
        return name;
    }

    private static Slider CreateSlider(string valuePath, string name, int row, int column,
        double minimum, double maximum, double smallChange, double largeChange)
    {
        var slider = new Slider
        {
            Minimum = minimum,
            Maximum = maximum,
            SmallChange = smallChange,
            LargeChange = largeChange,
        };
        Grid.SetRow(slider, row);
        Grid.SetColumn(slider, column);
        slider.Bind(RangeBase.ValueProperty, new Binding(valuePath));
        AutomationProperties.SetName(slider, name);
        return slider;
    }

    private static TextBlock CreateValueText(string textPath, int row, int column)
    {
        var value = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        // Reusing media-zoom gives the value its 48 minimum width, centered and muted, so the
        // slider columns do not shift as the number's length changes.
        value.Classes.Add("media-zoom");
        Grid.SetRow(value, row);
        Grid.SetColumn(value, column);
        value.Bind(TextBlock.TextProperty, new Binding(textPath));
        return value;
    }

    /// <summary>
    /// The [!Property] initializer is Avalonia's shorthand for binding a property inside an object
    /// initializer.
    /// </summary>
    private static Control BuildToneOptionItem() => new TextBlock { [!TextBlock.TextProperty] = new Binding("Label") };
}
