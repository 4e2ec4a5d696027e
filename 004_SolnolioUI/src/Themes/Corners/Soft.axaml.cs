/*
 * Resource dictionary filled from its paired XAML markup when constructed.
 */
using global::Avalonia.Controls;
using global::Avalonia.Markup.Xaml;
namespace Solnolio.UI.Themes.Corners
{
    public class SoftCorners : global::Avalonia.Controls.ResourceDictionary
    {
        public SoftCorners()
        {
            // Loads the matching compiled XAML into this instance.
            AvaloniaXamlLoader.Load(this);
        }
    }
}
