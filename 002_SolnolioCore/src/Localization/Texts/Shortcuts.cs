/*
 * Holds the wording of the shortcut list in Settings and of the messages shown when a key
 * combination is refused, all in one TextArea. Most properties read a plain text through Text at a
 * fixed index: group headings, action names, help lines and key names. The two refusal messages
 * that name the pressed key go through Format with that key as their only value. Each property's
 * index matches its key's and entry's positions, so the three lists must be changed together.
 */
namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts of the app's shortcut list and of why a shortcut is refused.</summary>
public static class Shortcuts
{
	/// <summary>
	/// Created once for the type from 77 keys and 77 entries, 0 to 76, in matching order. Only the
	/// last two entries declare a placeholder, key, which RefusalReserved and RefusalNeedsModifier
	/// fill.
	/// </summary>
	internal static readonly TextArea _area = new( "Shortcuts", [ "GroupApp", "GroupTabs", "GroupGoTo", "GroupPages", "GroupTextFields", "GroupAnywhere", "GroupFamilyTree", "GroupLists", "GroupRecords", "GroupMedia", "GroupMediaViewer", "GroupMaps", "Settings", "Undo", "UndoHelp", "Redo", "ScaleUp", "ScaleUpHelp", "ScaleDown", "ScaleReset", "NewTab", "NewTabHelp", "CloseTab", "NextTab", "PreviousTab", "Find", "FindHelp", "LeftPanel", "LeftPanelHelp", "RightPanel", "RightPanelHelp", "CopySource", "CopySourceHelp", "SpecialCharacters", "SpecialCharactersHelp", "InsertCharacter", "InsertCharacterHelp", "CloseDialog", "KeysMenu", "OpenMenu", "SelectCopyPaste", "KeysArrows", "NextPerson", "KeysShiftArrows", "MoveChart", "KeysEnterSpace", "CenterPerson", "KeysPlusMinus", "ZoomInOut", "FitChart", "BackToCenter", "ClearSelection", "KeysEnterOutline", "KeysEnterSearch", "OpenFirstMatch", "KeysDownSearch", "IntoList", "FirstLastPage", "EditRecord", "DeleteRecord", "KeysMediaMove", "MoveSelection", "SelectAll", "ShowLarge", "DeleteItems", "KeysLeftRight", "PreviousNext", "KeysZoomFit", "ZoomFit", "ActualSize", "CloseViewer", "MoveMap", "KeysZeroHome", "ShowEverything", "RefusalModifierOnly", "RefusalReserved", "RefusalNeedsModifier" ], [
		new TextEntry( "App" ) { Note = "A heading in Settings > Shortcuts: shortcuts for the whole app." },
		new TextEntry( "Tabs" ) { Note = "A heading in Settings > Shortcuts." },
		new TextEntry( "Go to a page" ) { Note = "A heading in Settings > Shortcuts: below it, the pages of the main menu (Person, Family …), each with the key that shows it." },
		new TextEntry( "Pages" ) { Note = "A heading in Settings > Shortcuts." },
		new TextEntry( "Text fields" ) { Note = "A heading in Settings > Shortcuts." },
		new TextEntry( "Anywhere" ) { Note = "A heading in Settings > Shortcuts: keys that work everywhere." },
		new TextEntry( "Family tree" ) { Note = "A heading in Settings > Shortcuts: the family tree chart." },
		new TextEntry( "Lists of people and families" ) { Note = "A heading in Settings > Shortcuts." },
		new TextEntry( "Sources, research and places" ) { Note = "A heading in Settings > Shortcuts." },
		new TextEntry( "Media" ) { Note = "A heading in Settings > Shortcuts: the Media section." },
		new TextEntry( "Media viewer" ) { Note = "A heading in Settings > Shortcuts." },
		new TextEntry( "Maps" ) { Note = "A heading in Settings > Shortcuts." },
		new TextEntry( "Open or close settings" ),
		new TextEntry( "Undo" ),
		new TextEntry( "Undoes the last change to the database." ),
		new TextEntry( "Redo" ),
		new TextEntry( "Make everything larger" ),
		new TextEntry( "Display scale, as in Settings > Appearance." ),
		new TextEntry( "Make everything smaller" ),
		new TextEntry( "Normal size" ),
		new TextEntry( "New tab" ),
		new TextEntry( "The tab shortcuts are off while the workspace bar is hidden." ),
		new TextEntry( "Close tab" ),
		new TextEntry( "Next tab" ),
		new TextEntry( "Previous tab" ),
		new TextEntry( "Search on the page" ),
		new TextEntry( "Puts the cursor in the page's search box, opening its panel if it is collapsed." ),
		new TextEntry( "Show or hide the left panel" ),
		new TextEntry( "The list of people, of families, the filters or the tree options." ),
		new TextEntry( "Show or hide the right panel" ),
		new TextEntry( "The relationships on the person page, the details on the other pages." ),
		new TextEntry( "Copy the selected source" ),
		new TextEntry( "On the Sources page: a copy to change into a new source." ),
		new TextEntry( "Special characters" ),
		new TextEntry( "Offers other forms of the letter before the cursor (e → é, è, ê …). Press again for the next form, and Insert character for the one before." ),
		new TextEntry( "Insert character" ),
		new TextEntry( "Opens the panel of special characters." ),
		new TextEntry( "Close the dialog, or the settings page" ),
		new TextEntry( "Shift+F10 or the menu key" ) { Note = "Keys; keep the key names as they are on the keyboard." },
		new TextEntry( "Open the menu of what is selected" ),
		new TextEntry( "Select all, copy, cut and paste" ),
		new TextEntry( "Arrow keys" ) { Note = "Keys in Settings > Shortcuts." },
		new TextEntry( "Go to the next person" ),
		new TextEntry( "Shift+arrow keys" ) { Note = "Keys in Settings > Shortcuts." },
		new TextEntry( "Move the chart" ),
		new TextEntry( "Enter or Space" ) { Note = "Keys; keep the key names as they are on the keyboard." },
		new TextEntry( "Put the selected person in the middle" ),
		new TextEntry( "+ and −" ) { Note = "Keys in Settings > Shortcuts." },
		new TextEntry( "Zoom in and out" ),
		new TextEntry( "Fit the chart to the page" ),
		new TextEntry( "Back to the person in the middle (the fan chart: fit to the page)" ),
		new TextEntry( "Clear the selection" ),
		new TextEntry( "Enter (outline)" ) { Note = "Keys in Settings > Shortcuts: Enter in the tree's outline (the tree as a list)." },
		new TextEntry( "Enter (in the search box)" ) { Note = "Keys in Settings > Shortcuts." },
		new TextEntry( "Open the first match" ),
		new TextEntry( "Down (in the search box)" ) { Note = "Keys in Settings > Shortcuts: the down arrow key." },
		new TextEntry( "Go into the list" ),
		new TextEntry( "First, last, a page up or down" ),
		new TextEntry( "Edit the selected record" ),
		new TextEntry( "Delete the selected record" ),
		new TextEntry( "Arrow keys, Home, End, Page Up, Page Down" ) { Note = "Keys; keep the key names as they are on the keyboard." },
		new TextEntry( "Move the selection (with Shift: select more)" ),
		new TextEntry( "Select all" ),
		new TextEntry( "Show the item large, or edit the selected items" ),
		new TextEntry( "Delete the selected items" ),
		new TextEntry( "Left and Right" ) { Note = "Keys in Settings > Shortcuts: the left and right arrow keys." },
		new TextEntry( "Previous and next item" ),
		new TextEntry( "+, − and 0" ) { Note = "Keys in Settings > Shortcuts." },
		new TextEntry( "Zoom in, zoom out, fit" ),
		new TextEntry( "Actual size" ),
		new TextEntry( "Close the viewer" ),
		new TextEntry( "Move the map" ),
		new TextEntry( "0 or Home" ) { Note = "Keys; keep the key names as they are on the keyboard." },
		new TextEntry( "Show everything" ),
		new TextEntry( "Press a key with Ctrl, Alt or Shift, not only those." ),
		new TextEntry( "{key} is used by every text field and menu.", "key" ) { Note = "key is a key the user pressed, such as Ctrl+C." },
		new TextEntry( "{key} is needed for writing and moving around. Add Ctrl or Alt, or use a function key (F1 to F12).", "key" ) { Note = "key is a key the user pressed, such as Q." } ] );

	/// <summary>
	/// Twelve group headings fill 0 to 11, ahead of all action texts.
	/// </summary>
	public static string GroupApp => _area.Text( 0 );
	public static string GroupTabs => _area.Text( 1 );
	public static string GroupGoTo => _area.Text( 2 );
	public static string GroupPages => _area.Text( 3 );
	public static string GroupTextFields => _area.Text( 4 );
	public static string GroupAnywhere => _area.Text( 5 );
	public static string GroupFamilyTree => _area.Text( 6 );
	public static string GroupLists => _area.Text( 7 );
	public static string GroupRecords => _area.Text( 8 );
	public static string GroupMedia => _area.Text( 9 );
	public static string GroupMediaViewer => _area.Text( 10 );
	public static string GroupMaps => _area.Text( 11 );
	/// <summary>
	/// A Help key holds a longer line for the action just before it: UndoHelp at 14 belongs to Undo
	/// at 13. Actions such as Redo have no Help entry, so pairs cannot be assumed by even or odd
	/// index.
	/// </summary>
	public static string Settings => _area.Text( 12 );
	public static string Undo => _area.Text( 13 );
	public static string UndoHelp => _area.Text( 14 );
	public static string Redo => _area.Text( 15 );
	/// <summary>
	/// ScaleUpHelp speaks of the display scale as a whole. ScaleDown and ScaleReset, at 18 and 19,
	/// have no help of their own.
	/// </summary>
	public static string ScaleUp => _area.Text( 16 );
	public static string ScaleUpHelp => _area.Text( 17 );
	public static string ScaleDown => _area.Text( 18 );
	public static string ScaleReset => _area.Text( 19 );
	/// <summary>
	/// NewTabHelp states a condition on all the tab shortcuts, not only New tab, though it sits
	/// under NewTab's key.
	/// </summary>
	public static string NewTab => _area.Text( 20 );
	public static string NewTabHelp => _area.Text( 21 );
	public static string CloseTab => _area.Text( 22 );
	public static string NextTab => _area.Text( 23 );
	public static string PreviousTab => _area.Text( 24 );
	/// <summary>
	/// FindHelp at 26 follows Find at 25, and the panel actions at 27 and 29 are each followed by
	/// their help at 28 and 30.
	/// </summary>
	public static string Find => _area.Text( 25 );
	public static string FindHelp => _area.Text( 26 );
	public static string LeftPanel => _area.Text( 27 );
	public static string LeftPanelHelp => _area.Text( 28 );
	public static string RightPanel => _area.Text( 29 );
	public static string RightPanelHelp => _area.Text( 30 );
	public static string CopySource => _area.Text( 31 );
	public static string CopySourceHelp => _area.Text( 32 );
	/// <summary>
	/// SpecialCharactersHelp names the Insert character action in its wording. A translation that
	/// changes the text at 35 should therefore change the reference inside 34 to match.
	/// </summary>
	public static string SpecialCharacters => _area.Text( 33 );
	public static string SpecialCharactersHelp => _area.Text( 34 );
	public static string InsertCharacter => _area.Text( 35 );
	public static string InsertCharacterHelp => _area.Text( 36 );
	public static string CloseDialog => _area.Text( 37 );
	/// <summary>
	/// From 38 the entries mix key names, whose keys start with Keys, with the actions they
	/// trigger. Where a Keys text is present, its action follows it, as with KeysMenu at 38 and
	/// OpenMenu at 39. Several actions, such as SelectCopyPaste at 40, have no key text before
	/// them.
	/// </summary>
	public static string KeysMenu => _area.Text( 38 );
	public static string OpenMenu => _area.Text( 39 );
	public static string SelectCopyPaste => _area.Text( 40 );
	public static string KeysArrows => _area.Text( 41 );
	public static string NextPerson => _area.Text( 42 );
	public static string KeysShiftArrows => _area.Text( 43 );
	public static string MoveChart => _area.Text( 44 );
	public static string KeysEnterSpace => _area.Text( 45 );
	public static string CenterPerson => _area.Text( 46 );
	public static string KeysPlusMinus => _area.Text( 47 );
	public static string ZoomInOut => _area.Text( 48 );
	public static string FitChart => _area.Text( 49 );
	public static string BackToCenter => _area.Text( 50 );
	public static string ClearSelection => _area.Text( 51 );
	/// <summary>
	/// Two key texts stand together here: KeysEnterOutline at 52 is followed directly by
	/// KeysEnterSearch at 53, whose action OpenFirstMatch is at 54.
	/// </summary>
	public static string KeysEnterOutline => _area.Text( 52 );
	public static string KeysEnterSearch => _area.Text( 53 );
	public static string OpenFirstMatch => _area.Text( 54 );
	public static string KeysDownSearch => _area.Text( 55 );
	public static string IntoList => _area.Text( 56 );
	public static string FirstLastPage => _area.Text( 57 );
	/// <summary>
	/// EditRecord and DeleteRecord, at 58 and 59, have no key text of their own in this list.
	/// </summary>
	public static string EditRecord => _area.Text( 58 );
	public static string DeleteRecord => _area.Text( 59 );
	/// <summary>
	/// KeysMediaMove lists several keys in one text, and its action MoveSelection at 61 covers the
	/// Shift variant too.
	/// </summary>
	public static string KeysMediaMove => _area.Text( 60 );
	public static string MoveSelection => _area.Text( 61 );
	public static string SelectAll => _area.Text( 62 );
	public static string ShowLarge => _area.Text( 63 );
	public static string DeleteItems => _area.Text( 64 );
	public static string KeysLeftRight => _area.Text( 65 );
	public static string PreviousNext => _area.Text( 66 );
	/// <summary>
	/// KeysZoomFit adds the 0 key to the pair in KeysPlusMinus at 47, and ZoomFit at 68 names all
	/// three actions in the same order.
	/// </summary>
	public static string KeysZoomFit => _area.Text( 67 );
	public static string ZoomFit => _area.Text( 68 );
	/// <summary>
	/// ActualSize, CloseViewer and MoveMap, 69 to 71, stand without key texts. KeysZeroHome at 72
	/// goes with ShowEverything at 73.
	/// </summary>
	public static string ActualSize => _area.Text( 69 );
	public static string CloseViewer => _area.Text( 70 );
	public static string MoveMap => _area.Text( 71 );
	public static string KeysZeroHome => _area.Text( 72 );
	public static string ShowEverything => _area.Text( 73 );
	/// <summary>
	/// The refusal texts end the list. RefusalModifierOnly takes no value, while RefusalReserved
	/// and RefusalNeedsModifier take the pressed key, passed as object, as the single value for
	/// {key}.
	/// </summary>
	public static string RefusalModifierOnly => _area.Text( 74 );
	public static string RefusalReserved( object key ) => _area.Format( 75, key );
	/// <summary>
	/// Index 76 is the last position in both lists. A new text goes at 77 in keys, entries and
	/// here.
	/// </summary>
	public static string RefusalNeedsModifier( object key ) => _area.Format( 76, key );
}
