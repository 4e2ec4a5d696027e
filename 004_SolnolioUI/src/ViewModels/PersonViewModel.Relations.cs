/*
 * Toggles the right relationships panel, as an overlay when narrow and docked otherwise, and keeps
 * its width between 240 and 640 with 300 as the default.
 */
using System;
using Solnolio.Core.Localization;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel
{
    [RelayCommand]
    private void ToggleRelationships()
    {
        if (IsNarrow)
        {
            IsRelationshipsOverlayOpen = !IsRelationshipsOverlayOpen;
            return;
        }

        ShowRelationships = !ShowRelationships;
    }

    public void ResizeRelationships(double width) => RelationshipsWidth = ClampWidth(width);

    public void ResetRelationshipsWidth() => RelationshipsWidth = 300d;

    /// <summary>
    /// A non-finite width falls back to 300; for example, 100 becomes 240 and 900 becomes 640.
    /// </summary>
    private static double ClampWidth(double width) =>
        !double.IsFinite(width)
            ? 300d
            : Math.Clamp(width, 240d, 640d);

}
