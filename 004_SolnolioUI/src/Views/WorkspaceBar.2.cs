using Avalonia.Controls;

namespace Solnolio.UI.Views;

public partial class WorkspaceBar : UserControl
{
#nullable enable
    /// <summary>
    /// The named controls and the bar's template load from the XAML here.
    /// </summary>
    public WorkspaceBar() => InitializeComponent();
}
