using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>Which rows the people list shows.</summary>
public enum PeopleFilterState { Off, Has, HasNot }
/// <summary>
/// Living is 0. Members are numbered by position.
/// </summary>
public enum PeopleLabel { Living, Private, Locked }
