/*
 * Resource dictionary whose entries are read from its paired XAML on construction.
 */
using global::Avalonia.Controls;
using global::Avalonia.Markup.Xaml;
namespace Solnolio.UI.Themes.Depth
{
    public class ShadowsDepth : global::Avalonia.Controls.ResourceDictionary
    {
        public ShadowsDepth()
        {
            // Skipping this call leaves the dictionary empty.
            AvaloniaXamlLoader.Load(this);
        }
    }
}
