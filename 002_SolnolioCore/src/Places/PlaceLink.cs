/*
 * One step of a place chain: a printed name and an optional polity pack reference.
 */
using Solnolio.Core.Places.Packs;


namespace Solnolio.Core.Places;


/// <summary>
/// Without a Ref, Modern prints Name as is; a country Ref ends the chain.
/// </summary>
public sealed record PlaceLink(string Name, PackRef? Ref);
