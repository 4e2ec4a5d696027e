/*
 * Provides the six messages shown when a file, record to link to, link, person, media item or
 * collection is no longer in the database. Each is a plain Text lookup by position in one
 * TextArea.
 */
namespace Solnolio.Core.Localization.Texts;

public static class MediaMessages
{
    public static string FileGone
        => _area.Text(0);

    public static string RecordGone
        => _area.Text(1);

    public static string LinkGone
        => _area.Text(2);

    public static string PersonGone
        => _area.Text(3);

    public static string ItemGone
        => _area.Text(4);

    public static string CollectionGone
        => _area.Text(5);

    /// <summary>
    /// Keys and entries share one order, so FileGone is index 0 and CollectionGone index 5.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "MediaMessages",
        ["FileGone", "RecordGone", "LinkGone", "PersonGone", "ItemGone", "CollectionGone"],
        [
            new TextEntry("This file is not in the database. It may have been deleted."),
            new TextEntry("The record to link to is not in the database. It may have been deleted."),
            new TextEntry("This link is not in the database. It may have been removed already."),
            new TextEntry("This person is not in the database. They may have been deleted."),
            new TextEntry("This media item is not in the database. It may have been deleted."),
            new TextEntry("This collection is not in the database. It may have been deleted."),
        ]);
}
