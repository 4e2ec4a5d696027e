namespace Solnolio.Core.Statistics;

using System.Collections.Generic;

/// <summary>A check and its affected persons.</summary>
public sealed record CheckFigures(StatCheck Check, int Count, IReadOnlyList<PersonFigure> Persons);
