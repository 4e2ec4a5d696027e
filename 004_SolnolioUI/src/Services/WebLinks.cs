using System;
using System.Threading.Tasks;
using Avalonia.Controls;

namespace Solnolio.UI.Services;

public static class WebLinks
{
    /// <summary>Only an address with a web address is handed to the computer, because that is the one that opens a page and not an application.</summary>
    public static Uri? WebAddress(string? url) => url is not null && Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri) && uri.Scheme is "http" or "https" ? uri : null;

    /// <summary>Opens the computer's own browser at the address. Nothing happens when no launcher is open on this screen, or the address is not a web one.</summary>
    public static async Task OpenAsync(Control control, string? url)
    {
        // When there is no valid address or no launcher, nothing is opened and no error is raised.
        if (WebAddress(url) is { } uri && TopLevel.GetTopLevel(control)?.Launcher is { } launcher) await launcher.LaunchUriAsync(uri);
    }
}
