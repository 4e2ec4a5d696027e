/*
 * Resource dictionary whose entries come from its paired XAML markup, loaded on construction.
 */
using global::Avalonia.Controls;
using global::Avalonia.Markup.Xaml;
namespace Solnolio.UI.Themes.Corners
{
    public class RoundCorners : global::Avalonia.Controls.ResourceDictionary
    {
        public RoundCorners()
        {
            // Without this call, the dictionary stays empty.
            AvaloniaXamlLoader.Load(this);
        }
    }
}
