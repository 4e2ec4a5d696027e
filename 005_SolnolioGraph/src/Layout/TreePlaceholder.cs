/*
 * Immutable value pairing a child's id with a parent role.
 */
using System;

namespace Solnolio.Graph.Layout
{
    public sealed record TreePlaceholder(Guid ChildId, TreeParentRole Role);
}
