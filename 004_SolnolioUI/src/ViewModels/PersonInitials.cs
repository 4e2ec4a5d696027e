using Solnolio.Core.Localization;
using Solnolio.Core.Names;

namespace Solnolio.UI.ViewModels;

public sealed partial class PersonText
{
    /// <summary>
    /// The letters a picture shows when there is no photo: the first given name's and the last
    /// surname word's, so "John Paul van Dyke" reads "JD". An empty name gives an empty string.
    /// </summary>
    public static string Initials(NameParts name)
    {
        static string Letter(string? word) =>
            string.IsNullOrEmpty(word) ? "" : char.ToUpperInvariant(word[0]).ToString();
        var given = name.Given?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var surname = name.Surname?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return Letter(given is [var first, ..] ? first : null) + Letter(surname is [.., var last] ? last : null);
    }
}
