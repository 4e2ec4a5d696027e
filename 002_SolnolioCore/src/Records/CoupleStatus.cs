#nullable enable
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

/// <summary>The state of a relationship.</summary>
public enum CoupleStatus : byte
{
    /// <summary>
    /// Ongoing is 0, so a default status is an ongoing relationship. The byte base holds up to 256
    /// members.
    /// </summary>
    Ongoing,      // the usual case
    Engaged,      // engaged, but not married
    DivorceFiled, // proceedings have begun
    Separated,    // formal separation
    Divorced,     // ended by a divorce
    Annulled,     // ended, as if it had never been
    EndedByDeath, // ended by death while still together
    Ended,        // ended by something else besides death
}
