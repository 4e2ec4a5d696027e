/*
 * Declares the order of name parts and a series of truncation levels whose numeric values rise
 * from the full name to a hard cut.
 */
#nullable enable
using Solnolio.Core.Places;
using Solnolio.Core.Records;

namespace Solnolio.Core.Names;

public enum NameOrder { GivenFirst, SurnameFirst }
public enum NameTruncationLevel { Full, TitlesDropped, MiddleNamesAbbreviated, GivenNamesAbbreviated,
    MiddleNamesDropped, FamilyNameShortened, FamilyNameAbbreviated, Initials, HardTruncated }
