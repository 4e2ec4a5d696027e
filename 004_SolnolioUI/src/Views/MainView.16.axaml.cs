using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Constructing this view switches the whole application to Dark, so any theme chosen earlier
    /// is overridden whenever a new MainView is created.
    /// </summary>
    public MainView()
    {
        AvaloniaXamlLoader.Load(this);

        // Dark is the default colour mode. FluentTheme's Dark selector is only picked up when the
        // application's theme variant is requested explicitly.
        // Guarded: MainView can be constructed without an Application.
        if (Application.Current is { } app)
        {
            app.RequestedThemeVariant = ThemeVariant.Dark;
        }
    }
}
