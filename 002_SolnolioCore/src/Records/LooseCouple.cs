/*
 * Value record pairing a couple id with one partner id.
 */
namespace Solnolio.Core.Records;

public sealed record LooseCouple(Guid CoupleId, Guid PartnerId);
