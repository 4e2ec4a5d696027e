namespace Solnolio.Core.Localization.Texts;

/// <summary>The photo viewer: its buttons, its tooltips, and its edit screen.</summary>
public static class Viewer
{
    /// <summary>
    /// The 38 keys match the 38 entries by position, and each property passes its index; CopyTip
    /// reads the last one, 37. Inserting a button's wording means keeping the label and its Tip
    /// side by side in both lists and renumbering every property after it.
    /// </summary>
    internal static readonly TextArea _area = new("Viewer",
    keys:
    [
        "Back", "BackTip", "Previous", "PreviousTip", "Next", "NextTip", "ZoomOutTip", "ZoomInTip",
        "Fit", "FitTip", "ActualSizeTip", "ShowOriginal", "ShowOriginalTip", "UsePicture",
        "UsePictureTip", "Edit", "EditTip", "CloseTip", "TurnLeft", "TurnLeftTip", "TurnRight",
        "TurnRightTip", "Reset", "ResetTip", "CancelTip", "DoneTip", "CropEditor", "Straighten",
        "StraightenDegrees", "Tone", "ToneTip", "Brightness", "Contrast", "AutoContrast",
        "AutoContrastTip", "PictureNotSaved", "Copy", "CopyTip",
    ],
    entries:
    [
        new("Back to the grid"),
        new("Back to the grid (Esc)")
        {
            Note = "Esc is the key; keep it as it is.",
        },
        new("Previous item"),
        new("Previous item (Left)")
        {
            Note = "Left is the left arrow key.",
        },
        new("Next item"),
        new("Next item (Right)")
        {
            Note = "Right is the right arrow key.",
        },
        new("Zoom out (−)")
        {
            Note = "− is the key; keep it as it is.",
        },
        new("Zoom in (+)")
        {
            Note = "+ is the key; keep it as it is.",
        },
        new("Fit")
        {
            Note = "A button: fit the picture in the window.",
        },
        new("Fit the picture in the window (0)")
        {
            Note = "0 is the key; keep it as it is.",
        },
        new("Show the picture at its own size: one pixel for each of the file's (1)")
        {
            Note = "1 is the key; keep it as it is.",
        },
        new("Show original"),
        new(
            "Show the picture as the file has it: its own colours and brightness and the whole " +
            "picture, without the tone, brightness, contrast or crop"),
        new("Use as picture of…")
        {
            Note = "A button: make the photo a person's picture.",
        },
        new("Make this someone's picture: choose the person and mark their square"),
        new("Edit picture")
        {
            Note = "A button: change how the picture is shown (turn, crop, tone).",
        },
        new(
            "Turn, straighten, crop, tone or lighten how the picture is shown. The file itself is " +
            "never changed."),
        new("Close (Esc)")
        {
            Note = "Esc is the key; keep it as it is.",
        },
        new("Turn left"),
        new("Turn a quarter to the left"),
        new("Turn right"),
        new("Turn a quarter to the right"),
        new("Reset")
        {
            Note = "A button: back to the picture as it is in the file.",
        },
        new("Back to the picture as it is in the file: upright, straight, whole, in its own colours " +
            "and brightness"),
        new("Leave without saving (Esc)")
        {
            Note = "Esc is the key; keep it as it is.",
        },
        new("Save how the picture is shown"),
        new("Crop: drag the box or its corners; arrow keys move it, Shift and arrows resize it"),
        new("Straighten"),
        new("Straighten, in degrees"),
        new("Tone")
        {
            Note = "How a picture is shown: own colours, black-and-white or sepia.",
        },
        new("Show the picture in black-and-white or sepia, so old pictures with different tints look " +
            "alike"),
        new("Brightness"),
        new("Contrast"),
        new("Auto contrast"),
        new("Spread the part shown from black to white, so a faded print is shown clearer"),
        new("The picture could not be saved"),
        new("Copy")
        {
            Note = "A button: copy the item shown, to paste it into another app.",
        },
        new("Copy the item as it is shown, to paste it into another app ({key})", "key")
        {
            Note = "key is the keyboard shortcut as printed on the keys (Ctrl+C); keep it as it is.",
        },
    ]);

    /// <summary>The label of the back button.</summary>
    public static string Back => _area.Text(0);

    /// <summary>Tooltip with the back button's key.</summary>
    public static string BackTip => _area.Text(1);

    /// <summary>The label of the previous button.</summary>
    public static string Previous => _area.Text(2);

    /// <summary>Tooltip with its key.</summary>
    public static string PreviousTip => _area.Text(3);

    /// <summary>The label of the next button.</summary>
    public static string Next => _area.Text(4);

    /// <summary>Tooltip with its key.</summary>
    public static string NextTip => _area.Text(5);

    /// <summary>Tooltip with the zoom-out key.</summary>
    public static string ZoomOutTip => _area.Text(6);

    /// <summary>Tooltip with the zoom-in key.</summary>
    public static string ZoomInTip => _area.Text(7);

    /// <summary>The label of the fit button.</summary>
    public static string Fit => _area.Text(8);

    /// <summary>Tooltip with its key.</summary>
    public static string FitTip => _area.Text(9);

    /// <summary>Tooltip of the actual-size setting, with its key.</summary>
    public static string ActualSizeTip => _area.Text(10);

    /// <summary>The label of the button that shows the file as it is.</summary>
    public static string ShowOriginal => _area.Text(11);

    /// <summary>Its tooltip.</summary>
    public static string ShowOriginalTip => _area.Text(12);

    /// <summary>The label of the button that makes this photo a person's picture.</summary>
    public static string UsePicture => _area.Text(13);

    /// <summary>Its tooltip.</summary>
    public static string UsePictureTip => _area.Text(14);

    /// <summary>The label of the edit button.</summary>
    public static string Edit => _area.Text(15);

    /// <summary>Its tooltip.</summary>
    public static string EditTip => _area.Text(16);

    /// <summary>Tooltip with the close key.</summary>
    public static string CloseTip => _area.Text(17);

    /// <summary>Edit screen: the turn-left label.</summary>
    public static string TurnLeft => _area.Text(18);

    /// <summary>Edit screen: its tooltip.</summary>
    public static string TurnLeftTip => _area.Text(19);

    /// <summary>Edit screen: the turn-right label.</summary>
    public static string TurnRight => _area.Text(20);

    /// <summary>Edit screen: its tooltip.</summary>
    public static string TurnRightTip => _area.Text(21);

    /// <summary>Edit screen: the reset label.</summary>
    public static string Reset => _area.Text(22);

    /// <summary>Edit screen: its tooltip.</summary>
    public static string ResetTip => _area.Text(23);

    /// <summary>Edit screen: the cancel tooltip with its key.</summary>
    public static string CancelTip => _area.Text(24);

    /// <summary>Edit screen: the done tooltip.</summary>
    public static string DoneTip => _area.Text(25);

    /// <summary>Edit screen: the picture's accessible name.</summary>
    public static string CropEditor => _area.Text(26);

    /// <summary>Edit screen: the straighten slider's name.</summary>
    public static string Straighten => _area.Text(27);

    /// <summary>Edit screen: its unit.</summary>
    public static string StraightenDegrees => _area.Text(28);

    /// <summary>Edit screen: the tone buttons, black-and-white, sepia, own colours.</summary>
    public static string Tone => _area.Text(29);

    /// <summary>Edit screen: its tooltip.</summary>
    public static string ToneTip => _area.Text(30);

    /// <summary>Edit screen: brightness slider.</summary>
    public static string Brightness => _area.Text(31);

    /// <summary>Edit screen: contrast slider.</summary>
    public static string Contrast => _area.Text(32);

    /// <summary>Edit screen: the auto-contrast switch.</summary>
    public static string AutoContrast => _area.Text(33);

    /// <summary>Its tooltip.</summary>
    public static string AutoContrastTip => _area.Text(34);

    /// <summary>Edit screen: a message when the file could not be written.</summary>
    public static string PictureNotSaved => _area.Text(35);

    /// <summary>The button that copies the item on show.</summary>
    public static string Copy => _area.Text(36);

    /// <summary>Its tooltip, with the shortcut [key].</summary>
    public static string CopyTip(object? key)
    {
        // key fills {key} in the only Viewer entry that has a placeholder. The other tooltips have
        // their key written into the text, such as (Esc) or (0), and the notes ask translators to
        // keep those keys as they are.
        return _area.Format(37, key);
    }
}
