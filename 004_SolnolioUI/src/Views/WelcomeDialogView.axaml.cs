using Avalonia.Controls;

namespace Solnolio.UI.Views;

/// <summary>The first start's questions (WelcomeDialogViewModel).</summary>
public partial class WelcomeDialogView : UserControl
{
    public WelcomeDialogView() => InitializeComponent();
}
