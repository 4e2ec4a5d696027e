/*
 * Immutable records that hold an outline as an ordered list of rows around a focus person, each
 * row carrying its kind, depth, number and parent lines.
 */
using System;
using System.Collections.Generic;

namespace Solnolio.Graph.Layout
{
    /// <summary>
    /// Positional values are set at construction, while the init-only properties below keep their
    /// type defaults (null or zero values) unless an object initializer sets them.
    /// </summary>
    public sealed record OutlineRow(OutlineRowKind Kind, int Depth, Guid PersonId, string Number, bool IsDuplicate, Pedigree Pedigree, bool IsUncertain, IReadOnlyList<Pedigree> ParentLines, Pedigree? ShownParentLine)
    {
        public OutlineSection Section { get; init; }
        public TreeToggle Toggle { get; init; }
        public TreeBranch Branch { get; init; }
        public Guid? CoupleId { get; init; }
        public Guid? RelatedPersonId { get; init; }
        public Guid? OtherPersonId { get; init; }
        public string? SeeNumber { get; init; }
        public TreePartnerChoice? Partners { get; init; }
        public TreeToggle SiblingToggle { get; init; }
        public TreeToggle PartnerToggle { get; init; }
    }

    /// <summary>
    /// Records compare by value, but the Rows list compares by reference.
    /// </summary>
    public sealed record TreeOutline(Guid FocusId, IReadOnlyList<OutlineRow> Rows, bool Truncated);
}
