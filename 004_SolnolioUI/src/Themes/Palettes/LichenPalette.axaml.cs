using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;

namespace Solnolio.UI.Themes.Palettes;

/// <summary>
/// Lichen-themed color palette with light and dark variants.
/// </summary>
public partial class LichenPalette : ResourceDictionary
{
    /// <summary>
    /// Loads the compiled Lichen.axaml into this dictionary; without it the Light and Dark
    /// brushes are never registered.
    /// </summary>
    public LichenPalette() => AvaloniaXamlLoader.Load(this);
}
