using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;

namespace Solnolio.UI.Themes.Palettes;

/// <summary>
/// Parchment-themed color palette with light and dark variants.
/// </summary>
public partial class ParchmentPalette : ResourceDictionary
{
    /// <summary>
    /// Loads the compiled Parchment.axaml into this dictionary; without it the Light and Dark
    /// brushes are never registered.
    /// </summary>
    public ParchmentPalette() => AvaloniaXamlLoader.Load(this);
}
