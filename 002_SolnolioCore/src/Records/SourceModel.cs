using Solnolio.Core.Maps;

namespace Solnolio.Core.Records;

/// <summary>Which kind of item is in the tree but no longer pointed at by anything.</summary>
public enum UnusedKind { Source, Citation, Media, Repository, Collection }
