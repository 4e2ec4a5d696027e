/*
 * Holds the English texts of the media card in one TextArea. They cover opening event images in a
 * viewer, toning old pictures, what stands in for a missing picture, and coloring initials. Each
 * property returns the entry at its position through Text, from 0 to 12, and none takes a
 * placeholder.
 */
using System.Runtime.CompilerServices;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// The media card: event images, old-looking pictures, and pictures for persons without one.
/// </summary>
public static class SettingsMedia
{
    /// <summary>
    /// The thirteen keys line up with the thirteen entries. An entry added in the middle would move
    /// every later position that the properties pass.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("SettingsMedia", new[]
    {
        "EventImagesInViewer", "EventImagesInViewerHelp", "OldPictures", "OldPicturesHelp", "AsTheyAre",
        "BlackAndWhite", "Sepia", "NoPicture", "NoPictureHelp", "NoPictureInitials", "NoPictureNothing",
        "InitialsBySex", "InitialsBySexHelp"
    }, new TextEntry[]
    {
        new("Show event images in a viewer"),
        new("Off, the click opens the picture on the Media page."),
        new("Old pictures of persons"),
        new("Shows old photos in one tone so they match. The files are not changed."),
        new("As they are") { Note = "A choice for old pictures of persons: not toned." },
        new("Black-and-white") { Note = "A choice for old pictures of persons." },
        new("Sepia") { Note = "A choice for old pictures of persons: a brown tone." },
        new("Persons without a picture"),
        new("What is shown when a person has no picture."),
        new("Their initials") { Note = "A choice for persons without a picture: their initials in its place." },
        new("Nothing") { Note = "A choice for persons without a picture: no image in its place." },
        new("Colour initials by sex"),
        new("Off, all initials are grey."),
    });

    public static string EventImagesInViewer => _area.Text(0);
    /// <summary>
    /// The help text describes only the setting turned off: the click then opens the picture on the
    /// Media page.
    /// </summary>
    public static string EventImagesInViewerHelp => _area.Text(1);
    public static string OldPictures => _area.Text(2);
    public static string OldPicturesHelp => _area.Text(3);
    /// <summary>
    /// AsTheyAre, BlackAndWhite and Sepia (4–6) are the three choices under OldPictures.
    /// OldPicturesHelp says the files themselves are not changed.
    /// </summary>
    public static string AsTheyAre => _area.Text(4);
    public static string BlackAndWhite => _area.Text(5);
    public static string Sepia => _area.Text(6);
    public static string NoPicture => _area.Text(7);
    public static string NoPictureHelp => _area.Text(8);
    /// <summary>
    /// NoPictureInitials (9) and NoPictureNothing (10) are the two choices under NoPicture (7).
    /// </summary>
    public static string NoPictureInitials => _area.Text(9);
    public static string NoPictureNothing => _area.Text(10);
    /// <summary>
    /// The English entry spells "Colour", while SettingsFamilyLines spells "Color".
    /// InitialsBySexHelp (12) describes the setting turned off, when all initials are grey.
    /// </summary>
    public static string InitialsBySex => _area.Text(11);
    public static string InitialsBySexHelp => _area.Text(12);
}
