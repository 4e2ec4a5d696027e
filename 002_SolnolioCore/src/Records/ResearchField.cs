/*
 * Declares the five research fields: date, place, value and two name parts.
 */
#nullable enable
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

public enum ResearchField { Date, Place, Value, GivenName, Surname }
