using Avalonia.Controls;

namespace Solnolio.UI.Views;

/// <summary>One row of the place chooser.</summary>
public partial class PlaceChooserRowView : UserControl
{
    public PlaceChooserRowView() => InitializeComponent();
}
