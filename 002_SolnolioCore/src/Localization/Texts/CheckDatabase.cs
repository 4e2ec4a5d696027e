namespace Solnolio.Core.Localization.Texts;
/// <summary>Words used by Ættir: Check database, its report, and its repairs.</summary>
public static class CheckDatabase
{
    /// <summary>The dialog's heading.</summary>
    public static string Heading => _area.Text(0);

    /// <summary>What the dialog is, beside the button that runs it.</summary>
    public static string Help => _area.Text(1);

    /// <summary>The button that checks.</summary>
    public static string CheckNow => _area.Text(2);
    /// <summary>The tick box that also reads the content of every media file, which is slow and so is left out unless asked for.</summary>
    public static string CheckMedia => _area.Text(3);

    /// <summary>The report when nothing is wrong.</summary>
    public static string AllInOrder => _area.Text(4);

    /// <summary>The opening of the report's message when some checks failed.</summary>
    public static string Failed(long count) => _area.Format(5, count);

    /// <summary>A check's name: the database file itself is sound.</summary>
    public static string Integrity => _area.Text(6);

    /// <summary>A check: every reference from one record to another leads somewhere.</summary>
    public static string ForeignKeys => _area.Text(7);

    /// <summary>A check: the register of every record that can be linked to.</summary>
    public static string Registry => _area.Text(8);

    /// <summary>A check: no link leads to a record that has been deleted.</summary>
    public static string LinksToDeleted => _area.Text(9);

    /// <summary>A check: a person's names are numbered in order.</summary>
    public static string NameOrder => _area.Text(10);

    /// <summary>A check: siblings recorded without parents.</summary>
    public static string SiblingGroups => _area.Text(11);

    /// <summary>Are the media files there at all.</summary>
    public static string MediaPresent => _area.Text(12);

    /// <summary>Has any of their content changed.</summary>
    public static string MediaUnchanged => _area.Text(13);

    /// <summary>A check that was not run, kept apart from one that was and found it in order: the tick box above is what runs it.</summary>
    public static string NotChecked => _area.Text(14);

    /// <summary>A check's outcome when nothing was found to be wrong.</summary>
    public static string InOrder => _area.Text(15);

    /// <summary>A check's outcome: {count} problem found; says "problems" for more.</summary>
    public static string Problems(long count) => _area.Format(16, count);

    /// <summary>A check's outcome: {table} and {other} are names of tables in the database, person_name and person.</summary>
    public static string MissingReference(object table, object other) => _area.Format(17, table, other);

    /// <summary>A check's outcome: {table} is a name of a table in the database, person.</summary>
    public static string NotInRegistry(long count, object table) => _area.Format(18, count, table);
    /// <summary>A check's outcome: {table} is a name of a table in the database, person.</summary>
    public static string RegistryGone(long count, object table) => _area.Format(19, count, table);

    /// <summary>A check's outcome: {links} and {table} are names of tables in the database, note_ref and person.</summary>
    public static string LinksOnDeleted(long count, object links, object table) => _area.Format(20, count, links, table);

    /// <summary>A check's outcome: {count} person whose names are not numbered in order; says "persons" for more.</summary>
    public static string NamesNotInOrder(long count) => _area.Format(21, count);

    /// <summary>A check's outcome: {count} sibling group with fewer than two members; says "groups" for more.</summary>
    public static string SmallSiblingGroups(long count) => _area.Format(22, count);

    /// <summary>A button: repair what Check database found that Ættir can repair.</summary>
    public static string Repair => _area.Text(23);

    /// <summary>The words the mouse pointer shows on the button that repairs what Ættir can repair.</summary>
    public static string RepairTip => _area.Text(24);

    /// <summary>The question put before the repairs run.</summary>
    public static string RepairTitle => _area.Text(25);

    /// <summary>Its message: what the repairs do, and that a backup comes first.</summary>
    public static string RepairMessage => _area.Text(26);

    /// <summary>Its message after it: how many things the repairs made, says "things" when they are more than one.</summary>
    public static string RepairedCount(long count) => _area.Format(27, count);

    /// <summary>Its message after it, when the damage the check found is one Ættir does not repair.</summary>
    public static string DamageAdvice => _area.Text(28);

    /// <summary>A button: chooses a folder to look for missing media files in, and looks by their content.</summary>
    public static string LocateMedia => _area.Text(29);

    /// <summary>The words the mouse pointer shows on the button that looks for missing media files by their content.</summary>
    public static string LocateMediaTip => _area.Text(30);

    /// <summary>Its message: how many it found, says "files" when more than one.</summary>
    public static string MediaFound(long count) => _area.Format(31, count);

    /// <summary>The outcome after a repair, when checking again still finds problems.</summary>
    public static string ProblemsRemain => _area.Text(32);

    /// <summary>Its message, when the media folder to look for missing media files in cannot be found.</summary>
    public static string CannotLocateMedia => _area.Text(33);
    /// <summary>
    /// The names and entries arrays are parallel, 34 items each, numbered 0 to 33. Each property's
    /// number is its position in both: CannotLocateMedia passes 33.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("CheckDatabase", new[]{"Heading", "Help", "CheckNow", "CheckMedia", "AllInOrder", "Failed", "Integrity", "ForeignKeys", "Registry", "LinksToDeleted", "NameOrder", "SiblingGroups", "MediaPresent", "MediaUnchanged", "NotChecked", "InOrder", "Problems", "MissingReference", "NotInRegistry", "RegistryGone", "LinksOnDeleted", "NamesNotInOrder", "SmallSiblingGroups", "Repair", "RepairTip", "RepairTitle", "RepairMessage", "RepairedCount", "DamageAdvice", "LocateMedia", "LocateMediaTip", "MediaFound", "ProblemsRemain", "CannotLocateMedia"}, new TextEntry[]{new TextEntry("Check database"), new TextEntry("Checks the file, its records and media files. Nothing changes until you choose a repair."), new TextEntry("Check now"), new TextEntry("Also check the content of media files (slow)"), new TextEntry("Everything is in order."), TextEntry.Plural("{count} check found problems.", "{count} checks found problems.", new[]{"count"}, null), new TextEntry("The database file"){Note="A check: the database file is sound."}, new TextEntry("References between records"){Note="A check: every reference from one record to another leads somewhere."}, new TextEntry("The register of records"){Note="A check: the database's register of every record that can be linked to."}, new TextEntry("Links to deleted records"){Note="A check: no link leads to a deleted record."}, new TextEntry("Order of persons' names"){Note="A check: each person's names are numbered in order."}, new TextEntry("Sibling groups"){Note="A check: siblings recorded without parents."}, new TextEntry("Media files present"){Note="A check: every media file is in the media folder."}, new TextEntry("Media files unchanged"){Note="A check: every media file's content is as it was stored."}, new TextEntry("Not checked (tick “Also check the content of media files”)"){Note="The text in quotation marks is the tick box above (CheckMedia)."}, new TextEntry("In order"){Note="A check found nothing wrong."}, TextEntry.Plural("{count:N0} problem", "{count:N0} problems", new[]{"count"}, null), new TextEntry("{table} refers to a missing {other}", new[]{"table", "other"}){Note="table and other are names of tables in the database (person_name, person)."}, TextEntry.Plural("{count} {table} row not in the registry", "{count} {table} rows not in the registry", new[]{"count", "table"}, "table is the name of a table in the database (person)."), TextEntry.Plural("{count} registry entry for {table} rows that are gone", "{count} registry entries for {table} rows that are gone", new[]{"count", "table"}, "table is the name of a table in the database (person)."), TextEntry.Plural("{count} {links} link on deleted {table} rows", "{count} {links} links on deleted {table} rows", new[]{"count", "links", "table"}, "links and table are names of tables in the database (note_ref, person)."), TextEntry.Plural("{count} person whose names are not numbered in order", "{count} persons whose names are not numbered in order", new[]{"count"}, null), TextEntry.Plural("{count} sibling group with fewer than two members", "{count} sibling groups with fewer than two members", new[]{"count"}, null), new TextEntry("Repair"){Note="A button: repair what Check database found that Ættir can repair."}, new TextEntry("Number names again, dissolve sibling groups of one, remove links left on deleted records and put records back in the registry, after making a backup"), new TextEntry("Repair what was found?"), new TextEntry("A backup of the database is made first. Then names are numbered again in the order they have, sibling groups of one are dissolved, links left on deleted records are removed, and records missing from the registry are put back. Damage the file's own checks found is not repaired: restore a backup for that."), TextEntry.Plural("Repaired {count:N0} thing.", "Repaired {count:N0} things.", new[]{"count"}, null), new TextEntry("Ættir does not repair this. Restore a backup from before it happened (Settings > Databases)."), new TextEntry("Look for them…"){Note="A button: choose a folder to look for missing media files in, by their content."}, new TextEntry("Choose a folder to look in. Files with the same content as a missing one are copied into the media folder, whatever their name."), TextEntry.Plural("Found {count:N0} missing file.", "Found {count:N0} missing files.", new[]{"count"}, null), new TextEntry("Some problems remain."), new TextEntry("The media folder could not be found, so missing media files cannot be looked for.")});
}
