/*
 * Two mutable property bags hold saved filter choices (search text, selection lists, flags, ids).
 * They have no logic or defaults, so their string and list properties stay null until assigned.
 */
namespace Solnolio.Core.Settings;

public class SavedResearchFilters
{
    public string Search { get; set; }
    public List<string> Statuses { get; set; }
    public List<string> Priorities { get; set; }
    public bool OnlyPersons { get; set; }
}

public class SavedSourceFilters
{
    public string Search { get; set; }
    public List<string> Types { get; set; }
    public bool NoType { get; set; }
    public Guid? RepositoryId { get; set; }
    public bool NoRepository { get; set; }
    public Guid? CollectionId { get; set; }
    public bool NoCollection { get; set; }
    /// <summary>
    /// Years are stored as text; nothing here parses them or checks their order.
    /// </summary>
    public string FromYear { get; set; }
    public string ToYear { get; set; }
    public Guid? SourceId { get; set; }
    public string SourceText { get; set; }
    public bool OnlyPersons { get; set; }
}
