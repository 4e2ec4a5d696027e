/*
 * MainView keeps exactly one viewport controller alive, matching the active viewport of its
 * MainViewModel, and swaps it whenever the DataContext or the ActiveViewport property changes.
 * Every swap disposes the previous controller and clears the host content before a new one is
 * built. A graph viewport gets a fresh GraphViewport control, whose Host the controller drives.
 * Any other non-null viewport gets an editor controller with no host content. The splitter is
 * sized from ThemeSettings, and code-built row templates serve the media-link dialog lists.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Views;
using Solnolio.Graph.Layout.Cola.Configs;
using Solnolio.Graph.Layout.LinkStyle;
using Solnolio.Graph.Layout.Radial;
using AvContextMenu = Avalonia.Controls.ContextMenu;
using Solnolio.Core.Models;
using System.ComponentModel;
using System.Text.Json;

namespace Solnolio.UI.Views;

/// <summary>
/// Thin viewport shell. Owns the active ViewportController, disposes it on
/// DataContext change, and forwards ThemeSettings.PropertyChanged to
/// splitter width/height updates.
/// </summary>
public partial class MainView : UserControl
{
    /// <summary>
    /// The view model whose PropertyChanged is subscribed; kept so the handler can be detached when
    /// the DataContext changes.
    /// </summary>
    private MainViewModel? _viewModel;
    /// <summary>
    /// At most one controller exists at a time; it is null after detach, or when no viewport is
    /// active.
    /// </summary>
    private ViewportController? _viewport;

    public MainView()
    {
        InitializeComponent();
    }

    protected override void OnAttachedToVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);
        // Detaching disposes the controller, so reattaching the same view rebuilds it here.
        if (_viewport is null)
            UpdateViewport();
    }

    protected override void OnDetachedFromVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
    {
        base.OnDetachedFromVisualTree(e);
        DisposeViewport();
    }

    protected override void OnDataContextChanged(System.EventArgs e)
    {
        var newVm = DataContext as MainViewModel;
        // Reassigning the same instance would otherwise dispose and rebuild an identical
        // controller.
        if (ReferenceEquals(newVm, _viewModel)) return;

        if (_viewModel is not null)
            _viewModel.PropertyChanged -= OnVmPropertyChanged;

        // The old controller is disposed while the old view model is still current, so it never
        // runs against the new one.
        DisposeViewport();
        _viewModel = newVm;
        if (_viewModel is null) return;
        _viewModel.PropertyChanged += OnVmPropertyChanged;

        if (_viewModel.ThemeSettings is { } ts)
            BindSplitterToTheme(ts);

        UpdateViewport();
    }

    private void OnVmPropertyChanged(object? _, PropertyChangedEventArgs e)
    {
        // Active viewport changed (or was first created / went null):
        // dispose the previous controller and re-bind the active one.
        if (e.PropertyName == nameof(MainViewModel.ActiveViewport))
            UpdateViewport();
    }

    private void UpdateViewport()
    {
        DisposeViewport();

        // A null view model or a null ActiveViewport matches no case, leaving _viewport null and
        // the host empty after DisposeViewport.
        switch (_viewModel?.ActiveViewport)
        {
            case GraphViewModel graph:
                // The graph controller needs theme settings, so a missing ThemeSettings fails
                // loudly instead of building a half-configured graph.
                var ts = _viewModel.ThemeSettings
                         ?? throw new System.InvalidOperationException(
                             "ThemeSettings must be set on MainViewModel before activating the graph viewport.");
                var gv = new GraphViewport();
                // The controller receives gv.Host, the surface inside the newly created
                // GraphViewport.
                _viewport = new GraphViewportController(_viewModel, graph, ts, gv.Host);
                ViewportHost.Content = gv;
                break;

            // Every other viewport type gets an editor controller, and ViewportHost.Content stays
            // null.
            case not null:
                _viewport = new EditorViewportController(_viewModel);
                break;
        }
    }

    private void BindSplitterToTheme(ThemeSettings ts)
    {
        Splitter.Width  = ts.SplitterWidth;
        Splitter.Height = ts.SplitterHeight;
        // The handler fires only for the two splitter properties and reapplies both sizes
        // together.
        ts.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName is nameof(ThemeSettings.SplitterWidth)
                               or nameof(ThemeSettings.SplitterHeight))
            {
                Splitter.Width  = ts.SplitterWidth;
                Splitter.Height = ts.SplitterHeight;
            }
        };
    }

    private void DisposeViewport()
    {
        _viewport?.Dispose();
        _viewport = null;
        // Clearing the content also removes a GraphViewport from the visual tree after its
        // controller is disposed.
        ViewportHost.Content = null;
    }

    // Row templates for the media-link dialog lists. The command lives on the
    // dialog view model (the DataContext of the enclosing ListBox) and gets
    // the row item as its parameter.
    private IDataTemplate CreatePickMediaRowTemplate() => CreateMediaLinkRowTemplate("PickMediaCommand");

    private IDataTemplate CreatePickTargetRowTemplate() => CreateMediaLinkRowTemplate("PickTargetCommand");

    private IDataTemplate CreateMediaLinkRowTemplate(string commandName)
    {
        // The icon is looked up once per template and shared by every row; checkIcon stays null if
        // the resource is absent.
        this.TryFindResource("Solnolio.Icon.Check", out var checkIcon);

        return new FuncDataTemplate<object>((_, _) =>
        {
            var row = new Button();
            row.Classes.Add("menu-row");
            // The binding walks up to the enclosing ListBox so the command comes from the dialog
            // view model, not the row item.
            row.Bind(Button.CommandProperty, new Binding("DataContext." + commandName)
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ListBox) }
            });
            // A path-less binding passes the row item itself as the command parameter.
            row.Bind(Button.CommandParameterProperty, new Binding());
            row.Bind(AutomationProperties.NameProperty, new Binding("Title"));

            // A fixed 22-pixel first column holds the check icon, so titles stay aligned whether
            // or not the icon shows.
            var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("22,*") };
            row.Content = grid;

            var check = new Icon
            {
                Size = 14,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 2, 0, 0)
            };
            check.SetValue(Icon.DataProperty, checkIcon);
            // The check mark is shown only while the row item's IsSelected is true.
            check.Bind(IsVisibleProperty, new Binding("IsSelected"));
            grid.Children.Add(check);

            var text = new StackPanel { Spacing = 1 };
            Grid.SetColumn(text, 1);
            grid.Children.Add(text);

            var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
            title.Bind(TextBlock.TextProperty, new Binding("Title"));
            text.Children.Add(title);

            var subtitle = new TextBlock();
            subtitle.Classes.Add("muted");
            subtitle.Classes.Add("small");
            subtitle.Bind(TextBlock.TextProperty, new Binding("Subtitle"));
            // HasSubtitle hides the subtitle line entirely rather than leaving an empty gap.
            subtitle.Bind(IsVisibleProperty, new Binding("HasSubtitle"));
            text.Children.Add(subtitle);

            return row;
        });
    }
}
