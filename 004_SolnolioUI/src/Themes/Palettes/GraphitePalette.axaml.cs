using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;

namespace Solnolio.UI.Themes.Palettes;

/// <summary>
/// Graphite-themed color palette with light and dark variants.
/// </summary>
public partial class GraphitePalette : ResourceDictionary
{
    /// <summary>
    /// Loads the compiled Graphite.axaml into this dictionary; without it the Light and Dark
    /// brushes are never registered.
    /// </summary>
    public GraphitePalette() => AvaloniaXamlLoader.Load(this);
}
