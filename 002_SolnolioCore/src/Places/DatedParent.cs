namespace Solnolio.Core.Places;

/// <summary>One parent, with the years those relations ran — both ends often unknown.</summary>
public sealed record DatedParent(Guid ParentId, int? From, int? To);
