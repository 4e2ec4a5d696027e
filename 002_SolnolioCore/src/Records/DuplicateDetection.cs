/*
 * Declares the facts compared between two possibly duplicate people, how strong a suspected pair
 * is, and whether each fact agrees.
 */
#nullable enable
using Solnolio.Core.Names;
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

public enum DuplicateFact { Name, BirthDate, BirthPlace, DeathDate, DeathPlace, Parent, Partner }

/// <summary>How sure the pair is.</summary>
public enum DuplicateStrength { Possible, Likely, Strong }

public enum DuplicateAgreement { Same, Overlaps, Differs }
