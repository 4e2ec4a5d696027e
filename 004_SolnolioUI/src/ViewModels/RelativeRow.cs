/*
 * Immutable row for one relative, whose flags are derived from its optional fields; a separate key
 * record pairs a parent id with a child id.
 */
using System;
using Solnolio.Core.Names;

namespace Solnolio.UI.ViewModels;

public sealed record RelativeRow(
    Guid PersonId,
    string Name,
    string Initials,
    string? Life,
    string? Label,
    bool IsWarning,
    NameParts? Parts = null,
    PersonAvatar? Avatar = null,
    ChildOrderList? Order = null) : IOrderedChildRow
{
    /// <summary>
    /// False when Order is null, not only when the list forbids reordering.
    /// </summary>
    public bool CanReorder => Order is { CanReorder: true };
    public bool HasLife => Life is not null;
    public bool HasLabel => Label is not null;

    public Guid? FactKey { get; init; }

    public ParentLinkKey? Link { get; init; }

    public bool CanEditLink => Link is not null;
}

public sealed record ParentLinkKey(Guid ParentId, Guid ChildId);
