using Solnolio.Core.Domain;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia.Controls;
namespace Solnolio.UI.Views;
/// <summary>The create/edit modal for an event. It has the same field grid as a
/// person — a <i>Type</i> dropdown, <i>Date</i>, <i>Place</i> and <i>Description</i> —
/// with the participants strip after Description. Save or Cancel closes it; only
/// <i>Delete</i> removes the event. A thin code-behind: bindings live in the XAML;
/// just the close fallback.</summary>
public partial class EventEditorView : UserControl
{
    public EventEditorView ()
    {
        // The close fallback is set after the XAML has loaded, so it overrides any Style the
        // markup assigned rather than being replaced by it.
        InitializeComponent ();
        // Cancel/Save/Delete close the modal. Normally the <see cref="DialogService"/> wires
        // the VM's DialogResult; in the standalone Window host the handler reaches up to
        // that window (resolved from the logical tree, since the child's own ancestors are
        // the next, app-level editor in a stack).
        Style = DialogWindow.CloseDialogFallback<EventEditorViewModel> (DialogWindow.WindowHostKey);
    }
}
