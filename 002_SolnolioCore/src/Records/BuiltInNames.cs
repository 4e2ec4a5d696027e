using Solnolio.Core.Localization;

namespace Solnolio.Core.Records;

/// <summary>
/// Maps codes to localized labels, so the text depends on the current localization.
/// </summary>
public static class BuiltInNames
{
	// Stored event-type strings use GEDCOM event tags. For the well-known tags we
	// want to display a friendlier name, so we substitute the localized text here.
	// Unknown values are stored verbatim, so we leave anything unknown untouched
	// (including blank) and return it as-is.
	public static string EventType(string code, string stored) => code switch
	{
		"BIRT" => Texts.EventTypes.Birth,
		"ADOP" => Texts.EventTypes.Adoption,
		"CHR" => Texts.EventTypes.Christening,
		"BAPM" => Texts.EventTypes.Baptism,
		"CHRA" => Texts.EventTypes.AdultChristening,
		"BLES" => Texts.EventTypes.Blessing,
		"CONF" => Texts.EventTypes.Confirmation,
		"BARM" => Texts.EventTypes.BarMitzvah,
		"BASM" => Texts.EventTypes.BasMitzvah,
		"FCOM" => Texts.EventTypes.FirstCommunion,
		"GRAD" => Texts.EventTypes.Graduation,
		"ORDN" => Texts.EventTypes.Ordination,
		"RETI" => Texts.EventTypes.Retirement,
		"IMMI" => Texts.EventTypes.Immigration,
		"EMIG" => Texts.EventTypes.Emigration,
		"NATU" => Texts.EventTypes.Naturalization,
		"CENS" => Texts.EventTypes.Census,
		"DEAT" => Texts.EventTypes.Death,
		"BURI" => Texts.EventTypes.Burial,
		"CREM" => Texts.EventTypes.Cremation,
		"WILL" => Texts.EventTypes.Will,
		"PROB" => Texts.EventTypes.Probate,
		"EVEN" => Texts.EventTypes.Event,
		"ENGA" => Texts.EventTypes.Engagement,
		"MARB" => Texts.EventTypes.MarriageBanns,
		"MARC" => Texts.EventTypes.MarriageContract,
		"MARL" => Texts.EventTypes.MarriageLicense,
		"MARR" => Texts.EventTypes.Marriage,
		"MARS" => Texts.EventTypes.MarriageSettlement,
		"DIVF" => Texts.EventTypes.DivorceFiled,
		"DIV" => Texts.EventTypes.Divorce,
		"ANUL" => Texts.EventTypes.Annulment,
		"EDUC" => Texts.EventTypes.Education,
		"OCCU" => Texts.EventTypes.Occupation,
		"RESI" => Texts.EventTypes.Residence,
		"CAST" => Texts.EventTypes.Caste,
		"DSCR" => Texts.EventTypes.PhysicalDescription,
		"IDNO" => Texts.EventTypes.IdentificationNumber,
		"NATI" => Texts.EventTypes.Nationality,
		"NCHI" => Texts.EventTypes.NumberOfChildren,
		"NMR" => Texts.EventTypes.NumberOfMarriages,
		"PROP" => Texts.EventTypes.Property,
		"RELI" => Texts.EventTypes.Religion,
		"SSN" => Texts.EventTypes.SocialSecurityNumber,
		"TITL" => Texts.EventTypes.Title,
		"FACT" => Texts.EventTypes.Fact,
		_ => stored
	};

	// Same idea as EventType, but for participant roles. The stored value is
	// either an arbitrary role or a GEDCOM role code, which is what gets
	// translated here into friendly text. Unknown codes fall through to the
	// raw value.
	public static string Role(string code, string stored) => code switch
	{
		"_PRIN" => Texts.Roles.Principal,
		"CHIL" => Texts.Roles.Child,
		"FATH" => Texts.Roles.Father,
		"MOTH" => Texts.Roles.Mother,
		"PARENT" => Texts.Roles.Parent,
		"HUSB" => Texts.Roles.Husband,
		"WIFE" => Texts.Roles.Wife,
		"SPOU" => Texts.Roles.Spouse,
		"GODP" => Texts.Roles.Godparent,
		"WITN" => Texts.Roles.Witness,
		"CLERGY" => Texts.Roles.Clergy,
		"OFFICIATOR" => Texts.Roles.Officiator,
		"_INFORMANT" => Texts.Roles.Informant,
		"FRIEND" => Texts.Roles.Friend,
		"NGHBR" => Texts.Roles.Neighbor,
		"MULTIPLE" => Texts.Roles.Multiple,
		"OTHER" => Texts.Roles.Other,
		_ => stored
	};
}
