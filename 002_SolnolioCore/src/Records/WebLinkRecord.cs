/*
 * Immutable web link with an id, a required Url, and optional type and label.
 */
using System;

namespace Solnolio.Core.Records;

public sealed record WebLinkRecord(
    Guid Id,
    string Url,
    string? Type,
    string? Label);
