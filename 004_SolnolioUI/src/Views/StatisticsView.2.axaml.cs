/*
 * Code-behind for a control whose layout comes from XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views;

public class StatisticsView : UserControl
{
    public StatisticsView()
    {
        // Loads the matching XAML markup into this control.
        AvaloniaXamlLoader.Load(this);
    }
}
