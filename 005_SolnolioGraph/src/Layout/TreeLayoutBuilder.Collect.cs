/*
 * Pairs a packed block of children with its anchor x and family.
 */
namespace Solnolio.Graph.Layout;

public static partial class TreeLayoutBuilder
{
    private sealed record Group(Block Block, double Anchor, FamilyRec Family);
}
