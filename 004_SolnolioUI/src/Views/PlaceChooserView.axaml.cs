using Avalonia.Controls;

namespace Solnolio.UI.Views;

/// <summary>The place chooser dialog: a search over the places, and the period where one is asked.</summary>
public partial class PlaceChooserView : UserControl
{
    public PlaceChooserView() => InitializeComponent();
}
