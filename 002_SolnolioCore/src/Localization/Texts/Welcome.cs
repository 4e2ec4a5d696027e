/*
 * Provides the texts of the first-run page where the user creates a first family tree, names it,
 * and picks a start person and a default country. The page also offers other ways to begin, such
 * as opening an existing database. Each member passes its index to the shared _area. That index is
 * the text's position in both the key list and the entry list below. Only SurnameDatabaseName and
 * CouldNotAdd take an argument and go through Format.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

// Texts of the page for setting up the first family tree.
public static class Welcome
{
    /// <summary>
    /// Offers "My family tree" as the database name. SurnameDatabaseName offers a name built from
    /// the surname the user typed, for example "Haugen family tree" for Haugen.
    /// </summary>
    public static string DefaultDatabaseName => _area.Text(0);

    public static string SurnameDatabaseName(object surname) => _area.Format(1, surname);

    public static string Create => _area.Text(2);

    public static string Intro => _area.Text(3);

    /// <summary>
    /// The note asks for capitals, so translations should keep this heading and YourFamilyTree
    /// upper case.
    /// </summary>
    public static string StartPerson => _area.Text(4);

    public static string StartPersonHelp => _area.Text(5);

    public static string ThisIsMe => _area.Text(6);

    /// <summary>
    /// Indexes 7 and 8 are the two help texts for the "This is me" check box. The first says the
    /// user becomes the home person, and the second says the start person does.
    /// </summary>
    public static string IsMeHelp => _area.Text(7);

    public static string IsNotMeHelp => _area.Text(8);

    public static string YourFamilyTree => _area.Text(9);

    /// <summary>
    /// Index 10 is the screen-reader name of the database name field.
    /// </summary>
    public static string TreeNameField => _area.Text(10);

    public static string DefaultCountry => _area.Text(11);

    /// <summary>
    /// Explains that a place typed without a country is read as being in the chosen default
    /// country.
    /// </summary>
    public static string DefaultCountryHelp => _area.Text(12);

    public static string Folder => _area.Text(13);

    public static string OtherWays => _area.Text(14);

    public static string ImportGedcom => _area.Text(15);

    public static string ImportGedcomTip => _area.Text(16);

    public static string OpenDatabase => _area.Text(17);

    public static string OpenDatabaseTip => _area.Text(18);

    public static string OpenTreePackage => _area.Text(19);

    public static string OpenTreePackageTip => _area.Text(20);

    /// <summary>
    /// Index 21 is the tooltip for leaving the page and setting things up later from the database
    /// menu.
    /// </summary>
    public static string SkipTip => _area.Text(21);

    /// <summary>
    /// Fills {name} with the first person's name as typed, when adding that person fails.
    /// </summary>
    public static string CouldNotAdd(object name) => _area.Format(22, name);

    /// <summary>
    /// The 23 keys and 23 entries line up one for one with indexes 0 to 22 above. Adding a text
    /// means appending to both lists and adding a member with the next index.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "Welcome",
        [
            "DefaultDatabaseName", "SurnameDatabaseName", "Create", "Intro", "StartPerson",
            "StartPersonHelp", "ThisIsMe", "IsMeHelp", "IsNotMeHelp", "YourFamilyTree",
            "TreeNameField", "DefaultCountry", "DefaultCountryHelp", "Folder", "OtherWays",
            "ImportGedcom", "ImportGedcomTip", "OpenDatabase", "OpenDatabaseTip",
            "OpenTreePackage", "OpenTreePackageTip", "SkipTip", "CouldNotAdd",
        ],
        [
            new TextEntry("My family tree") { Note = "The name offered for the first database." },
            new TextEntry("{surname} family tree", ["surname"]) { Note = "The name offered for the first database; surname is the surname the user typed, such as Haugen." },
            new TextEntry("Create family tree"),
            new TextEntry("Let us set up your first family tree."),
            new TextEntry("START PERSON") { Note = "A heading over the fields of the person the new tree starts from, written in capitals." },
            new TextEntry("Usually yourself. You can leave it empty."),
            new TextEntry("This is me") { Note = "A check box: the start person is the user." },
            new TextEntry("You become the home person: everyone is marked by how they are related to you, and you can cite what you know yourself."),
            new TextEntry("The tree starts from this person, who becomes the home person: everyone is marked by how they are related to them."),
            new TextEntry("YOUR FAMILY TREE") { Note = "A heading over the new database's fields, written in capitals." },
            new TextEntry("Name of the family tree") { Note = "Screen reader name of the database's name field." },
            new TextEntry("Default country"),
            new TextEntry("Places typed without a country are read as places there."),
            new TextEntry("Folder") { Note = "Label of the folder the database is made in." },
            new TextEntry("Or start another way"),
            new TextEntry("Import GEDCOM…"),
            new TextEntry("Bring in a family tree from another genealogy program, as a new database"),
            new TextEntry("Open database…"),
            new TextEntry("Open an Ættir database you already have, from a backup or another computer"),
            new TextEntry("Open tree package…"),
            new TextEntry("Start from a tree exported from Ættir on another computer, with its history and media files"),
            new TextEntry("Close this and set things up yourself from the database menu"),
            new TextEntry("Could not add {name}", ["name"]) { Note = "name is the first person's name, as typed." },
        ]);
}
