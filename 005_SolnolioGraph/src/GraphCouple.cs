using System;
using Solnolio.Core;

namespace Solnolio.Graph;

/// <summary>
/// A partnership as the graph sees it: a couple entity plus the person reached
/// through it (<see langword="null"/> for a single parent).
/// </summary>
public readonly record struct GraphCouple(Guid CoupleId, Guid? PartnerId);
