using Solnolio.Core.Localization;

namespace Solnolio.Graph.Naming;

/// <summary>Choosing the naming rules that match the interface language.</summary>
public static class RelationshipNamers
{
	/// <summary>The namer for a culture name such as <c>nb-NO</c> or <c>en</c>. Any Norwegian variant
	/// (<c>nb</c>, <c>nn</c>, <c>no</c>) gets Norwegian terms; every other language gets English.</summary>
	public static IRelationshipNamer For(string language)
	{
		// Only the language part before the first hyphen is read and the case is ignored, so
		// "NB-no" and "nn" both select Norwegian. The value must not be null.
		var code = language.Split('-')[0].ToLowerInvariant();
		if (code == "nb" || code == "nn" || code == "no")
			return NorwegianRelationshipNamer.Instance;
		return EnglishRelationshipNamer.Instance;
	}

	/// <summary>The namer for the current interface language.</summary>
	public static IRelationshipNamer Current => For(TextCatalog.Language);
}
