namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Entry texts for the built-in roles in an event: Principal ... Other
/// </summary>
public static class Roles
{

	/// <returns>"Principal": Built-in role in an event, GEDCOM _PRIN. (Principal)</returns>
	public static string Principal => _area.Text(0);


	/// <returns>"Child": Built-in role in an event, GEDCOM CHIL. (Child)</returns>
	public static string Child => _area.Text(1);


	/// <returns>"Father": Built-in role in an event, GEDCOM FATH. (Father)</returns>
	public static string Father => _area.Text(2);


	/// <returns>"Mother": Built-in role in an event, GEDCOM MOTH. (Mother)</returns>
	public static string Mother => _area.Text(3);


	/// <returns>"Parent": Built-in role in an event, GEDCOM PARENT. (Parent)</returns>
	public static string Parent => _area.Text(4);


	/// <returns>"Husband": Built-in role in an event, GEDCOM HUSB. (Husband)</returns>
	public static string Husband => _area.Text(5);


	/// <returns>"Wife": Built-in role in an event, GEDCOM WIFE. (Wife)</returns>
	public static string Wife => _area.Text(6);


	/// <returns>"Spouse": Built-in role in an event, GEDCOM SPOU. (Spouse)</returns>
	public static string Spouse => _area.Text(7);


	/// <returns>"Godparent": Built-in role in an event, GEDCOM GODP. (Godparent)</returns>
	public static string Godparent => _area.Text(8);


	/// <returns>"Witness": Built-in role in an event, GEDCOM WITN. (Witness)</returns>
	public static string Witness => _area.Text(9);


	/// <returns>"Clergy": Built-in role in an event, GEDCOM CLERGY. (Clergy)</returns>
	public static string Clergy => _area.Text(10);


	/// <returns>"Officiator": Built-in role in an event, GEDCOM OFFICIATOR. (Officiator)</returns>
	public static string Officiator => _area.Text(11);


	/// <returns>"Informant": Built-in role in an event, GEDCOM _INFORMANT. (Informant)</returns>
	public static string Informant => _area.Text(12);


	/// <returns>"Friend": Built-in role in an event, GEDCOM FRIEND. (Friend)</returns>
	public static string Friend => _area.Text(13);


	/// <returns>"Neighbor": Built-in role in an event, GEDCOM NGHBR. (Neighbor)</returns>
	public static string Neighbor => _area.Text(14);


	/// <returns>"Multiple": Built-in role in an event, GEDCOM MULTIPLE. (Multiple)</returns>
	public static string Multiple => _area.Text(15);


	/// <returns>"Other": Built-in role in an event, GEDCOM OTHER. (Other)</returns>
	public static string Other => _area.Text(16);


	/// <summary>
	/// Keys and entries are parallel, indexes 0 to 16. The GEDCOM tag in each note tells which role
	/// is meant, so the English word and the tag must stay on the same entry when either list is
	/// edited.
	/// </summary>
	internal static readonly TextArea _area = new TextArea(
		"Roles",
		new[]
		{
			"Principal", "Child", "Father", "Mother", "Parent", "Husband", "Wife", "Spouse",
			"Godparent", "Witness", "Clergy", "Officiator", "Informant", "Friend", "Neighbor",
			"Multiple", "Other"
		},
		new[]
		{
			new TextEntry("Principal") { Note = "Built-in role in an event, GEDCOM _PRIN." },
			new TextEntry("Child") { Note = "Built-in role in an event, GEDCOM CHIL." },
			new TextEntry("Father") { Note = "Built-in role in an event, GEDCOM FATH." },
			new TextEntry("Mother") { Note = "Built-in role in an event, GEDCOM MOTH." },
			new TextEntry("Parent") { Note = "Built-in role in an event, GEDCOM PARENT." },
			new TextEntry("Husband") { Note = "Built-in role in an event, GEDCOM HUSB." },
			new TextEntry("Wife") { Note = "Built-in role in an event, GEDCOM WIFE." },
			new TextEntry("Spouse") { Note = "Built-in role in an event, GEDCOM SPOU." },
			new TextEntry("Godparent") { Note = "Built-in role in an event, GEDCOM GODP." },
			new TextEntry("Witness") { Note = "Built-in role in an event, GEDCOM WITN." },
			new TextEntry("Clergy") { Note = "Built-in role in an event, GEDCOM CLERGY." },
			new TextEntry("Officiator") { Note = "Built-in role in an event, GEDCOM OFFICIATOR." },
			new TextEntry("Informant") { Note = "Built-in role in an event, GEDCOM _INFORMANT." },
			new TextEntry("Friend") { Note = "Built-in role in an event, GEDCOM FRIEND." },
			new TextEntry("Neighbor") { Note = "Built-in role in an event, GEDCOM NGHBR." },
			new TextEntry("Multiple") { Note = "Built-in role in an event, GEDCOM MULTIPLE." },
			new TextEntry("Other") { Note = "Built-in role in an event, GEDCOM OTHER." },
		});
}
