using System.Collections.Immutable;

namespace Solnolio.Core.Records;

/// <summary>
/// Innsenderen av fila — én i hele treet.
/// </summary>
public sealed record SubmitterInfo(
    string? Name, string? Address = null, string? Email = null, string? Phone = null)
{
    /// <summary>
    /// Address and Phone are re-declared get-only, so a with-expression cannot change them, while
    /// Name and Email can still be changed.
    /// </summary>
    public string? Address { get; } = Address;
    public string? Phone { get; } = Phone;
}

/// <summary>
/// Nøkkelopplysningene om ett arkiv — én slik post i hele treet.
/// </summary>
public sealed record TreeInfo(SubmitterInfo Submitter, string? Language, string? Copyright)
{
    public string? Language { get; } = Language;
    public string? Copyright { get; } = Copyright;

    /// <summary>
    /// Empty holds a null Submitter despite the non-nullable type, so callers reading
    /// Empty.Submitter must allow for null.
    /// </summary>
    public static TreeInfo Empty { get; } = new(null!, null, null);
}
