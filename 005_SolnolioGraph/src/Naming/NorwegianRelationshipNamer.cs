/*
 * Builds a Norwegian kinship term from a Relationship's generation counts, where some words also
 * depend on the sex of people along the two paths, not only on B. The local functions OnA and OnB
 * read those sexes from PathFromA and PathFromB and give Unknown past the end of a path. Terms
 * that have no single word are chained with Genitive, and adoptive status is marked last.
 */
using System;
using System.Globalization;

namespace Solnolio.Graph.Naming;

/// <summary>
/// Norwegian kinship vocabulary. Where English stacks words (<em>great grand uncle</em>), Norwegian
/// compounds them (<em>tippoldefar</em>) or chains them with the genitive, which takes an apostrophe
/// after s, x or z. Cousins beyond the first are counted as tremenning, firmenning and so on.
/// </summary>
public sealed class NorwegianRelationshipNamer : IRelationshipNamer
{
	public static NorwegianRelationshipNamer Instance { get; } = new NorwegianRelationshipNamer();

	private static readonly string[] Menning =
	{
		"", "søskenbarn", "tremenning", "firmenning", "femmenning", "seksmenning", "sjumenning", "åttemenning", "nimenning", "timenning",
	};

	public string Name(Relationship relationship, Func<Guid, Sex> sexOf)
	{
		Sex OnA(int index) =>
			index < relationship.PathFromA.Count ? sexOf(relationship.PathFromA[index]) : Sex.Unknown;

		Sex OnB(int index) =>
			index < relationship.PathFromB.Count ? sexOf(relationship.PathFromB[index]) : Sex.Unknown;

		var up = relationship.GenerationsFromA;
		var down = relationship.GenerationsFromB;
		var half = relationship.Line == LineKind.Half;
		var sex = sexOf(relationship.B);

		string name;
		if (down == 0)
		{
			// OnA(1) is the sex of PathFromA[1], and Ancestor uses it only when up is 2.
			name = Ancestor(up, sex, OnA(1));
		}
		else if (up == 0)
		{
			name = Descendant(down, sex);
		}
		else if (up == 1 && down == 1)
		{
			name = Sibling(sex, half);
		}
		else if (down == 1)
		{
			// Half lines and four or more generations up are spelled as a chain, so up 4 gives the
			// ancestor three generations up plus a sibling, such as "oldefars bror". Otherwise up
			// 2 gives "onkel" and up 3 gives "grandonkel".
			name = half || up >= 4
				? Genitive(Ancestor(up - 1, OnA(up - 1), OnA(1))) + " " + Sibling(sex, half)
				: Prefixed(up == 2 ? "" : "grand", sex, "onkel", "tante");
		}
		else if (up == 1)
		{
			if (half)
				name = Genitive(Sibling(OnB(down - 1), true)) + " " + Descendant(down - 1, sex);
			else if (down <= 3)
				name = Prefixed(down == 2 ? "" : "grand", sex, "nevø", "niese");
			else
				name = Genitive(Gendered(OnB(down - 2), "nevø", "niese", "nevø eller niese")) + " " + Descendant(down - 2, sex);
		}
		else
		{
			var degree = Math.Min(up, down) - 1;
			if (up == down)
				name = Cousin(degree, sex, half);
			else if (up > down)
				name = Genitive(Ancestor(up - down, OnA(up - down), OnA(1))) + " " + Cousin(degree, sex, half);
			else
				name = Genitive(Cousin(degree, OnB(down - up), half)) + " " + Descendant(down - up, sex);
		}

		if (!relationship.IsBlood)
			name = name.Contains(' ') ? name + " (adoptiv)" : "adoptiv" + name;

		return name;
	}

	public string InLaw(InLawKind kind, Sex sex) => kind switch
	{
		InLawKind.ParentOfPartner => Gendered(sex, "svigerfar", "svigermor", "svigerforelder"),
		InLawKind.PartnerOfChild => Gendered(sex, "svigersønn", "svigerdatter", "svigerbarn"),
		_ => Gendered(sex, "svoger", "svigerinne", "svoger eller svigerinne"),
	};

	private static string Ancestor(int generations, Sex sex, Sex parentOnLine)
	{
		if (generations == 1)
			return Gendered(sex, "far", "mor", "forelder");

		if (generations == 2)
		{
			if (sex == Sex.Unknown || sex == Sex.Other)
				return "besteforelder";
			// The first part follows the sex of the path person, giving "far" in "farmor". When
			// that sex is not male or female it gives "beste", as in "bestefar".
			return Gendered(parentOnLine, "far", "mor", "beste") + Gendered(sex, "far", "mor", "forelder");
		}

		return Older(generations) + Gendered(sex, "far", "mor", "forelder");
	}

	private static string Descendant(int generations, Sex sex) => generations switch
	{
		1 => Gendered(sex, "sønn", "datter", "barn"),
		2 => "barnebarn",
		_ => Older(generations) + "barn",
	};

	private static string Older(int generations) => generations switch
	{
		3 => "olde",
		4 => "tippolde",
		5 => "tipp-tippolde",
		_ => (generations - 3).ToString(CultureInfo.InvariantCulture) + " × tippolde",
	};

	private static string Prefixed(string prefix, Sex sex, string male, string female) =>
		Gendered(sex, prefix + male, prefix + female, $"{prefix}{male} eller {prefix}{female}");

	private static string Sibling(Sex sex, bool half) =>
		(half ? "halv" : "") + Gendered(sex, "bror", "søster", "søsken");

	private static string Cousin(int degree, Sex sex, bool half)
	{
		var word = degree == 1
			? Gendered(sex, "fetter", "kusine", "søskenbarn")
			: degree < Menning.Length
				? Menning[degree]
				: (degree + 1).ToString(CultureInfo.InvariantCulture) + "-menning";
		return (half ? "halv" : "") + word;
	}

	private static string Genitive(string word) =>
		word.EndsWith('s') || word.EndsWith('x') || word.EndsWith('z') ? word + "'" : word + "s";

	private static string Gendered(Sex sex, string male, string female, string neutral) => sex switch
	{
		Sex.Male => male,
		Sex.Female => female,
		_ => neutral,
	};
}
