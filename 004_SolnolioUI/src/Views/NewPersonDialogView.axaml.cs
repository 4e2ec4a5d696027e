using Avalonia.Controls;

namespace Solnolio.UI.Views;

/// <summary>The new-person dialog an event's participant search opens.</summary>
public partial class NewPersonDialogView : UserControl
{
    public NewPersonDialogView() => InitializeComponent();
}
