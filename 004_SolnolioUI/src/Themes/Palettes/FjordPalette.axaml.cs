using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;

namespace Solnolio.UI.Themes.Palettes;

/// <summary>
/// Fjord-themed color palette with light and dark variants.
/// </summary>
public partial class FjordPalette : ResourceDictionary
{
    /// <summary>
    /// Loads the compiled Fjord.axaml into this dictionary; without it the Light and Dark
    /// brushes are never registered.
    /// </summary>
    public FjordPalette() => AvaloniaXamlLoader.Load(this);
}
