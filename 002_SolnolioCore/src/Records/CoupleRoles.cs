using Solnolio.Core.Localization;

namespace Solnolio.Core.Records;

/// <summary>
/// A couple's relationship, given what the couple's wedding says: a marrying couple get roles
/// dependent on sex (bride and groom), else the plain partners words.
/// </summary>
public static class CoupleRoles
{
    /// <summary>
    /// Any of these event types counts as a wedding for naming roles; any other type, or null,
    /// makes the couple plain partners.
    /// </summary>
    public static bool IsWedding(string? eventType) =>
        eventType is "MARR" or "MARB" or
            "MARC" or "MARL" or
            "MARS";

    /// <summary>One person's role in the couple: spouse, bride, groom, or a partner.</summary>
    public static string Name(string? eventType, string? sex, string? partnerSex) =>
        !IsWedding(eventType)
            ? Texts.Family.CoupleRolePartner
            : sex is not ("M" or "F") || partnerSex is not ("M" or "F") || sex == partnerSex
                ? Texts.Family.CoupleRoleSpouse
                : sex == "M" ? Texts.Family.CoupleRoleGroom : Texts.Family.CoupleRoleBride;
}
