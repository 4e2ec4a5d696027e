/*
 * Holds past-tense descriptions of changes to tree settings, which its summary places in the
 * database's history. Unlike the card classes, every member returns a Phrase from _area.Phrase
 * rather than a string from Text. Two members pass a value for their placeholder; three pass only
 * the position.
 */
using System.Runtime.CompilerServices;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Past-tense descriptions of changes to the tree, recorded in the database's history.
/// </summary>
public static class SettingsHistory
{
    /// <summary>
    /// The five keys and five entries match by position. Entry 0 declares {country}, and entry 2
    /// declares {years}.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("SettingsHistory", new[]
    {
        "SetDefaultCountry", "RemovedDefaultCountry", "SetLivingYears", "SetUndecidedLiving",
        "SetUndecidedDeceased"
    }, new TextEntry[]
    {
        new("Set the default country to {country}", "country") { Note = "country is the name of a country." },
        new("Took away the default country"),
        new("Set the living-person rule to {years} years", "years") { Note = "years is a number such as 100." },
        new("Set persons with no birth date and no death to be protected as living"),
        new("Set persons with no birth date and no death to be treated as deceased"),
    });

    /// <summary>
    /// The argument fills {country}. The Phrase that comes back is produced by _area.Phrase, not by
    /// Format as the string members elsewhere are.
    /// </summary>
    public static Phrase SetDefaultCountry(object country) => _area.Phrase(0, country);
    public static Phrase RemovedDefaultCountry => _area.Phrase(1);
    /// <summary>
    /// By its Note, years is a number. A value of 100 fills the text "Set the living-person rule to
    /// {years} years" with 100.
    /// </summary>
    public static Phrase SetLivingYears(object years) => _area.Phrase(2, years);
    /// <summary>
    /// SetUndecidedLiving (3) and SetUndecidedDeceased (4) are the two opposite settings for
    /// persons with no birth date and no death.
    /// </summary>
    public static Phrase SetUndecidedLiving => _area.Phrase(3);
    public static Phrase SetUndecidedDeceased => _area.Phrase(4);
}
