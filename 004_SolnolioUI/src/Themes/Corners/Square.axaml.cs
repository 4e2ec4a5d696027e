/*
 * Resource dictionary whose contents are loaded from its paired XAML at construction.
 */
using global::Avalonia.Controls;
using global::Avalonia.Markup.Xaml;
namespace Solnolio.UI.Themes.Corners
{
    public class SquareCorners : global::Avalonia.Controls.ResourceDictionary
    {
        public SquareCorners()
        {
            // Without this load, no resources exist.
            AvaloniaXamlLoader.Load(this);
        }
    }
}
