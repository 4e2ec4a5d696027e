#nullable enable
using Solnolio.Core.Records;

namespace Solnolio.Core.Places;

/// <summary>
/// Own is 0, the default language choice.
/// </summary>
public enum PlaceLanguage { Own, English, App }

/// <summary>Which name of a place we have.</summary>
public enum NameMatch { Current, Former, Other, Loose }

/// <summary>
/// Place is 0 and is the default source.
/// </summary>
public enum LocationSource { Place, Jurisdiction, Name }

/// <summary>
/// NoDate is 0, so an unset gap kind reads as NoDate.
/// </summary>
public enum HistoricalGapKind { NoDate, SpansChange, NotKnown, Ambiguous }

/// <summary>Tells whether a place form is the current one, a recorded one, or old.</summary>
public enum PlaceForm { Modern, Recorded, Historical }
