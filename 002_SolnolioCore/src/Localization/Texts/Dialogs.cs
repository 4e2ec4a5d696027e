/*
 * Supplies the texts of dialogs by position: each accessor passes a fixed index into one shared
 * TextArea, whose name list and entry list must stay in the same order. Accessors with arguments
 * call Format with them in the order of the entry's placeholder names, and the rest call Text.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

public static class Dialogs
{
    /// <summary>
    /// Position n is the same text in the name list and in the entry list, and the accessor named
    /// at n asks for index n; Percent, for example, is third in both lists and calls Format(2).
    /// </summary>
    internal static readonly TextArea _area = new("Dialogs",
        [
            nameof(UndoNote), nameof(MessageWithUndoNote), nameof(Percent), nameof(Folder),
            nameof(DragToResize)
        ],
        [
            new TextEntry("You can undo this.")
            {
                Note = "Under a question about a change that can be undone, when the undo key is not known."
            },
            new TextEntry("{message} {note}", "message", "note")
            {
                Note = "A dialog's message followed by how to undo it; note is a sentence such as You can undo this with Ctrl+Z."
            },
            new TextEntry("{percent:0} %", "percent")
            {
                Note = "How far a long task has come, such as 42 %."
            },
            new TextEntry("Folder")
            {
                Note = "Label of the folder a new database is made in."
            },
            new TextEntry("Drag to resize")
            {
                Note = "Tooltip of the grip in a dialog's corner."
            }
        ]);

    /// <summary>You can undo this.</summary>
    public static string UndoNote => _area.Text(0);

    /// <summary>{message} {note}</summary>
    public static string MessageWithUndoNote(object message, object note) =>
        _area.Format(1, [message, note]);

    /// <summary>{percent:0} %</summary>
    public static string Percent(object percent) => _area.Format(2, [percent]);

    /// <summary>Folder</summary>
    public static string Folder => _area.Text(3);

    /// <summary>Drag to resize</summary>
    public static string DragToResize => _area.Text(4);
}
