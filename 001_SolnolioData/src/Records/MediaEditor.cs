/*
 * Stages writes for media items on a shared ChangeBuilder: creating an item with its first file,
 * editing its facts and how its files are shown, linking items to records and collections,
 * choosing a person's picture, and deleting. Most methods first check that the rows they touch are
 * live and throw InvalidOperationException with a localized message if not. They then queue
 * inserts, updates or deletes on the builder. Every write is paired with AddSubject calls that
 * name the records it affected. Links and collection entries get the next free sort_order, which
 * is the highest live value plus one.
 */
using Solnolio.Core;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;
using Dict = System.Collections.Generic.Dictionary<string, object?>;
using RowDict = System.Collections.Generic.IReadOnlyDictionary<string, object?>;
namespace Solnolio.Data.Records;

/// <summary>Writes for media: identity, files, display, links, chosen person pictures,
/// collections and deletions.</summary>
public static class MediaEditor
{
    /// <summary>What one stored file gives: hash, name, type, size and, where known,
    /// width, height, orientation and EXIF data.</summary>
    public sealed record StoredFile(
        string ContentHash,
        string FileName,
        string MimeType,
        long Size,
        int? Width = null,
        int? Height = null,
        int Orientation = 0,
        string? ExifJson = null);

    /// <summary>A new item with its first file; returns the new media id. The file is
    /// recorded by hash.</summary>
    public static Guid Add(ChangeBuilder b, StoredFile file)
    {
        // The media type comes from the file name alone, and Insert returns the id of the new row,
        // which the file row below points to.
        var mediaId = b.Insert("media", new Dict
        {
            ["media_type"] = MediaTypes.FromFileName(file.FileName),
        });
        // Only quarter turns are kept. A value such as 45 or -90 is stored as 0, which means
        // upright.
        var orientation = file.Orientation is 90 or 180 or 270 ? file.Orientation : 0;
        // A width or height of zero or less is stored as null, so it counts as unknown.
        // Path.GetFileName drops any directory part. sort_order 0 makes this file the item's
        // first, which IsFirstFile relies on.
        b.Insert("media_file", new Dict
        {
            ["media_id"] = mediaId,
            ["content_hash"] = file.ContentHash,
            ["original_filename"] = Path.GetFileName(file.FileName),
            ["mime_type"] = file.MimeType,
            ["width_px"] = file.Width is > 0 ? file.Width : null,
            ["height_px"] = file.Height is > 0 ? file.Height : null,
            ["size_bytes"] = file.Size,
            ["orientation"] = (long)orientation,
            ["exif_data"] = file.ExifJson,
            ["sort_order"] = 0L,
        });
        b.AddSubject("media", mediaId);
        return mediaId;
    }

    /// <summary>Changes the item's facts: title, date, where, notes.</summary>
    public static void Update(ChangeBuilder b, Guid mediaId, MediaInput input, Gazetteer? places = null)
    {
        // The check runs before anything is queued, so a missing or deleted item leaves the
        // builder untouched.
        RequireMedia(b, mediaId);
        // Title and description are overwritten on every call. Date and place change only when the
        // input carries them.
        b.Update("media", mediaId, new Dict
        {
            ["title"] = EditorText.Clean(input.Title),
            ["description"] = EditorText.Clean(input.Description),
        });
        // A null date leaves the stored date as it is.
        if (input.Date is { } d)
        {
            b.SetDate("media", mediaId, d);
        }
        if (input.Place is { } place)
        {
            // place_id is always rewritten with the text. It is null when the cleaned text is
            // empty, when there is no reading, or when no gazetteer was passed, so a new text
            // never keeps an id resolved for an old one.
            b.Update("media", mediaId, "place_recorded", EditorText.Clean(place));
            b.Update("media", mediaId, "place_id",
                EditorText.Clean(place) is null || input.PlaceReading is not { } reading || places is null
                    ? null
                    : PlaceEditor.Resolve(b, reading, places));
        }
        b.AddSubject("media", mediaId);
    }

    /// <summary>How one file is shown; the original bytes never change. A turn of the
    /// item's first file carries the regions chosen on its links with it, so the same
    /// part of the picture stays chosen.</summary>
    public static void SetDisplay(ChangeBuilder b, MediaDisplayInput input)
    {
        // The file row is read by its own id. A missing or soft-deleted row throws FileGone before
        // any write.
        var current = b.Get("media_file", input.FileId);
        if (current is null || current["deleted_at"] is not null)
        {
            throw new InvalidOperationException(Texts.MediaMessages.FileGone);
        }
        // Ids are stored as raw bytes and converted back to a Guid here.
        var mediaId = Ids.FromBytes((byte[])current["media_id"]!);
        RequireMedia(b, mediaId);

        var display = input.Display.Normalized();
        // The turn must be taken against the stored orientation before the update below overwrites
        // it. For example, going from 270 to 90 gives -180.
        var turn = display.Orientation - (long)current["orientation"]!;
        // A turn of 0 or a whole 360 moves nothing. Only a turn of the item's first file moves
        // link regions, because those regions are taken on that file.
        if (turn % 360 != 0 && IsFirstFile(b, mediaId, input.FileId))
        {
            // Links to every kind of record are covered, because a region chosen on any of them
            // refers to this picture.
            foreach (var link in b.FindLive("media_ref", "media_id", mediaId))
            {
                // Links without a full region are left alone.
                if (Region(link) is not { } crop)
                {
                    continue;
                }
                var turned = crop.TurnedBy((int)turn);
                b.Update("media_ref", link["id"], new Dict
                {
                    ["crop_x"] = turned.X,
                    ["crop_y"] = turned.Y,
                    ["crop_width"] = turned.Width,
                    ["crop_height"] = turned.Height,
                });
                // The linked record is marked too, since the part of the picture it shows has
                // changed.
                b.AddSubject((string)link["entity_type"]!, Ids.FromBytes((byte[])link["entity_id"]!));
            }
        }

        // Every display column is written. A null crop clears a crop that was stored before.
        b.Update("media_file", input.FileId, new Dict
        {
            ["orientation"] = (long)display.Orientation,
            ["rotation_fine"] = display.FineRotation,
            ["crop_x"] = display.Crop?.X,
            ["crop_y"] = display.Crop?.Y,
            ["crop_width"] = display.Crop?.Width,
            ["crop_height"] = display.Crop?.Height,
            ["tone"] = PictureTones.Code(display.Tone),
            ["brightness"] = display.Brightness,
            ["contrast"] = display.Contrast,
        });
        b.AddSubject("media", mediaId);
    }

    /// <summary>Sets brightness and contrast on each given file.</summary>
    public static void SetLevels(ChangeBuilder b, IReadOnlyCollection<MediaLevelsInput> files)
    {
        // Files are checked and written one at a time, so when a later file is gone, the updates
        // for earlier files are already queued on the builder when the exception is thrown.
        foreach (var input in files)
        {
            var current = b.Get("media_file", input.FileId);
            if (current is null || current["deleted_at"] is not null)
            {
                throw new InvalidOperationException(Texts.MediaMessages.FileGone);
            }
            var mediaId = Ids.FromBytes((byte[])current["media_id"]!);
            RequireMedia(b, mediaId);

            // A throwaway MediaDisplay with no turn and no crop is built only so that Normalized
            // applies its rules to brightness and contrast. Only those two values are written.
            var levels = new MediaDisplay(0, 0, null, Brightness: input.Brightness, Contrast: input.Contrast).Normalized();
            b.Update("media_file", input.FileId, new Dict
            {
                ["brightness"] = levels.Brightness,
                ["contrast"] = levels.Contrast,
            });
            b.AddSubject("media", mediaId);
        }
    }

    /// <summary>The same tone on every file of each given item.</summary>
    public static void SetTone(ChangeBuilder b, IReadOnlyCollection<Guid> mediaIds, PictureTone tone)
    {
        // The tone code is computed once and shared by every file.
        var code = PictureTones.Code(tone);
        // Duplicate ids are handled once. An empty list queues nothing.
        foreach (var mediaId in mediaIds.Distinct())
        {
            RequireMedia(b, mediaId);
            // Deleted files keep their old tone.
            foreach (var file in b.FindLive("media_file", "media_id", mediaId))
            {
                b.Update("media_file", file["id"], "tone", code);
            }
            b.AddSubject("media", mediaId);
        }
    }

    /// <summary>Bulk classification: each chosen fact, where it is filled in, on every
    /// one of several items. A place is kept as written and its resolved place cleared.</summary>
    public static void UpdateMany(ChangeBuilder b, IReadOnlyCollection<Guid> mediaIds, MediaBatchInput input)
    {
        // The inputs are cleaned once, outside the loop. A field that cleans to null is skipped
        // for every item.
        var place = EditorText.Clean(input.Place);
        var description = EditorText.Clean(input.Description);
        // An empty date counts as not given, so it never clears stored dates.
        var date = input.Date is { IsEmpty: false } ? input.Date : null;
        foreach (var mediaId in mediaIds.Distinct())
        {
            RequireMedia(b, mediaId);
            if (date is not null)
            {
                b.SetDate("media", mediaId, date);
            }
            if (place is not null)
            {
                b.Update("media", mediaId, "place_recorded", place);
                b.Update("media", mediaId, "place_id", null);
            }
            if (description is not null)
            {
                b.Update("media", mediaId, "description", description);
            }
            b.AddSubject("media", mediaId);
        }
    }

    /// <summary>Links many items to several records at once. Already-linked pairs are
    /// skipped, everything else lands after the last link. Returns how many links were added.</summary>
    public static int Link(ChangeBuilder b, IReadOnlyCollection<Guid> mediaIds, IEnumerable<MediaLinkTarget> targets)
        => targets.Distinct().Sum(target => Link(b, mediaIds, target));

    /// <summary>Links many items to one record at once.</summary>
    public static int Link(ChangeBuilder b, IReadOnlyCollection<Guid> mediaIds, MediaLinkTarget target)
    {
        // Only record types listed in MediaLinkTypes.All may hold media. Any other type throws
        // ArgumentException before anything is read.
        if (!MediaLinkTypes.All.Contains(target.EntityType))
        {
            throw new ArgumentException(
                $"Media cannot be linked to '{target.EntityType}'.", nameof(target));
        }
        if (!RecordDeletion.IsLive(b, target.EntityType, target.EntityId))
        {
            throw new InvalidOperationException(Texts.MediaMessages.RecordGone);
        }

        // These are the target's current live links. They give both the items already linked and
        // the last sort order.
        var linked = b.FindLive("media_ref", new[]
        {
            ("entity_type", (object?)target.EntityType),
            ("entity_id", target.EntityId),
        });
        // Because the set also takes each newly added id, an item listed twice in mediaIds is
        // linked only once.
        var already = linked.Select(r => Ids.FromBytes((byte[])r["media_id"]!)).ToHashSet();
        // With live sort orders 0, 2 and 5, the first new link gets 6. With no links it gets 0.
        var next = linked.Count == 0 ? 0L : linked.Max(r => (long)r["sort_order"]!) + 1;

        var added = 0;
        foreach (var mediaId in mediaIds)
        {
            // The liveness check comes before the duplicate check, so a deleted item throws even
            // when it is already linked.
            RequireMedia(b, mediaId);
            if (!already.Add(mediaId))
            {
                continue;
            }
            b.Insert("media_ref", new Dict
            {
                ["media_id"] = mediaId,
                ["entity_type"] = target.EntityType,
                ["entity_id"] = target.EntityId,
                ["sort_order"] = next++,
            });
            b.AddSubject("media", mediaId);
            added++;
        }
        // The target is marked only when at least one link was added.
        if (added > 0)
        {
            b.AddSubject(target.EntityType, target.EntityId);
        }
        return added;
    }

    /// <summary>A record's links become exactly the given items: missing ones are
    /// added, the others unlinked.</summary>
    public static void SyncLinks(ChangeBuilder b, MediaLinkTarget target, IReadOnlyList<Guid> mediaIds)
    {
        // The set is only for lookups. The list order still decides the sort order of the links
        // that get added.
        var keep = mediaIds.ToHashSet();
        foreach (var link in b.FindLive("media_ref", new[]
        {
            ("entity_type", (object?)target.EntityType),
            ("entity_id", target.EntityId),
        }))
        {
            // A live link whose item is not in the list is removed through Unlink, which also
            // marks both sides.
            if (!keep.Contains(Ids.FromBytes((byte[])link["media_id"]!)))
            {
                Unlink(b, Ids.FromBytes((byte[])link["id"]!));
            }
        }
        // Link validates the target and skips items that are still linked. The unlinks above are
        // already queued by the time it runs.
        Link(b, mediaIds.Distinct().ToList(), target);
    }

    /// <summary>
    /// Soft-removes one link by its id. A missing or already deleted link throws LinkGone. The item
    /// and the linked record are both marked before the delete is queued.
    /// </summary>
    public static void Unlink(ChangeBuilder b, Guid linkId)
    {
        var link = b.Get("media_ref", linkId);
        if (link is null || link["deleted_at"] is not null)
        {
            throw new InvalidOperationException(Texts.MediaMessages.LinkGone);
        }
        b.AddSubject("media", Ids.FromBytes((byte[])link["media_id"]!));
        b.AddSubject((string)link["entity_type"]!, Ids.FromBytes((byte[])link["entity_id"]!));
        b.Delete("media_ref", linkId);
    }

    /// <summary>Whether the file is the item's first, by sort order and then creation time.</summary>
    private static bool IsFirstFile(ChangeBuilder b, Guid mediaId, Guid fileId)
    {
        // Only live files count. Files with the same sort_order are ordered by created_at.
        var first = b.FindLive("media_file", "media_id", mediaId)
            .OrderBy(f => (long)f["sort_order"]!)
            .ThenBy(f => (long)f["created_at"]!)
            .FirstOrDefault();
        // An item with no live files has no first file, so the answer is false.
        return first is not null && Ids.FromBytes((byte[])first["id"]!) == fileId;
    }

    /// <summary>The region stored on a link, when it holds all four values.</summary>
    private static MediaCrop? Region(RowDict link)
        => link["crop_x"] is double x && link["crop_y"] is double y
            && link["crop_width"] is double w && link["crop_height"] is double h
                ? new MediaCrop(x, y, w, h)
                : null;

    /// <summary>A person's chosen picture: this item's link becomes the primary one,
    /// with the chosen part of the picture if any; every other primary link of the
    /// person clears first.</summary>
    public static void SetPersonPicture(ChangeBuilder b, Guid mediaId, Guid personId, MediaCrop? region)
    {
        RequireMedia(b, mediaId);
        if (!RecordDeletion.IsLive(b, "person", personId))
        {
            throw new InvalidOperationException(Texts.MediaMessages.PersonGone);
        }

        // The region is clamped before it is stored. A null region stays null and clears any crop
        // on the link.
        var crop = region?.Clamped();
        // These values serve both paths below. The link fields are added only when a new link has
        // to be inserted.
        Dictionary<string, object?> values = new()
        {
            ["is_primary"] = 1L,
            ["crop_x"] = crop?.X,
            ["crop_y"] = crop?.Y,
            ["crop_width"] = crop?.Width,
            ["crop_height"] = crop?.Height,
        };
        var links = b.FindLive("media_ref", new[]
        {
            ("entity_type", (object?)"person"),
            ("entity_id", personId),
        });
        // This holds the id of the link between this item and the person, if there is one.
        object? own = null;
        foreach (var link in links)
        {
            // If the item is linked to the person more than once, the last link found is the one
            // updated.
            if (Ids.FromBytes((byte[])link["media_id"]!) == mediaId)
            {
                own = link["id"];
            }
            else if ((long)link["is_primary"]! == 1)
            {
                // Other primary links are demoted, which leaves at most one primary among the
                // links seen here.
                b.Update("media_ref", link["id"], "is_primary", 0L);
            }
        }

        if (own is null)
        {
            values["media_id"] = mediaId;
            values["entity_type"] = "person";
            values["entity_id"] = personId;
            // The new link goes after the person's last live link. For example, orders 1 and 4
            // give 5.
            values["sort_order"] = links.Count == 0 ? 0L : links.Max(r => (long)r["sort_order"]!) + 1;
            b.Insert("media_ref", values);
        }
        else
        {
            // An existing link keeps its place and its other fields. Only its primary flag and
            // region change.
            b.Update("media_ref", own, values);
        }
        b.AddSubject("media", mediaId);
        b.AddSubject("person", personId);
    }

    /// <summary>Clears the person's chosen picture; their links stay.</summary>
    public static void ClearPersonPicture(ChangeBuilder b, Guid personId)
    {
        foreach (var link in b.FindLive("media_ref", new[]
        {
            ("entity_type", (object?)"person"),
            ("entity_id", personId),
        }))
        {
            // Nothing is marked when the person has no primary link.
            if ((long)link["is_primary"]! == 1)
            {
                b.Update("media_ref", link["id"], "is_primary", 0L);
                b.AddSubject("media", Ids.FromBytes((byte[])link["media_id"]!));
                b.AddSubject("person", personId);
            }
        }
    }

    /// <summary>
    /// Adds items to a media collection after CollectionEditor.RequireCollection accepts it. Items
    /// already in the collection, and repeated ids, are skipped. New entries follow the highest
    /// live sort_order. Returns how many entries were added.
    /// </summary>
    public static int AddToCollection(ChangeBuilder b, IReadOnlyCollection<Guid> mediaIds, Guid collectionId)
    {
        CollectionEditor.RequireCollection(b, collectionId, "media");
        var existing = b.FindLive("collection_item", "collection_id", collectionId);
        // Items already in the collection are matched by entity_id, and the set also absorbs
        // repeats within mediaIds.
        var already = existing.Select(i => Ids.FromBytes((byte[])i["entity_id"]!)).ToHashSet();
        var next = existing.Count == 0 ? 0L : existing.Max(i => (long)i["sort_order"]!) + 1;

        var added = 0;
        foreach (var mediaId in mediaIds)
        {
            RequireMedia(b, mediaId);
            if (!already.Add(mediaId))
            {
                continue;
            }
            b.Insert("collection_item", new Dict
            {
                ["collection_id"] = collectionId,
                ["entity_type"] = "media",
                ["entity_id"] = mediaId,
                ["sort_order"] = next++,
            });
            b.AddSubject("media", mediaId);
            added++;
        }
        if (added > 0)
        {
            b.AddSubject("collection", collectionId);
        }
        return added;
    }

    /// <summary>
    /// Soft-removes the collection's live entries for the given items and returns how many were
    /// removed. Ids that are not in the collection are ignored. Items are not checked for liveness,
    /// so entries for deleted items can still be removed.
    /// </summary>
    public static int RemoveFromCollection(
        ChangeBuilder b,
        IReadOnlyCollection<Guid> mediaIds,
        Guid collectionId)
    {
        CollectionEditor.RequireCollection(b, collectionId, "media");
        var keep = mediaIds.ToHashSet();
        var removed = 0;
        foreach (var item in b.FindLive("collection_item", "collection_id", collectionId))
        {
            var mediaId = Ids.FromBytes((byte[])item["entity_id"]!);
            if (!keep.Contains(mediaId))
            {
                continue;
            }
            b.Delete("collection_item", item["id"]);
            b.AddSubject("media", mediaId);
            removed++;
        }
        if (removed > 0)
        {
            b.AddSubject("collection", collectionId);
        }
        return removed;
    }

    /// <summary>Media's own remove: links, collection entries, the files and the record.</summary>
    public static void Delete(ChangeBuilder b, Guid mediaId)
    {
        // Links, collection entries and files are removed before the record itself. Each linked
        // record and collection is marked before its row is deleted.
        RequireMedia(b, mediaId);
        foreach (var link in b.FindLive("media_ref", "media_id", mediaId))
        {
            b.AddSubject((string)link["entity_type"]!, Ids.FromBytes((byte[])link["entity_id"]!));
            b.Delete("media_ref", link["id"]);
        }
        foreach (var item in b.FindLive("collection_item",
            new[] { ("entity_type", (object?)"media"), ("entity_id", mediaId) }))
        {
            b.AddSubject("collection", Ids.FromBytes((byte[])item["collection_id"]!));
            b.Delete("collection_item", item["id"]);
        }
        foreach (var file in b.FindLive("media_file", "media_id", mediaId))
        {
            b.Delete("media_file", file["id"]);
        }
        b.AddSubject("media", mediaId);
        // RecordDeletion.DeleteRecord removes the media row itself, after everything that points
        // to it has been removed.
        RecordDeletion.DeleteRecord(b, "media", mediaId);
    }

    /// <summary>
    /// The shared guard for every path that needs a live item. It throws ItemGone when
    /// RecordDeletion.IsLive reports the item missing or deleted.
    /// </summary>
    private static void RequireMedia(ChangeBuilder b, Guid mediaId)
    {
        if (!RecordDeletion.IsLive(b, "media", mediaId))
        {
            throw new InvalidOperationException(Texts.MediaMessages.ItemGone);
        }
    }
}
