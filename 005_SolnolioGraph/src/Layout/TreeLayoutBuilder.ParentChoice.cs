/*
 * A person's chosen parents, shown line, challenge flag and shared couple; None means no usable
 * parents.
 */
namespace Solnolio.Graph.Layout;

public static partial class TreeLayoutBuilder
{
    private sealed record ParentChoice(
        IReadOnlyList<int> Parents,
        Pedigree Line,
        bool Uncertain,
        Guid? CoupleId,
        CoupleKind Kind)
    {
        public static ParentChoice None { get; } = new([], Pedigree.Birth, false, null, CoupleKind.Unknown);
    }
}
