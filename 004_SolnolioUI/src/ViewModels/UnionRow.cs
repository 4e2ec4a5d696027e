/*
 * Immutable row grouping an optional partner, a note and their children, with init-only couple
 * settings and display flags derived from its fields.
 */
using System;
using System.Collections.Generic;

namespace Solnolio.UI.ViewModels;

public sealed record UnionRow(
    RelativeRow? Partner,
    string? Note,
    IReadOnlyList<RelativeRow> Children,
    ChildOrderList? Order = null)
{
    /// <summary>
    /// True only when an order list exists and reports contradicting births.
    /// </summary>
    public bool HasOrderHint => Order is { ContradictsBirths: true };

    public bool HasPartner => Partner is not null;
    public bool HasNote => Note is not null;

    public Guid? CoupleId { get; init; }

    public bool CanLinkOtherParent { get; init; }

    public bool CanEditCouple { get; init; }
}
