using System.Globalization;

using Solnolio.Core;
using Solnolio.Core.Dates;
using Solnolio.Core.Maps;
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;
using Solnolio.Data.Changes;

namespace Solnolio.Data.Records;

/// <summary>
/// Edits the user's place tree: the places of their own, and the links they make from those to the shared
/// places of a gazetteer. Writes inside a change being built, like the other editors here.
/// </summary>
public static class PlaceEditor
{
    private static readonly (string Table, string? Unique)[] ReferenceTables =
    [
        ("citation_ref", "citation_id"), ("note_ref", "note_id"), ("media_ref", "media_id"),
        ("tag_ref", "tag_id"), ("research_task_ref", "task_id"), ("favorite", "member_id"),
        ("identifier", null), ("web_link", null), ("gedcom_extra", null),
    ];

    private static readonly string[] PlaceColumns = ["event", "media", "source_event", "historical_event"];

    /// <summary>
    /// Resolves a place from a reading to the place it names, creating what is not there. The parts are
    /// walked from the top of the chain down: a part with a reference is linked to the shared place, any
    /// other is found or made by name under the place above it. The empty line names nothing.
    /// </summary>
    public static Guid? Resolve(ChangeBuilder b, PlaceReading reading, Gazetteer places)
    {
        Guid? parent = null;
        // Parts run from last to first, so the chain is read with its top place last; each step
        // makes the place just resolved the parent of the next. An empty reading never enters the
        // loop and yields null.
        for (int i = reading.Parts.Count - 1; i >= 0; i--)
        {
            PlacePart part = reading.Parts[i];
            // A part with a reference ignores the parent built so far: the shared place brings its
            // own chain of parents through Ensure.
            parent = part.Ref is { } reference ? Ensure(b, reference, places) : Own(b, part.Name, parent);
        }
        return parent;
    }

    /// <summary>
    /// Resolves a shared place reference to the user's place -- the one already linked to it if there is
    /// one, otherwise one made for it (and for the places above it).
    /// </summary>
    public static Guid Ensure(ChangeBuilder b, PackRef reference, Gazetteer places)
    {
        if (Linked(b, reference) is { } linked) { return linked; }

        var target = Target.Of(reference, places);
        // Parents are ensured before the place itself, recursively up to the country, so a new row
        // always has its parent's id to point at.
        var parent = target.Parent is { } anchor ? Ensure(b, anchor, places) : (Guid?)null;

        // A place of their own the user has kept under the same name, short of its reference: the one they
        // have, rather than a second, unlinked, indistinguishable from it. Only among the places that are
        // not already linked to somewhere.
        var names = target.Names.Select(PlaceNames.Fold).ToHashSet(StringComparer.Ordinal);
        // Only unlinked children are taken over; a child already linked to another shared place
        // under the same name is left alone, so no place ever carries two references.
        if (Children(b, parent).FirstOrDefault(c =>
            c["pack_ref"] is null && names.Contains(PlaceNames.Fold((string)c["name"]))) is { } own)
        {
            Guid id = Ids.FromBytes((byte[])own["id"]);
            Take(b, id, target);
            return id;
        }

        return b.Insert("place", new Dictionary<string, object?>
        {
            ["name"] = target.Name,
            ["parent_id"] = parent,
            ["place_type"] = target.Type,
            ["country_code"] = target.CountryCode,
            ["latitude"] = target.Latitude,
            ["longitude"] = target.Longitude,
            ["pack_ref"] = reference.ToString(),
        });
    }

    /// <summary>
    /// Links a place of the user's to a shared place, keeping what is already known about it. When another
    /// place of the user's is already linked to that shared place, the two are merged into that one.
    /// </summary>
    public static Guid Link(ChangeBuilder b, Guid placeId, PackRef reference, Gazetteer places)
    {
        var row = RequirePlace(b, placeId);
        var target = Target.Of(reference, places);

        // When the place itself is the one already linked, nothing is merged and it is taken again
        // below, refreshing its name, type and country from the gazetteer.
        if (Linked(b, reference) is { } existing && existing != placeId)
        {
            // Already linked elsewhere: this place is merged into the linked one.
            Merge(b, keepId: existing, otherId: placeId);
            return existing;
        }

        // Take comes before the parent is worked out, so the old name is kept as a variant before
        // anything else renames it.
        Take(b, placeId, target);

        // The parent the gazetteer gives: the current parent is linked to it when it is an unlinked place
        // of the user's under one of its names, otherwise the shared parent is found or made.
        Guid? newParent = null;
        if (target.Parent is { } above)
        {
            // The stored parent id is a byte array in the row; anything else, including null,
            // counts as no parent.
            Guid? current = row["parent_id"] is byte[] bytes ? Ids.FromBytes(bytes) : null;
            var above_names = PlaceEditor.Target.Of(above, places).Names.Select(PlaceNames.Fold).ToHashSet(StringComparer.Ordinal);
            // The current parent is linked in place rather than replaced when it is an unlinked
            // place under one of the shared parent's names, so records already under it stay where
            // they are. The recursion climbs one level each time and stops at the country, whose
            // target has no parent.
            newParent = current is Guid c1 && b.Get("place", c1) is { } c &&
                c["pack_ref"] is null && above_names.Contains(PlaceNames.Fold((string)c["name"]))
                    ? Link(b, c1, above, places)
                    : Ensure(b, above, places);
        }
        // With no parent from the gazetteer the place becomes a top-level place, whatever parent
        // it had.
        b.Update("place", placeId, "parent_id", newParent);

        b.AddSubject("place", placeId);
        return placeId;
    }

    /// <summary>
    /// Puts a place of the user's own under the shared place at <paramref name="parent" />. A place linked
    /// to the gazetteer keeps the gazetteer's parent and cannot be moved.
    /// </summary>
    public static void MoveUnder(ChangeBuilder b, Guid placeId, PackRef parent, Gazetteer places)
    {
        var row = RequirePlace(b, placeId);
        // A linked place's parent comes from the gazetteer; moving it here would be undone or
        // contradicted the next time it is linked.
        if (row["pack_ref"] is not null)
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorReferenceParent(row["name"]));
        }

        // The parent is ensured first, so the cycle check below compares against the real row id,
        // including one just made.
        var parentId = Ensure(b, parent, places);
        // Stops a place being put under itself or under one of its own descendants, which would
        // make a loop in the tree.
        if (parentId == placeId || IsWithin(b, parentId, placeId))
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorWithinItself);
        }

        b.Update("place", placeId, "parent_id", parentId);
        b.AddSubject("place", placeId);
    }

    /// <summary>
    /// Adds the places a list names, each under the shared place it says it lies within (or the country).
    /// A place already there by id is counted and left alone; an unlinked place of the user's with one of
    /// its names under that parent is filled in with what the list has more of; any other is made. The
    /// list's other names are added to the place as translations.
    /// </summary>
    public static PlaceListImportResult AddList(ChangeBuilder b, PlaceListFile list, Gazetteer places)
    {
        int added = 0, existing = 0;
        var country = Countries.Find(list.Country)
            ?? throw new InvalidOperationException($"There is no country '{list.Country}'.");
        var anchor = new PackRef(country.Iso, null);

        // The user's own places under each parent by name, leaving out the places the list itself names.
        var byParent = new Dictionary<Guid, Dictionary<string, Guid>>();
        // Ids the list itself gives are left out of name matching below, so one listed place is
        // never filled in as another listed place.
        var listed = list.Places.Select(p => p.Id).ToHashSet();

        foreach (var place in list.Places)
        {
            string name = EditorText.Clean(place.Name)
                ?? throw new InvalidDataException($"A place in the list {list.Kind}-{list.Country} has no name.");
            // A live row with the list's id means this list, or an earlier run of it, already
            // added the place; it is counted and left unchanged. A deleted row with that id does
            // not count.
            if (b.Get("place", place.Id) is { } atAlready && atAlready["deleted_at"] is null)
            {
                existing++;
                continue;
            }
            // The list's other names for the place, each with its language.
            var names = place.Names
                .Select(n => (Name: EditorText.Clean(n.Name), Language: n.Language))
                .Where(n => n.Name is not null)
                .ToList();

            // A place whose 'within' names no known division, or none at all, goes under the
            // country.
            var parent = Ensure(b, Today(PackRef.Parse(place.Within), places) ?? anchor, places);

            // The name lookup for each parent is built once and cached; places added in this run
            // are not in it, so two list entries with the same name under one parent both become
            // new places.
            if (!byParent.TryGetValue(parent, out var own))
            {
                own = OwnPlacesByName(b, parent);
                byParent[parent] = own;
            }
            // The main name is tried first, then the other names in list order; the first live,
            // unlisted own place found wins. Guid.Empty from GetValueOrDefault means no match.
            var at = names.Select(n => n.Name!).Prepend(name).Select(n => own.GetValueOrDefault(PlaceNames.Fold(n)))
                .FirstOrDefault(id => id != Guid.Empty && !listed.Contains(id));
            Guid placeId;
            if (at != Guid.Empty)
            {
                placeId = at;
                var row = b.Get("place", placeId)!;
                // Only what the user's place lacks is filled in: its kind when empty, and
                // coordinates only when it has neither of the two.
                if (row["place_type"] is null) { b.Update("place", placeId, "place_type", list.Kind); }
                if (row["latitude"] is null && row["longitude"] is null)
                {
                    WriteCoordinates(b, placeId, place.Latitude, place.Longitude);
                }
                b.AddSubject("place", placeId);
                existing++;
            }
            else
            {
                // A place the list gives its own id keeps that id, unless a row (a deleted one) has it already.
                var values = new Dictionary<string, object?>
                {
                    ["name"] = name,
                    ["parent_id"] = parent,
                    ["place_type"] = list.Kind,
                    ["country_code"] = country.Iso,
                    ["latitude"] = place.Latitude,
                    ["longitude"] = place.Longitude,
                };
                // The list's id is used only when no row at all has it. A deleted row with that id
                // makes the insert take a fresh id instead.
                if (place.Id != Guid.Empty && b.Get("place", place.Id) is null)
                {
                    values["id"] = place.Id;
                }
                placeId = b.Insert("place", values);
                added++;
            }

            // Names the place already has, along with its main name, are taken, so a translation
            // is never added that repeats one of them after folding.
            var taken = b.FindLive("place_name", "place_id", Ids.ToBytes(placeId))
                .Select(n => PlaceNames.Fold((string)n["name"]))
                .Append(PlaceNames.Fold((string)b.Get("place", placeId)!["name"]))
                .ToHashSet(StringComparer.Ordinal);
            foreach (var (asName, language) in names)
            {
                if (taken.Add(PlaceNames.Fold(asName)))
                {
                    b.Insert("place_name", new Dictionary<string, object?>()
                    {
                        ["place_id"] = placeId,
                        ["name_kind"] = "translation",
                        ["name"] = asName,
                        ["language"] = EditorText.Clean(language),
                    });
                }
            }
        }
        return new(added, existing);
    }

    /// <summary>
    /// The present-day shared place for the division a reference names, or null when the reference has no
    /// division or the pack does not know it.
    /// </summary>
    private static PackRef? Today(PackRef? reference, Gazetteer places)
    {
        // Only a reference with a division the pack knows gives a present-day place; a
        // country-only or unknown reference gives null, and AddList then falls back to the
        // country.
        if (reference is not { Division: { } division } r || places.Division(r) is not { } d)
        {
            return null;
        }
        return places.Modern(r.Country, d)?.Ref;
    }

    /// <summary>
    /// The user's own (unlinked) places under a parent, by their main name and by each of their other
    /// names; the first place to have a name keeps it.
    /// </summary>
    private static Dictionary<string, Guid> OwnPlacesByName(ChangeBuilder b, Guid parent)
    {
        var byName = new Dictionary<string, Guid>(StringComparer.Ordinal);
        foreach (var child in Children(b, parent).Where(c => c["pack_ref"] is null))
        {
            Guid id = Ids.FromBytes((byte[])child["id"]);
            // TryAdd keeps the first place to claim a folded name; a later place with the same
            // name or variant is not reachable by it.
            byName.TryAdd(PlaceNames.Fold((string)child["name"]), id);
            foreach (var name in b.FindLive("place_name", "place_id", child["id"]!))
            {
                byName.TryAdd(PlaceNames.Fold((string)name["name"]), id);
            }
        }
        return byName;
    }

    /// <summary>Takes a user's place off the gazetteer's, so it is the user's own alone.</summary>
    public static void Unlink(ChangeBuilder b, Guid placeId)
    {
        RequirePlace(b, placeId);
        // Only the reference is cleared; the name, kind, country and coordinates the link gave
        // stay on the place.
        b.Update("place", placeId, "pack_ref", null);
        b.AddSubject("place", placeId);
    }

    /// <summary>
    /// Puts two of the user's places together: every record with the other is moved to this one, with
    /// its names, parents and places within, and what the other had that this does not. The other place
    /// is then deleted.
    /// </summary>
    public static void Merge(ChangeBuilder b, Guid keepId, Guid otherId)
    {
        if (keepId == otherId) { throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorMergeItself); }
        var keep = RequirePlace(b, keepId);
        var other = RequirePlace(b, otherId);
        // Two places linked to different shared places are never merged; one linked and one
        // unlinked may be.
        if (keep["pack_ref"] is string ka && other["pack_ref"] is string oa && ka != oa)
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorDifferentReferences(keep["name"], other["name"]));
        }
        // Merging a place into a place within it would hang the kept place under itself once the
        // other's children move over.
        if (IsWithin(b, keepId, otherId))
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorMergeWithin(keep["name"], other["name"]));
        }
        b.AddSubject("place", keepId);
        b.AddSubject("place", otherId);

        // Every kind of record that has a place.
        foreach (var t in PlaceColumns)
        {
            foreach (var row in b.FindLive(t, "place_id", Ids.ToBytes(otherId)))
            {
                b.Update(t, row["id"]!, "place_id", keepId);
            }
        }

        // The reference moves over with the other's name; the kept place's own name stays as a variant.
        if (keep["pack_ref"] is null && other["pack_ref"] is string reference)
        {
            b.Update("place", otherId, "pack_ref", null);
            b.Update("place", keepId, "pack_ref", reference);
            b.Update("place", keepId, "name", other["name"]!);
            KeepAsSpelling(b, keepId, (string)keep["name"]);
        }

        // A place keeps its own coordinates; one that has none takes the other's.
        if (keep["latitude"] is null && keep["longitude"] is null &&
            other["latitude"] is not null && other["longitude"] is not null)
        {
            b.Update("place", keepId, "latitude", other["latitude"]);
            b.Update("place", keepId, "longitude", other["longitude"]);
        }
        foreach (var column in new[] { "place_type", "country_code" })
        {
            if (keep[column] is null && other[column] is not null) { b.Update("place", keepId, column, other[column]); }
        }

        // Read once before the loop, so names moved over in this loop are not compared against one
        // another: two equal names of the other both move across.
        var keepNames = b.FindLive("place_name", "place_id", Ids.ToBytes(keepId)).ToList();
        foreach (var name in b.FindLive("place_name", "place_id", Ids.ToBytes(otherId)))
        {
            // A name is a duplicate only when both its kind and its folded spelling match; the
            // same spelling as a different kind moves over.
            if (keepNames.Any(k => k["name_kind"] as string == name["name_kind"] as string &&
                PlaceNames.Fold((string)k["name"]) == PlaceNames.Fold((string)name["name"])))
            {
                b.Delete("place_name", name["id"]!);
            }
            else
            {
                b.Update("place_name", name["id"]!, "place_id", keepId);
            }
        }
        // The other's main name survives as a variant of the kept place, unless it is already its
        // name or one of its names.
        KeepAsSpelling(b, keepId, (string)other["name"]);

        foreach (var row in b.FindLive("place_parent", "place_id", Ids.ToBytes(otherId)))
        {
            b.Update("place_parent", row["id"]!, "place_id", keepId);
        }
        foreach (var row in b.FindLive("place_parent", "parent_id", Ids.ToBytes(otherId)))
        {
            b.Update("place_parent", row["id"]!, "parent_id", keepId);
        }

        // Citations, notes, media, tags, tasks and the rest attached to the place. Where a table holds one
        // row per attached item, a row the kept place already has for that item is not duplicated.
        foreach (var table in ReferenceTables)
        {
            var kept = b.FindLive(table.Table, ("entity_type", "place"), ("entity_id", Ids.ToBytes(keepId)));
            foreach (var row in b.FindLive(table.Table, ("entity_type", "place"), ("entity_id", Ids.ToBytes(otherId))))
            {
                // Tables with a Unique column hold one row per attached item, so a second row for
                // the same item is deleted instead of moved. Tables without one always move their
                // rows.
                if (table.Unique is { } unique && kept.Any(k => DbValue.AreEqual(k[unique], row[unique])))
                {
                    b.Delete(table.Table, row["id"]!);
                }
                else
                {
                    b.Update(table.Table, row["id"]!, "entity_id", keepId);
                }
            }
        }

        // The other's places within move under this one; one with the name of a place already within it
        // (and no conflicting reference) is merged into that place.
        var keepChildren = Children(b, keepId).ToList();
        foreach (var child in Children(b, otherId))
        {
            var childId = Ids.FromBytes((byte[])child["id"]);
            // The child is moved first; if it then merges into a twin, the twin keeps it and the
            // child row is deleted by the inner Merge.
            b.Update("place", childId, "parent_id", keepId);
            var twin = keepChildren.FirstOrDefault(k =>
                PlaceNames.Fold((string)k["name"]) == PlaceNames.Fold((string)child["name"]) &&
                (k["pack_ref"] is null || child["pack_ref"] is null || (string)k["pack_ref"] == (string)child["pack_ref"]));
            if (twin is not null)
            {
                Merge(b, Ids.FromBytes((byte[])twin["id"]), childId);
            }
        }

        // The other place is deleted last, after every record, name, parent and child has been
        // moved off it.
        b.Delete("place", otherId);
    }

    /// <summary>
    /// Gives a place of the user's its name and kind -- a linked place keeps the gazetteer's -- and its
    /// coordinates. A changed name keeps the old one as a variant.
    /// </summary>
    public static void Update(ChangeBuilder b, Guid placeId, PlaceInput input)
    {
        var place = RequirePlace(b, placeId);
        // A linked place keeps the gazetteer's name and kind; for it only the coordinates below
        // are taken.
        if (place["pack_ref"] is null)
        {
            var name = EditorText.Clean(input.Name) ?? throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorNoName);
            b.Update("place", placeId, "name", name);
            // The old name is kept after the new one is written; KeepAsSpelling skips it when it
            // folds to the new name.
            KeepAsSpelling(b, placeId, (string)place["name"]);
            // The kind is overwritten even when the input has none, which clears it.
            b.Update("place", placeId, "place_type", EditorText.Clean(input.Type));
        }
        // Both coordinates or neither: a place with only a latitude or only a longitude is
        // refused. Both null clears them.
        if (input.Latitude is null != input.Longitude is null)
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.CoordinatesBoth);
        }
        WriteCoordinates(b, placeId, input.Latitude, input.Longitude);
    }

    /// <summary>Sets a place's own coordinates, linked or not.</summary>
    public static void SetCoordinates(ChangeBuilder b, Guid placeId, GeoPoint point)
    {
        RequirePlace(b, placeId); // asking for one that is gone is the user's mistake, not bad code
        WriteCoordinates(b, placeId, point.Latitude, point.Longitude);
    }

    private static void WriteCoordinates(ChangeBuilder b, Guid placeId, double? latitude, double? longitude)
    {
        // Null passes each check: a null coordinate is compared as nothing and as 0 for NaN. The
        // bounds include the poles and the antimeridian, so -90, 90, -180 and 180 are accepted.
        if (latitude is < -90 or > 90 || double.IsNaN(latitude ?? 0) ||
            longitude is < -180 or > 180 || double.IsNaN(longitude ?? 0))
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.CoordinatesRange);
        }
        b.Update("place", placeId, "latitude", latitude);
        b.Update("place", placeId, "longitude", longitude);
        b.AddSubject("place", placeId);
    }

    /// <summary>Gives a place another name of its own, on the change being built.</summary>
    public static Guid AddName(ChangeBuilder b, Guid placeId, PlaceNameInput input)
    {
        RequirePlace(b, placeId);
        var (name, language, date) = CheckName(input);
        b.AddSubject("place", placeId);
        return b.Insert("place_name", new Dictionary<string, object?>()
        {
            ["place_id"] = placeId,
            ["name_kind"] = input.Kind,
            ["name"] = name,
            ["language"] = language,
            ["date_value"] = date.Value,
            ["date_phrase"] = date.Phrase,
            ["date_kind"] = date.Kind,
            ["date_precision"] = date.Precision,
            ["date_sort"] = date.Sort,
            ["date_min"] = date.Min,
            ["date_max"] = date.Max,
        });
    }

    /// <summary>Recorrects a name of a place, on the change being built.</summary>
    public static void UpdateName(ChangeBuilder b, Guid nameId, PlaceNameInput input)
    {
        var row = b.Get("place_name", nameId);
        if (row is null || row["deleted_at"] is not null)
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorNameGone);
        }
        var (name, language, date) = CheckName(input);
        b.Update("place_name", nameId, "name_kind", input.Kind);
        b.Update("place_name", nameId, "name", name);
        b.Update("place_name", nameId, "language", language);
        b.SetDate("place_name", nameId, date, "date");
        b.AddSubject("place", Ids.FromBytes((byte[])row["place_id"]));
    }

    private static (string Name, string? Language, DateColumns Period) CheckName(PlaceNameInput input)
    {
        var name = EditorText.Clean(input.Name) ?? throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorNoNameGiven);
        if (input.Kind is not ("historical" or "variant" or "translation"))
        {
            throw new InvalidOperationException($"There is no kind of place name '{input.Kind}'.");
        }
        // Only a translation keeps a language and only a historical name keeps a period; for the
        // other kinds both are dropped whatever was given.
        return (name, input.Kind is "translation" ? EditorText.Clean(input.Language) : null,
            input.Kind is "historical" ? input.Period ?? DateColumns.Empty : DateColumns.Empty);
    }

    /// <summary>Takes a name away from a place, on the change being built.</summary>
    public static void DeleteName(ChangeBuilder b, Guid nameId)
    {
        var row = b.Get("place_name", nameId);
        if (row is null || row["deleted_at"] is not null)
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorNameGone);
        }
        b.AddSubject("place", Ids.FromBytes((byte[])row["place_id"]));
        b.Delete("place_name", nameId);
    }

    /// <summary>Puts a place under another, for a period -- which need not run for as long as the place.</summary>
    public static Guid AddParent(ChangeBuilder b, Guid placeId, Guid parentId, DateColumns period)
    {
        RequirePlace(b, placeId);
        RequirePlace(b, parentId);
        // The parent must not be the place or lie anywhere beneath it, or the dated parents would
        // form a loop.
        if (placeId == parentId || IsWithin(b, parentId, placeId))
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorWithinItself);
        }
        // A dated parent needs at least one end to its period; an undated one would say nothing
        // the tree's parent does not.
        if (period.Min is null && period.Max is null)
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorNoPeriod);
        }
        b.AddSubject("place", placeId);
        return b.Insert("place_parent", new Dictionary<string, object?>()
        {
            ["place_id"] = placeId,
            ["parent_id"] = parentId,
            ["date_value"] = period.Value,
            ["date_phrase"] = period.Phrase,
            ["date_kind"] = period.Kind,
            ["date_precision"] = period.Precision,
            ["date_sort"] = period.Sort,
            ["date_min"] = period.Min,
            ["date_max"] = period.Max,
        });
    }

    /// <summary>
    /// Puts a place under the <paramref name="chosen" /> shared place up to the date
    /// <paramref name="untilKey" /> (as yyyymmdd), as a dated parent.
    /// </summary>
    public static Guid ChooseLine(ChangeBuilder b, Guid placeId, PackRef chosen, int untilKey, Gazetteer places)
    {
        var parent = Ensure(b, chosen, places);
        // untilKey is yyyymmdd, e.g. 20101231 gives year 2010, month 12, day 31. A key that is not
        // a real date throws from DateOnly.
        var until = new DateOnly(untilKey / 10000, untilKey / 100 % 100, untilKey % 100);
        // The date is written as a GEDCOM 'TO' phrase in invariant English month names,
        // upper-cased, e.g. "TO 31 DEC 2010", so the period has an end and no start.
        var period = DateColumns.FromGedcom("TO " + until.ToString("d MMM yyyy", CultureInfo.InvariantCulture).ToUpperInvariant(), null);
        return AddParent(b, placeId, parent, period);
    }

    /// <summary>Takes a dated parent away from a place, on the change being built.</summary>
    public static void DeleteParent(ChangeBuilder b, Guid rowId)
    {
        var row = b.Get("place_parent", rowId);
        if (row is null || row["deleted_at"] is not null)
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorParentGone);
        }
        b.AddSubject("place", Ids.FromBytes((byte[])row["place_id"]));
        b.Delete("place_parent", rowId);
    }

    /// <summary>Takes a place out of the tree if no record refers to it and no place lies within it; its names and dated parents go with it.</summary>
    public static void Delete(ChangeBuilder b, Guid placeId)
    {
        var place = RequirePlace(b, placeId);
        var id = Ids.ToBytes(placeId);

        // A place any record still uses is not deleted; the caller must merge or move those
        // records first.
        if (PlaceColumns.Any(t => b.FindLive(t, "place_id", id).Count > 0))
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorInUse(place["name"]));
        }
        if (Children(b, placeId).Count > 0)
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorHasPlacesWithin(place["name"]));
        }

        foreach (var name in b.FindLive("place_name", "place_id", id))
        {
            b.Delete("place_name", name["id"]!);
        }
        // Rows where the place is the dated child and rows where it is the dated parent are both
        // removed; DeleteIfLive covers a row found by both queries.
        foreach (var row in b.FindLive("place_parent", "place_id", id)
            .Concat(b.FindLive("place_parent", "parent_id", id)))
        {
            RecordDeletion.DeleteIfLive(b, "place_parent", row["id"]!);
        }

        b.AddSubject("place", placeId);
        RecordDeletion.DeleteRecord(b, "place", placeId);
    }

    // ---- helpers -----------------------------------------------------------

    /// <summary>The user's place linked to a shared place, if any row is.</summary>
    private static Guid? Linked(ChangeBuilder b, PackRef reference) =>
        b.FindLive("place", "pack_ref", reference.ToString()) is { Count: > 0 } rows
            ? Ids.FromBytes((byte[])rows[0]["id"]!)
            : null;

    /// <summary>An own place under a parent, by name or by one of its variant names; made when there is none.</summary>
    private static Guid Own(ChangeBuilder b, string name, Guid? parent)
    {
        var folded = PlaceNames.Fold(name);
        var children = Children(b, parent);
        // A match on the main name wins over one on a variant; translations and historical names
        // are never matched here.
        var existing = children.FirstOrDefault(c => PlaceNames.Fold((string)c["name"]) == folded)
            ?? children.FirstOrDefault(c => b.FindLive("place_name", "place_id", c["id"]).Any(
                n => n["name_kind"] as string == "variant" && PlaceNames.Fold((string)n["name"]) == folded));
        if (existing is not null)
        {
            return Ids.FromBytes((byte[])existing["id"]!);
        }

        // A new own place inherits the country of its parent; at the top level it has none.
        var country = parent is { } p && b.Get("place", p) is { } parentRow ? parentRow["country_code"] : null;
        return b.Insert("place", new Dictionary<string, object?>()
        {
            ["name"] = name.Trim(),
            ["parent_id"] = parent,
            ["country_code"] = country,
        });
    }

    /// <summary>
    /// Null parent means the top-level places, whose parent_id is null.
    /// </summary>
    private static IReadOnlyList<IReadOnlyDictionary<string, object?>> Children(ChangeBuilder b, Guid? parent) =>
        parent is { } p ? b.FindLive("place", "parent_id", Ids.ToBytes(p)) : b.FindLiveWhereNull("place", "parent_id");

    /// <summary>Turns a place of the user's into the place a reference names, keeping what is known about it.</summary>
    private static void Take(ChangeBuilder b, Guid placeId, Target target)
    {
        var row = RequirePlace(b, placeId);
        b.Update("place", placeId, "pack_ref", target.Reference.ToString());
        b.Update("place", placeId, "name", target.Name);
        KeepAsSpelling(b, placeId, (string)row["name"]);
        b.Update("place", placeId, "place_type", target.Type);
        b.Update("place", placeId, "country_code", target.CountryCode);
        // Gazetteer coordinates are used only when the place has neither coordinate of its own.
        if (row["latitude"] is null && row["longitude"] is null && target.Latitude is { } latitude)
        {
            b.Update("place", placeId, "latitude", latitude);
            b.Update("place", placeId, "longitude", target.Longitude);
        }
    }

    /// <summary>Keeps a name a place had as one of its variant names, unless the place already has it.</summary>
    private static void KeepAsSpelling(ChangeBuilder b, Guid placeId, string name)
    {
        var folded = PlaceNames.Fold(name);
        // A name that folds to nothing is never kept as a variant.
        if (folded.Length == 0)
        {
            return;
        }

        var current = b.Get("place", placeId);
        if (current is not null && PlaceNames.Fold((string)current["name"]) == folded)
        {
            return;
        }
        if (b.FindLive("place_name", "place_id", Ids.ToBytes(placeId)).Any(n => PlaceNames.Fold((string)n["name"]) == folded))
        {
            return;
        }

        b.Insert("place_name", new Dictionary<string, object?>()
        {
            ["place_id"] = placeId,
            ["name_kind"] = "variant",
            ["name"] = name.Trim(),
        });
    }

    /// <summary>Whether a place lies, at any depth, under the place <paramref name="ancestorId" />.</summary>
    private static bool IsWithin(ChangeBuilder b, Guid placeId, Guid ancestorId)
    {
        var seen = new HashSet<Guid>();
        var current = b.Get("place", placeId);
        // The seen set ends the walk if the stored parents ever loop, instead of climbing forever.
        while (current?["parent_id"] is byte[] parent && seen.Add(Ids.FromBytes(parent)))
        {
            if (Ids.FromBytes(parent) == ancestorId)
            {
                return true;
            }
            current = b.Get("place", parent);
        }
        return false;
    }

    private static IReadOnlyDictionary<string, object?> RequirePlace(ChangeBuilder b, Guid placeId)
    {
        var row = b.Get("place", placeId);
        // A soft-deleted row counts as gone, the same as a missing one.
        if (row is null || row["deleted_at"] is not null)
        {
            throw new InvalidOperationException(Core.Localization.Texts.Places.ErrorPlaceGone);
        }
        return row;
    }

    /// <summary>What a shared place reference stands for: its names, kind, country, coordinates and the place above it.</summary>
    private sealed record Target(PackRef Reference, string Name, IReadOnlyList<string> Names, string? Type,
        string? CountryCode, double? Latitude, double? Longitude, PackRef? Parent)
    {
        public static Target Of(PackRef reference, Gazetteer places)
        {
            var country = Countries.Find(reference.Country)
                ?? throw new InvalidOperationException($"There is no country '{reference.Country}'.");

            if (reference.IsCountry)
            {
                // A country has no parent and no coordinates from here; its local name is its main
                // name, and all its names are matched.
                return new(reference, country.Local, new List<string>(country.AllNames), "country", country.Iso, null, null, null);
            }

            var division = places.Division(reference)
                ?? throw new InvalidOperationException($"The place pack has no place '{reference}'.");
            var type = places.Type(reference.Country, division.Latest.Type);
            // Every name the division has had in any period, and its other names, count as its
            // names for matching, while the place takes the latest name.
            var names = division.Periods.Select(p => p.Name).Concat(division.OtherNames.Select(n => n.Name)).ToList();

            var above = division.Latest.Above;
            return new(reference, division.Latest.Name, names, (type?.English ?? division.Latest.Type).ToLowerInvariant(),
                country.Iso, places.PointOf(reference)?.Latitude, places.PointOf(reference)?.Longitude,
                above is not null ? new PackRef(reference.Country, above) : new PackRef(reference.Country, null));
        }
    }
}
