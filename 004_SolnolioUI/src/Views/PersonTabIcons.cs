using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>
/// Chooses the geometry for a person's tab from the matching <c>Solnolio.Icon.*</c> application resource.
/// Tabs without a dedicated icon fall back to the media icon.
/// </summary>
public static class PersonTabIcons
{
    private static string KeyOf(PersonTab tab) => tab switch
    {
        PersonTab.Overview => "Solnolio.Icon.Overview",
        PersonTab.Events => "Solnolio.Icon.Calendar",
        PersonTab.Sources => "Solnolio.Icon.Sources",
        PersonTab.Notes => "Solnolio.Icon.Note",
        PersonTab.Research => "Solnolio.Icon.Research",
        _ => "Solnolio.Icon.Media",
    };

    /// <summary>
    /// A null choice or no running application gives null, and so does a resource that is missing
    /// or not a Geometry, leaving the tab without an icon.
    /// </summary>
    public static IValueConverter Converter { get; } = new FuncValueConverter<TreeChoice<PersonTab>?, Geometry?>(choice =>
    {
        if (Application.Current is not { } app || choice is null)
        {
            return null;
        }
        // The null theme variant is passed explicitly for the lookup.
        return app.TryGetResource(KeyOf(choice.Value), null, out var resource) ? resource as Geometry : null;
    });
}
