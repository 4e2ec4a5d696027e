/*
 * Declares why a merge can be refused, how each pair of events is kept or combined, how the events
 * match, and which role a link has.
 */
using System.Text.Json;
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

public enum MergeRefusal { None, Ancestor, Partners, Locked }
public enum MergeEventAction { Combine, KeepBothPreferKeep, KeepBothPreferOther, OnlyKeep, OnlyOther }
public enum MergeEventMatch { Same, Agrees, Differs, OnlyKeep, OnlyOther }
public enum MergeRole { Parent, Child, Partner }
