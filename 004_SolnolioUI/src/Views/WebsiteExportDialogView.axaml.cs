using Avalonia.Controls;

namespace Solnolio.UI.Views;

/// <summary>The website export's choices (WebsiteExportDialogViewModel).</summary>
public partial class WebsiteExportDialogView : UserControl
{
    public WebsiteExportDialogView() => InitializeComponent();
}
