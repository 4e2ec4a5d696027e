/*
 * Opens the web links behind a clicked button, directly when there is one and through a dropdown
 * menu when there are several.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Solnolio.Core.Localization;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    private async void OnWebLinkClick(object? sender, RoutedEventArgs e)
    {
        if (sender is not Button b) return;
        var data = b.DataContext;
        // A group reads its links through its linked entry, which may be null; a data context that
        // is neither a group nor a row gives null.
        var links = data is PersonSourceGroup g ? g.Linked?.Links
            : (data as PersonSourceRow)?.Links;
        // A null or empty list shows nothing.
        if (links is not { Count: > 0 }) return;
        if (links.Count == 1)
        {
            await WebLinks.OpenAsync(this, links[0].Url);
            return;
        }
        var flyout = new MenuFlyout { Placement = PlacementMode.BottomEdgeAlignedRight };
        foreach (var link in links)
        {
            var item = new MenuItem { Header = Texts.Person.WebLinkMenuItem(link.Kind, link.Text) };
            ToolTip.SetTip(item, link.Url);
            // Each foreach pass captures its own link, so every item opens its own URL.
            item.Click += async (_, _) => await WebLinks.OpenAsync(this, link.Url);
            flyout.Items.Add(item);
        }
        flyout.ShowAt(b);
    }
}
