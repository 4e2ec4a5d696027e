using Avalonia;

namespace Solnolio.UI.Controls;

/// <summary>The right-click menu request on the tree's page background, where no card sits.</summary>
public sealed class TreePageMenuEventArgs(Point position, bool fromKeyboard) : EventArgs
{
    /// <summary>
    /// Where the menu was asked for.
    /// </summary>
    public Point Position { get; } = position;

    /// <summary>
    /// True when the menu came from a key rather than a click.
    /// </summary>
    public bool FromKeyboard { get; } = fromKeyboard;
}
