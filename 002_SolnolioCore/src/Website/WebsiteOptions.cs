using Solnolio.Core.Records;

namespace Solnolio.Core.Website;

/// <summary>
/// Everything that varies between two exports of the same file. Deliberately
/// independent of the document settings: a website is someone else's artefact, so a
/// private place's coordinates being left out of it is a question asked afresh each
/// time rather than a setting once.
/// </summary>
public sealed record WebsiteOptions(
    string Title,
    bool ProtectLiving = true,
    WebsiteScope Scope = WebsiteScope.WholeTree,
    Guid? Person = null,
    Guid? Home = null,
    LivingNameForm LivingNames = LivingNameForm.Hidden)
{
    public string? Subtitle { get; init; }
    public string? Welcome { get; init; }
    public string? Rights { get; init; }

    /// <summary>A folder name made from the title that the file system accepts.</summary>
    public string FolderName
    {
        get
        {
            var invalid = new HashSet<char>(Path.GetInvalidFileNameChars());
            var name = new string(Title.Select(c => invalid.Contains(c) || char.IsControl(c) ? '_' : c)
                                       .ToArray())
                .Trim().TrimEnd('.');
            return name.Length > 0 ? name : "website";
        }
    }
}
