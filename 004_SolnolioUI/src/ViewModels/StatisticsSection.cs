namespace Solnolio.UI.ViewModels;

using System;
using System.Collections.Generic;
using Solnolio.Core;
using Solnolio.Core.Names;
using Solnolio.UI.Controls;

/// <summary>
/// One statistics row: a person with an optional second person alongside, an optional
/// lifespan, and a right-hand value with an optional tooltip. It carries the ids of
/// both people.
/// </summary>
public sealed record StatPersonRow(
    Guid? PersonId,
    NameParts? Name,
    Guid? SecondId,
    NameParts? SecondName,
    string? Life,
    string? Value,
    string? ValueTip = null)
{
    /// <summary>
    /// Keyed on SecondName, not SecondId: a row with a second id but no name reports no second
    /// person, and a name without an id still counts.
    /// </summary>
    public bool HasSecond => SecondName is not null;
    /// <summary>
    /// Only null counts as absent; an empty Life string still reports a lifespan.
    /// </summary>
    public bool HasLife => Life is not null;
}

/// <summary>
/// A titled list of statistics rows with optional help text and an optional
/// <see cref="Count"/> for the header.
/// </summary>
public sealed record StatPersonList(
    string Title,
    string? Help,
    IReadOnlyList<StatPersonRow> Rows,
    string? Count = null)
{
    /// <summary>
    /// An empty string is not null, so empty help text still reports true.
    /// </summary>
    public bool HasHelp => Help is not null;
    public bool HasCount => Count is not null;
}

/// <summary>
/// A titled chart card hosting a <see cref="ChartData"/>, with optional help text.
/// <see cref="Span"/> is the number of grid columns it spans.
/// </summary>
public sealed record StatChartCard(
    string Title,
    string? Help,
    ChartData Data,
    int Span = 1)
{
    public bool HasHelp => Help is not null;
}
