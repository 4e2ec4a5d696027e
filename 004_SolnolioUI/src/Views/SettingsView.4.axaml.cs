/*
 * Maps a kin color id to its display name for bindings in the settings view.
 */
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class SettingsView : UserControl
{
    /// <summary>
    /// The first entry in KnownKinColors with a matching Id wins, and an id with no match gives an
    /// empty string.
    /// </summary>
    public static readonly FuncValueConverter<string, string> KinColorName =
        new(id => System.Linq.Enumerable
            .FirstOrDefault(Solnolio.UI.Services.KinColor.KnownKinColors, k => k.Id == id)?.Name ?? string.Empty);

}
