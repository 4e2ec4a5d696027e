namespace Solnolio.Core.Names;

/// <summary>
/// A prospective parent for a guessed patronymic: the name, and where known the birth year and the father's name.
/// </summary>
public sealed record SurnameParent(NameParts Name, int? BirthYear = null, NameParts? FatherName = null);
