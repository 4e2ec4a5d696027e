/*
 * Toggles collapse when a collapse button is released over its target, acting on the section bound
 * to the button or, when the button is bound to the view's own model, on the main photo.
 */
using Solnolio.UI.ViewModels;
using Avalonia.Controls;
using Avalonia.Input;

namespace Solnolio.UI.Views
{
    public partial class PersonView : UserControl
    {
        private void SectionCollapseButton_PointerReleased(object? sender, PointerReleasedEventArgs e)
        {
            if (sender is not Button b)
            {
                return;
            }

            // A release away from the target leaves collapse state unchanged.
            if (!IsPointerOverCollapseTarget(b, e.GetPosition(InteractionVisualRoot)))
            {
                return;
            }

            if (b.DataContext is PersonSectionViewModel section)
            {
                vm.ToggleSectionCollapsed(section);
                // Handled stops further routing of this release.
                e.Handled = true;
            }
            else if (ReferenceEquals(b.DataContext, vm))
            {
                vm.ToggleMainPhotoCollapse();
                e.Handled = true;
            }
        }
    }
}
