using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;
using Avalonia.Controls;

namespace Solnolio.UI.Views;

/// <summary>
/// Dialog or page for editing a research task.
/// </summary>
public partial class ResearchTaskDialogView : UserControl
{
    /// <summary>
    /// Initializes a new research-task dialog view.
    /// </summary>
    public ResearchTaskDialogView() {
        // Loads the paired AXAML layout; without it the view stays empty and its bindings never
        // attach.
        InitializeComponent();
    }
}
