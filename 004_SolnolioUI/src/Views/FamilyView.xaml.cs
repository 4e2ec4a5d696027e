using Avalonia.Controls;
using Solnolio.Core.Names;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>Person rows of a family: an avatar (or initials) beside a
/// name link that opens the person, a relation label, the linked
/// families of that person and a grip menu to reorder the row.</summary>
public partial class FamilyView : UserControl {
    /// <summary>The linked-families column sizes to its own widest cell,
    /// and that width lines up across the stacked rows because the column
    /// joins the <c>ChildFamilies</c> shared-size group (see the column
    /// definitions in the AXAML).</summary>
    public FamilyView() => InitializeComponent();
}
