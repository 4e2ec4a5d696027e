/*
 * Holds a person's Guid identifier together with their structured name parts.
 */
using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

public sealed record RecordPerson(
    Guid Id,
    NameParts Name);
