using System;
using Solnolio.Core;

namespace Solnolio.Graph;

/// <summary>
/// One relative in a kinship query, with the signed generation delta between
/// the focus person and that relative.
/// </summary>
public readonly record struct GraphRelative(Guid PersonId, int Generations);
