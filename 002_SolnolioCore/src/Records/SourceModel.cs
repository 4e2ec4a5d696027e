using Solnolio.Core.Maps;

namespace Solnolio.Core.Records;

/// <summary>
/// Title is 0. Inserting a field earlier shifts later values.
/// </summary>
public enum SourceField
{ Title, Abbreviation, Author, Publication, Publisher, Type, Classification, Agency }

/// <summary>Which kind of item is in the tree but no longer pointed at by anything.</summary>
public enum UnusedKind { Source, Citation, Media, Repository, Collection }
