using Solnolio.Core.Places;
using Solnolio.Core.Records;

namespace Solnolio.Core.Statistics;

/// <summary>
/// VeryLongLife is 0. Members are numbered by position, so new checks go at the end.
/// </summary>
public enum StatCheck
{
    VeryLongLife,           // lived past an advanced age
    DiedBeforeBirth,        // dates that run backwards
    YoungParent,            // parent too young at the child's birth
    OldMother,              // mother too old at the child's birth
    BornAfterMotherDied,    // born after the mother is known to have died
    BornLongAfterFatherDied,// the father died long before the birth
}

/// <summary>
/// The byte base keeps each value to one byte. None is 0, the default link.
/// </summary>
public enum StatLink : byte { None, Birth, Adopted, Other }
