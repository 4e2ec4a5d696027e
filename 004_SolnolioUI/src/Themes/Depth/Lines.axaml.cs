/*
 * Resource dictionary populated from its accompanying XAML markup when instantiated.
 */
using global::Avalonia.Controls;
using global::Avalonia.Markup.Xaml;
namespace Solnolio.UI.Themes.Depth
{
    public class LinesDepth : global::Avalonia.Controls.ResourceDictionary
    {
        public LinesDepth()
        {
            // Fills this instance from the paired XAML.
            AvaloniaXamlLoader.Load(this);
        }
    }
}
