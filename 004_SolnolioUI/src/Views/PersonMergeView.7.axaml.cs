/*
 * Avalonia user control whose constructor loads its markup-defined layout.
 */
using Avalonia.Controls;

namespace Solnolio.UI.Views;

public partial class PersonMergeView : UserControl
{
    public PersonMergeView()
    {
        InitializeComponent();
    }
}
