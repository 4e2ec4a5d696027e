namespace Solnolio.Core.Names;

/// <summary>
/// One sibling entered in the surname wizard's "family" step.
/// <see cref="BirthYear"/> is optional.
/// </summary>
/// <param name="Name">
/// The sibling's name, parsed into <see cref="NameParts"/>.
/// </param>
/// <param name="Sex">
/// The dialog's "Sex" column as entered, or <c>null</c> when no sex
/// was recorded.
/// </param>
/// <param name="BirthYear">
/// Year of birth, or <c>null</c>.
/// </param>
public sealed record SurnameSibling(NameParts Name, string? Sex, int? BirthYear = null);
