/*
 * Settings data with no logic: per-tree collapsed flag with toggled ids, and place search and
 * filter text.
 */
namespace Solnolio.Core.Settings;
public class SavedPlaceTree
{
    public string TreeId { get; set; }
    public bool Collapsed { get; set; }
    public List<Guid> Toggled { get; set; } = [];
}
public class SavedPlaceFilters
{
    public string Search { get; set; }
    public string Filter { get; set; }
}
public class SavedResearchFilters
{
}
