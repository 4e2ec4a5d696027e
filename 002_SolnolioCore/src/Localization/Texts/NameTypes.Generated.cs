/*
 * Exposes the name-type labels as static string properties, each reading one text by index from a
 * single TextArea named NameTypes. The index a getter passes must match the position of the same
 * key in the first list and the same TextEntry in the second list, so all three must stay in the
 * same order.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

#nullable enable
#pragma warning disable
namespace Solnolio.Core.Localization.Texts;

public static class NameTypes
{
	public static string Birth
	{
		// Index 0 pairs with the key "Birth" and the entry "Birth". Each later getter follows the
		// same pattern, one position further on.
		get => _area.Text(0);
	}

	public static string Married
	{
		get => _area.Text(1);
	}

	public static string Maiden
	{
		get => _area.Text(2);
	}

	public static string Alias
	{
		get => _area.Text(3);
	}

	public static string Immigrant
	{
		get => _area.Text(4);
	}

	public static string Religious
	{
		get => _area.Text(5);
	}

	public static string Nickname
	{
		get => _area.Text(6);
	}

	public static string Professional
	{
		get => _area.Text(7);
	}

	public static string Other
	{
		get => _area.Text(8);
	}

	/// <summary>
	/// There are nine keys and nine entries. Adding, removing or reordering an entry means changing
	/// every later getter's index to match.
	/// </summary>
	internal static readonly TextArea _area = new("NameTypes", [
		"Birth",
		"Married",
		"Maiden",
		"Alias",
		"Immigrant",
		"Religious",
		"Nickname",
		"Professional",
		"Other"
	], [
		new TextEntry("Birth") { Note = "Name type: the name given at birth (GEDCOM BIRTH)." },
		new TextEntry("Married") { Note = "Name type: a name taken at marriage (GEDCOM MARRIED)." },
		new TextEntry("Maiden") { Note = "Name type: a woman's name before marriage (GEDCOM MAIDEN)." },
		new TextEntry("Alias") { Note = "Name type: another name the person went by (GEDCOM AKA)." },
		new TextEntry("Immigrant") { Note = "Name type: a name taken on immigrating (GEDCOM IMMIGRANT)." },
		new TextEntry("Religious") { Note = "Name type: a name taken in a religious order or at a religious event." },
		new TextEntry("Nickname") { Note = "Name type: a name the person was called by." },
		new TextEntry("Professional") { Note = "Name type: a name used in the person's work (GEDCOM PROFESSIONAL)." },
		new TextEntry("Other") { Note = "Name type: any other kind of name." }
	]);
}
