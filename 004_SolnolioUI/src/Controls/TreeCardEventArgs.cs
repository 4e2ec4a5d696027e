/*
 * Carries one card interaction to handlers: the card, the point where it happened, its marker, and
 * whether the keyboard raised it; every value is fixed at construction.
 */
using Avalonia;
using Solnolio.Graph.Layout;

namespace Solnolio.UI.Controls;

/// <summary>One person card interaction: a click or the context-menu request.</summary>
public sealed class TreeCardEventArgs : EventArgs
{
    public TreeCardEventArgs(TreeCard card, Point position, TreeCardMarker marker, bool fromKeyboard = false)
    {
        FromKeyboard = fromKeyboard;
        Card = card;
        Position = position;
        Marker = marker;
    }

    public bool FromKeyboard { get; }

    public TreeCard Card { get; }

    public Point Position { get; }

    public TreeCardMarker Marker { get; }
}
