using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Solnolio.Core.Settings;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>
/// The program's window: the shell at the scale the settings choose, opened where it was left
/// and remembered where it is closed.
/// </summary>
public sealed class MainWindow : Window
{
    private readonly SettingsService _settings;

    public MainWindow(SettingsService settings)
    {
        _settings = settings;
        Title = AppNameStyles.Text(settings.Current.Appearance.AppName);
        MinWidth = 720;
        MinHeight = 480;
        var scaler = new UiScaler { Child = new MainView() };
        scaler.Bind(UiScaler.ScaleProperty, new Binding("Settings.Scale"));
        Content = scaler;
        Place(WindowPlacement.Compute(settings.Current.Window, Screens.All.Select(screen => new ScreenInfo(
            new PixelBox(screen.WorkingArea.X, screen.WorkingArea.Y, screen.WorkingArea.Width, screen.WorkingArea.Height),
            screen.Scaling, screen.IsPrimary)).ToList(), MinWidth, MinHeight));
    }

    private void Place(Placement placement)
    {
        Width = placement.Width;
        Height = placement.Height;
        if (placement is { X: { } x, Y: { } y })
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Position = new PixelPoint(x, y);
        }
        else WindowStartupLocation = WindowStartupLocation.CenterScreen;
        if (placement.Maximized) WindowState = WindowState.Maximized;
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // The databases' file pickers open over this window.
        if (DataContext is MainViewModel viewModel)
            viewModel.Databases.FileDialogs = new StorageFileDialogs(() => this);
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        base.OnClosing(e);
        // A maximized window keeps the size and spot it had before, to go back to them.
        var maximized = WindowState == WindowState.Maximized;
        _settings.Current.Window = maximized && _settings.Current.Window is { } before
            ? WindowPlacement.Capture(before.X, before.Y, before.Width, before.Height, before.Scaling, true)
            : WindowPlacement.Capture(Position.X, Position.Y, Bounds.Width, Bounds.Height, DesktopScaling, maximized);
        _settings.Save();
    }

    /// <summary>Shows the window over the others, as when the program is started a second time.</summary>
    public bool BringToFront()
    {
        if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
        Show();
        Activate();
        return IsVisible;
    }
}
