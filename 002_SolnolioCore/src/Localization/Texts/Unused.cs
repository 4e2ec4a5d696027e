namespace Solnolio.Core.Localization.Texts;

/// <summary>The tool that lists records nothing uses, and removes the ones ticked.</summary>
public static class Unused
{
    /// <summary>
    /// The 17 keys and entries match by position. Help and HelpWithKey are the same text, without
    /// and with the undo key, so a change to one wording should be carried into the other.
    /// </summary>
    internal static readonly TextArea _area = new("Unused",
    keys:
    [
        "Heading", "Help", "HelpWithKey", "Empty", "TickAll", "Delete", "Untitled", "MediaItem",
        "Collection", "Sources", "Citations", "MediaItems", "Repositories", "Collections",
        "DeleteOneTitle", "DeleteTitle", "DeleteMessage",
    ],
    entries:
    [
        new("Unused records")
        {
            Note = "The tool listing records nothing uses. Its heading, and the name of its list for " +
                "screen readers.",
        },
        new(
            "Sources no citation cites, citations that support nothing, media linked to no one, " +
            "repositories holding no source and empty collections. Some are kept on purpose (a " +
            "source to cite later, a picture to link later): tick only what should go. Deleting " +
            "can be undone; media files stay in the media folder."),
        new(
            "Sources no citation cites, citations that support nothing, media linked to no one, " +
            "repositories holding no source and empty collections. Some are kept on purpose (a " +
            "source to cite later, a picture to link later): tick only what should go. Deleting " +
            "can be undone with {key}; media files stay in the media folder.",
            "key")
        {
            Note = "key is the undo shortcut (Ctrl+Z).",
        },
        new("Every source, citation, media item, repository and collection is in use."),
        new("Tick all / none"),
        new("Delete {count:N0}", "count")
        {
            Note = "A button: delete the ticked records; count is how many.",
        },
        new("(untitled)"),
        new("Media item"),
        new("Collection"),
        TextEntry.Plural("{count:N0} source", "{count:N0} sources", "count"),
        TextEntry.Plural("{count:N0} citation", "{count:N0} citations", "count"),
        TextEntry.Plural("{count:N0} media item", "{count:N0} media items", "count"),
        TextEntry.Plural("{count:N0} repository", "{count:N0} repositories", "count"),
        TextEntry.Plural("{count:N0} collection", "{count:N0} collections", "count"),
        new("Delete \"{title}\"?", "title")
        {
            Note = "title is the record's title.",
        },
        TextEntry.Plural("Delete {count:N0} unused record?", "Delete {count:N0} unused records?", "count"),
        new("Each is deleted as its own page would delete it."),
    ]);

    /// <summary>The tool's name and the heading above the list.</summary>
    public static string Heading => _area.Text(0);

    /// <summary>What the tool is for, and that deleting what it shows can be undone.</summary>
    public static string Help => _area.Text(1);

    /// <summary>The same, naming the key that undoes it.</summary>
    public static string HelpWithKey(object? key)
    {
        // key fills the {key} placeholder; its note gives Ctrl+Z as the example.
        return _area.Format(2, key);
    }

    /// <summary>The message instead of the list, when nothing is unused.</summary>
    public static string Empty => _area.Text(3);

    /// <summary>The button that ticks every row, or none when all are ticked.</summary>
    public static string TickAll => _area.Text(4);

    /// <summary>The button that deletes the ticked rows; [count].</summary>
    public static string Delete(object? count)
    {
        // Delete takes object? and not long because its entry is a single text, not a plural, so
        // "Delete {count:N0}" has one form for every count.
        return _area.Format(5, count);
    }

    /// <summary>The name a row shows for a record without one.</summary>
    public static string Untitled => _area.Text(6);

    /// <summary>Kind word for an unused media item.</summary>
    public static string MediaItem => _area.Text(7);

    /// <summary>Kind word for an unused collection.</summary>
    public static string Collection => _area.Text(8);

    /// <summary>[count] sources.</summary>
    public static string Sources(long count)
    {
        // Indexes 9 to 13 are plural entries in the order sources, citations, media items,
        // repositories, collections, the same order as their methods here.
        return _area.Format(9, count);
    }

    /// <summary>[count] citations.</summary>
    public static string Citations(long count)
    {
        return _area.Format(10, count);
    }

    /// <summary>[count] media items.</summary>
    public static string MediaItems(long count)
    {
        return _area.Format(11, count);
    }

    /// <summary>[count] repositories.</summary>
    public static string Repositories(long count)
    {
        return _area.Format(12, count);
    }

    /// <summary>[count] collections.</summary>
    public static string Collections(long count)
    {
        return _area.Format(13, count);
    }

    /// <summary>Confirms deleting one record, by its [title].</summary>
    public static string DeleteOneTitle(object? title)
    {
        return _area.Format(14, title);
    }

    /// <summary>Confirms deleting [count] records.</summary>
    public static string DeleteTitle(long count)
    {
        // A plural entry, unlike DeleteOneTitle, which takes the record's title in place of a
        // count.
        return _area.Format(15, count);
    }

    /// <summary>How a batch is undone, one by one.</summary>
    public static string DeleteMessage => _area.Text(16);
}
