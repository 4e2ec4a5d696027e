/*
 * Settings data with no logic: per-tree lists of person ids, plus filter criteria pairing included
 * and excluded sexes, labels and tag ids.
 */
namespace Solnolio.Core.Settings;
public class SavedPeopleList
{
    public string TreeId { get; set; }
    /// <summary>
    /// Lists start empty rather than null.
    /// </summary>
    public List<Guid> Pinned { get; set; } = [];
    public List<Guid> Recent { get; set; } = [];
    public Guid? Me { get; set; }
    public Guid? Home { get; set; }

}
public class SavedPeopleFilter
{
    public List<string> Sexes { get; set; } = [];
    public List<string> Labels { get; set; } = [];
    public List<string> NotLabels { get; set; } = [];

    public List<Guid> Tags { get; set; } = [];
    public List<Guid> NotTags { get; set; } = [];

    public bool AnyTag { get; set; }
    public bool NoTags { get; set; }
}
