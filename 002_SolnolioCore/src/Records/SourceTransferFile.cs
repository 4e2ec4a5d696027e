using System.Text.Json;
using System.Text.Json.Serialization;

namespace Solnolio.Core.Records;

/// <summary>
/// Sources, the repositories that hold them and the collections they are filed in, carried
/// between trees as <c>solnolio-sources</c> JSON. Ids are the ones the sources had where they
/// were written; collections and holdings refer to sources and repositories by them.
/// </summary>
public sealed class SourceTransferFile
{
    [JsonRequired] public string Format { get; set; } = "solnolio-sources";
    public int Version { get; set; } = 1;
    public List<SourceTransferSource> Sources { get; set; } = new();
    public List<SourceTransferRepository> Repositories { get; set; } = new();
    public List<SourceTransferCollection> Collections { get; set; } = new();

    public static SourceTransferFile Read(Stream stream)
    {
        SourceTransferFile? file;
        try
        {
            file = JsonSerializer.Deserialize(stream, SourceTransferJsonContext.Default.SourceTransferFile);
        }
        catch (JsonException ex)
        {
            throw new InvalidDataException("Not a file of sources.", ex);
        }
        // A missing or differing format, or a later version, is refused rather than read in part.
        if (file is null || file.Format != "solnolio-sources" || file.Version > 1)
            throw new InvalidDataException("Not a file of sources this version reads.");
        file.Sources ??= new();
        file.Repositories ??= new();
        file.Collections ??= new();
        return file;
    }

    public void Write(Stream stream) =>
        JsonSerializer.Serialize(stream, this, SourceTransferJsonContext.Default.SourceTransferFile);
}

public sealed class SourceTransferSource
{
    public Guid Id { get; set; }
    public string Title { get; set; } = "";
    public string? Abbreviation { get; set; }
    public string? Author { get; set; }
    public string? Publication { get; set; }
    public string? Publisher { get; set; }
    public string? Type { get; set; }
    public string? Classification { get; set; }
    public string? Agency { get; set; }
    public List<SourceTransferHolding>? Holdings { get; set; }
    public List<SourceTransferLink>? Links { get; set; }
    public List<SourceTransferNote>? Notes { get; set; }
    public List<SourceTransferCoverage> Coverage { get; set; } = new();
}

/// <summary>Where a repository keeps the source: its call number and medium.</summary>
public sealed class SourceTransferHolding
{
    public Guid Repository { get; set; }
    public string? CallNumber { get; set; }
    public string? Medium { get; set; }
    public string? MediumPhrase { get; set; }
}

/// <summary>The events, dates and place a source covers.</summary>
public sealed class SourceTransferCoverage
{
    public List<string> EventTypes { get; set; } = new();
    public string? Date { get; set; }
    public string? DatePhrase { get; set; }
    public string? Place { get; set; }
}

public sealed class SourceTransferNote
{
    public string? Text { get; set; }
    public string? Type { get; set; }
    public string? Format { get; set; }
    public string? Language { get; set; }
}

public sealed class SourceTransferLink
{
    public string Url { get; set; } = "";
    public string Type { get; set; } = "other";
    public string? Label { get; set; }
}

public sealed class SourceTransferRepository
{
    public Guid Id { get; set; }
    public string Name { get; set; } = "";
    public string? Type { get; set; }
    public string? Address { get; set; }
    public string? Phone { get; set; }
    public string? Email { get; set; }
    public string? Description { get; set; }
    public List<SourceTransferLink>? Links { get; set; }
}

/// <summary>A named collection and the ids of the sources filed in it.</summary>
public sealed class SourceTransferCollection
{
    public string Name { get; set; } = "";
    public string? Description { get; set; }
    public List<Guid>? Sources { get; set; }
}

/// <summary>What an import added: new sources, sources already there, new repositories, and the collections made and reused.</summary>
public sealed record SourceImportResult(int Added, int Existing, int RepositoriesAdded,
    IReadOnlyList<string> CollectionsAdded, IReadOnlyList<string> CollectionsJoined);

/// <summary>What an export wrote: the sources, and how many private ones it left out.</summary>
public sealed record SourceExportResult(int Sources, int Private);
