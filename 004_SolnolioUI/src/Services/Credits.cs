namespace Solnolio.UI.Services
{
    /// <summary>A licence text shipped as a resource, with its title and copyright line.</summary>
    public sealed record LicenceText(string Title, string Resource, string? Copyright = null);

    /// <summary>One credited part: what it is used for, its licence and where it comes from.</summary>
    public sealed record Credit(string Name, string UsedFor, string Licence, string Notice,
                                string Website, string LicenceUrl,
                                IReadOnlyList<LicenceText> Texts, bool DesktopOnly = false);

    /// <summary>A titled group of credits.</summary>
    public sealed record CreditGroup(string Title, string Description, IReadOnlyList<Credit> Credits);
}
