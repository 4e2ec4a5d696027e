using Avalonia.Controls;

namespace Solnolio.UI.Views;

public partial class SourcesView : UserControl
{
}
