using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Holds the view model whose PropertyChanged handler is attached, so a DataContext change can
    /// detach from the old one before attaching to the new one.
    /// </summary>
    private MainViewModel? _subscribedViewModel;

    protected override void OnDataContextChanged(System.EventArgs e)
    {
        base.OnDataContextChanged(e);
        SubscribeToViewModel();
    }

    protected override void OnAttachedToVisualTree(VisualTreeAttachedToVisualTreeEventArgs e)
    {
        base.OnAttachedToVisualTree(e);
        SubscribeToViewModel();
    }

    /// <summary>
    /// Async void is the only form an override of this handler can take. Handled is set before the
    /// first await, because routing continues once the method yields.
    /// </summary>
    protected override async void OnKeyDown(KeyEventArgs e)
    {
        // While any dialog is open, shortcuts pass to the base handler so they cannot run a
        // command behind the dialog.
        if (DataContext is not MainViewModel vm || vm.HasOpenDialog)
        {
            base.OnKeyDown(e);
            return;
        }

        // Only Control alone matches. Ctrl+Shift+S or Ctrl+Alt+E falls through to null and reaches
        // the base handler.
        IAsyncRelayCommand? command = e.KeyModifiers switch
        {
            KeyModifiers.Control when e.Key == Key.E => vm.ExportGraphCommand,
            KeyModifiers.Control when e.Key == Key.I => vm.ImportGraphCommand,
            KeyModifiers.Control when e.Key == Key.R => vm.ReloadCommand,
            KeyModifiers.Control when e.Key == Key.S => vm.SaveProgressCommand,
            KeyModifiers.Control when e.Key == Key.L => vm.LoadProgressCommand,
            _ => null,
        };

        if (command is not null)
        {
            // Marking the event handled before awaiting stops the key from also reaching the graph
            // or other handlers while the command runs.
            e.Handled = true;
            await command.ExecuteAsync(null);
            return;
        }

        base.OnKeyDown(e);
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        // Focus starts on the graph so keyboard input reaches it without a click.
        GraphView.Focus();
    }

    private void SubscribeToViewModel()
    {
        // Both the DataContext change and attachment to the visual tree call this, so an unchanged
        // DataContext returns early and the handler is never added twice.
        if (ReferenceEquals(_subscribedViewModel, DataContext))
            return;

        if (_subscribedViewModel is not null)
            _subscribedViewModel.PropertyChanged -= ViewModel_PropertyChanged;

        // A DataContext that is not a MainViewModel leaves this null, and no handler stays
        // attached.
        _subscribedViewModel = DataContext as MainViewModel;
        if (_subscribedViewModel is not null)
            _subscribedViewModel.PropertyChanged += ViewModel_PropertyChanged;
    }

    private void ViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only a change of ActiveDialogKind moves focus. Every other property change is ignored
        // here.
        if (e.PropertyName != nameof(MainViewModel.ActiveDialogKind) || sender is not MainViewModel vm)
            return;

        if (vm.ActiveDialogKind == DialogKind.Search)
        {
            SearchDialogHost.FocusQueryBox();
        }
        else if (vm.ActiveDialogKind == DialogKind.Settings)
        {
            SettingsView.FocusFirstFocusableControl();
        }
        else if (vm.ActiveDialogKind == DialogKind.Info && vm.Info is not null)
        {
            InfoPanel.SnapToCurrent();
        }
    }

    private Grid BuildResearchScoreDialog()
    {
        // The meter is created before the grid because the big score text further down binds its
        // Foreground to this meter's Brush.
        var scoreMeter = new ScoreMeter
        {
            Name = "DialogScoreMeter",
            Classes = { "score-meter" },
            [!ScoreMeter.ValueProperty] = new Binding("ResearchScore.Value"),
        };

        var breakdown = new ItemsControl
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("ResearchScoreGroups"),
            Margin = new Thickness(0, 0, 16, 0),
            ItemTemplate = new FuncDataTemplate<ResearchScoreGroupRow>((row, _) => BuildResearchScoreGroupRow(row)),
        };
        // The breakdown list carries an accessible name, since it has no visible heading of its
        // own.
        AutomationProperties.SetName(breakdown, Texts.ResearchScore.Breakdown);

        var closeButton = new Button
        {
            Classes = { "primary" },
            [!ContentControl.ContentProperty] = new Binding("CloseText"),
            [!Button.CommandProperty] = new Binding("CloseDialogCommand"),
        };
        // Focus goes to the close button when the dialog opens, so Enter or Space closes it
        // straight away.
        FocusOnShow.SetIsEnabled(closeButton, true);

        // The rows are header, score block, breakdown and buttons. Only the breakdown row takes
        // the leftover height and scrolls, so the header and close button stay in view.
        return new Grid
        {
            Classes = { "dialog" },
            RowDefinitions = new RowDefinitions("Auto,Auto,*,Auto"),
            Children =
            {
                new StackPanel
                {
                    Spacing = 2,
                    Children =
                    {
                        new TextBlock
                        {
                            Classes = { "h2" },
                            [!TextBlock.TextProperty] = new Binding("ResearchScoreTitle"),
                        },
                        new TextBlock
                        {
                            Classes = { "muted" },
                            [!TextBlock.TextProperty] = new Binding("ResearchScore.Summary"),
                            TextWrapping = TextWrapping.Wrap,
                        },
                    },
                },
                new StackPanel
                {
                    [Grid.RowProperty] = 1,
                    Spacing = 12,
                    Children =
                    {
                        new Grid
                        {
                            ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                            ColumnSpacing = 16,
                            Children =
                            {
                                new TextBlock
                                {
                                    Classes = { "score-big" },
                                    [!TextBlock.TextProperty] = new Binding("ResearchScore.ScoreText"),
                                    [!TextBlock.ForegroundProperty] = scoreMeter[!ScoreMeter.BrushProperty],
                                },
                                new StackPanel
                                {
                                    [Grid.ColumnProperty] = 1,
                                    Spacing = 7,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Children =
                                    {
                                        new Grid
                                        {
                                            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                                            ColumnSpacing = 8,
                                            Children =
                                            {
                                                new TextBlock
                                                {
                                                    Classes = { "score-level" },
                                                    [!TextBlock.TextProperty] = new Binding("ResearchScore.LevelText"),
                                                },
                                                new TextBlock
                                                {
                                                    [Grid.ColumnProperty] = 1,
                                                    Classes = { "muted", "small" },
                                                    [!TextBlock.TextProperty] = new Binding("ResearchScoreRangeText"),
                                                    VerticalAlignment = VerticalAlignment.Center,
                                                },
                                            },
                                        },
                                        scoreMeter,
                                    },
                                },
                            },
                        },
                        new TextBlock
                        {
                            Classes = { "muted", "small-help" },
                            [!TextBlock.TextProperty] = new Binding("ResearchScoreHelpText"),
                            TextWrapping = TextWrapping.Wrap,
                        },
                    },
                },
                new ScrollViewer
                {
                    [Grid.RowProperty] = 2,
                    Classes = { "dialog-fields" },
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    Content = breakdown,
                },
                new StackPanel
                {
                    [Grid.RowProperty] = 3,
                    Classes = { "dialog-buttons" },
                    Children = { closeButton },
                },
            },
        };
    }
}
