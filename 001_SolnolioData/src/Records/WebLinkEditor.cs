using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;

namespace Solnolio.Data.Records;

/// The web link table of any editor page.
internal static class WebLinkEditor
{
    /// Brings the page's links into the submitted list, editing rows that are kept rather than replacing them and
    /// removing the rest. The list is kept in the order its rows arrived, which is the order the page writes them.
    internal static void Sync(ChangeBuilder b, string entityType, Guid entityId, IReadOnlyList<WebLinkInput> links)
    {
        // Only live rows of this entity are matched, so ids from another entity or already deleted
        // ones count as gone.
        var existing = b.FindLive("web_link",
                ("entity_type", entityType), ("entity_id", entityId))
            .ToDictionary(row => Ids.FromBytes((byte[])row["id"]));
        var kept = new HashSet<Guid>();
        // Sort order restarts at zero each save and counts every submitted link, so stored order
        // follows the list exactly.
        var order = 0L;
        foreach (var link in links)
        {
            var url = link.Url.Trim();
            // Both checks throw before any row of this link is written.
            if (url.Length == 0) throw new InvalidOperationException(Solnolio.Core.Localization.Texts.SourceMessages.LinkNeedsAddress);
            if (!WebLinkTypes.All.Contains(link.Type)) throw new InvalidOperationException(Solnolio.Core.Localization.Texts.SourceMessages.NoLinkType(link.Type));

            var row = new Dictionary<string, object?>
            {
                ["url"] = url, ["link_type"] = link.Type,
                ["label"] = EditorText.Clean(link.Label), ["sort_order"] = order++,
            };
            if (link.Id is { } id)
            {
                // A row that has gone since the page was loaded is refused rather than quietly recreated under the
                // same id, which would race anything that deleted it.
                if (!existing.ContainsKey(id)) throw new InvalidOperationException(Solnolio.Core.Localization.Texts.SourceMessages.LinkGone);
                b.Update("web_link", id, row);
                kept.Add(id);
            }
            else
            {
                // Owner columns are set only on insert; updates never move a link to another
                // entity.
                row["entity_type"] = entityType;
                row["entity_id"] = entityId;
                b.Insert("web_link", row);
            }
        }
        // Existing links not named in the list are deleted, so an empty list removes them all.
        foreach (var id in existing.Keys.Where(id => !kept.Contains(id)))
            b.Delete("web_link", id);
    }
}
