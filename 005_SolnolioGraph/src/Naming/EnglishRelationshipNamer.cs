/*
 * Builds an English kinship term from a Relationship's two generation counts, choosing a lineal,
 * sibling, aunt or uncle, niece or nephew, or cousin form, and takes the word's gender from the
 * sex of B. Gendered gives a neutral word, or both words joined with "or", when the sex is neither
 * male nor female. The half and adoptive prefixes are added after the base term is built.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Solnolio.Graph.Naming;

/// <summary>Kinship terms as people use them, with cousins counted by degree and by how many times removed.</summary>
public sealed class EnglishRelationshipNamer : IRelationshipNamer
{
	/// <summary>
	/// A single shared instance is enough, because the class keeps no state.
	/// </summary>
	public static EnglishRelationshipNamer Instance { get; } = new EnglishRelationshipNamer();

	private static readonly string[] OrdinalWords =
	{
		"first", "second", "third", "fourth", "fifth", "sixth", "seventh", "eighth", "ninth", "tenth",
	};

	public string Name(Relationship relationship, Func<Guid, Sex> sexOf)
	{
		var sex = sexOf(relationship.B);
		var up = relationship.GenerationsFromA;
		var down = relationship.GenerationsFromB;

		string name;
		// The cousin branch is reached only when both counts are at least 2, so degree is at least
		// 1. For example, up 3 and down 1 give Greats(1, …), which is "great-uncle", and up 2 and
		// down 3 give degree 1, removed 1, which is "first cousin once removed".
		if (down == 0)
			name = Lineal(up, sex, "father", "mother", "parent");
		else if (up == 0)
			name = Lineal(down, sex, "son", "daughter", "child");
		else if (up == 1 && down == 1)
			name = Gendered(sex, "brother", "sister", "sibling");
		else if (down == 1)
			name = Greats(up - 2, Gendered(sex, new[] { "uncle" }, new[] { "aunt" }, new[] { "aunt", "uncle" }));
		else if (up == 1)
			name = Greats(down - 2, Gendered(sex, new[] { "nephew" }, new[] { "niece" }, new[] { "niece", "nephew" }));
		else
			name = Cousin(Math.Min(up, down) - 1, Math.Abs(up - down));

		// A term that already has a space or hyphen takes "half ", as in "half great-uncle", and a
		// single word takes "half-", as in "half-brother".
		if (relationship.Line == LineKind.Half)
			name = (name.Contains(' ') || name.Contains('-') ? "half " : "half-") + name;

		// Only descendants (up 0) are called "adopted"; every other term becomes "adoptive".
		if (!relationship.IsBlood)
			name = (up == 0 ? "adopted " : "adoptive ") + name;

		return name;
	}

	public string InLaw(InLawKind kind, Sex sex) => kind switch
	{
		InLawKind.ParentOfPartner => Gendered(sex, "father-in-law", "mother-in-law", "parent-in-law"),
		InLawKind.PartnerOfChild => Gendered(sex, "son-in-law", "daughter-in-law", "child-in-law"),
		_ => Gendered(sex, "brother-in-law", "sister-in-law", "sibling-in-law"),
	};

	private static string Lineal(int generations, Sex sex, string male, string female, string neutral)
	{
		var word = Gendered(sex, male, female, neutral);
		if (generations == 1)
			return word;
		// Three generations give Greats(1, ["grandfather"]), which is "great-grandfather", and
		// four give "2nd great-grandfather".
		return Greats(generations - 2, new[] { "grand" + word });
	}

	private static string Greats(int greats, string[] alternatives)
	{
		var prefix = greats switch
		{
			0 => "",
			1 => "great-",
			_ => NumericOrdinal(greats) + " great-",
		};
		// Each alternative gets its own prefix, as in "great-aunt or great-uncle".
		return string.Join(" or ", alternatives.Select(alternative => prefix + alternative));
	}

	private static string Cousin(int degree, int removed)
	{
		var cousin = OrdinalWord(degree) + " cousin";
		return removed switch
		{
			0 => cousin,
			1 => cousin + " once removed",
			2 => cousin + " twice removed",
			_ => cousin + " " + removed.ToString(CultureInfo.InvariantCulture) + " times removed",
		};
	}

	private static string Gendered(Sex sex, string male, string female, string neutral) => sex switch
	{
		Sex.Male => male,
		Sex.Female => female,
		_ => neutral,
	};

	private static string[] Gendered(Sex sex, string[] male, string[] female, string[] neutral) => sex switch
	{
		Sex.Male => male,
		Sex.Female => female,
		_ => neutral,
	};

	private static string OrdinalWord(int number) =>
		number > OrdinalWords.Length ? NumericOrdinal(number) : OrdinalWords[number - 1];

	private static string NumericOrdinal(int number)
	{
		string suffix;
		var lastTwo = number % 100;
		// Numbers ending in 11, 12 or 13, such as 111 or 212, take "th" even though their last
		// digit would pick st, nd or rd.
		if (lastTwo >= 11 && lastTwo <= 13)
			suffix = "th";
		else
			suffix = (number % 10) switch
			{
				1 => "st",
				2 => "nd",
				3 => "rd",
				_ => "th",
			};
		return number.ToString(CultureInfo.InvariantCulture) + suffix;
	}
}
