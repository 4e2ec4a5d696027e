/*
 * Gives the Research part of the Settings page its six texts through one TextArea named
 * "SettingsResearch". Each property's index is the position of its name in the key list and of its
 * entry in the entry list.
 */
#pragma warning disable MA0048, CA1707, CA1810, S1067
namespace Solnolio.Core.Localization.Texts;

/// <summary>The texts on Ættir's page Settings in its Research part.</summary>
public static class SettingsResearch
{
    public static string Suggestions => _area.Text(0);
    public static string SuggestionsHelp => _area.Text(1);
    public static string FieldTasks => _area.Text(2);
    public static string FieldTasksHelp => _area.Text(3);
    public static string Score => _area.Text(4);
    public static string ScoreHelp => _area.Text(5);

    /// <summary>
    /// None of these six entries has placeholders or a note, so this class calls only Text and
    /// never Format.
    /// </summary>
    internal static readonly TextArea _area = new(
        "SettingsResearch",
        ["Suggestions", "SuggestionsHelp", "FieldTasks", "FieldTasksHelp", "Score", "ScoreHelp"],
        [
            new("Research suggestions"),
            new("What is not recorded about a person yet, listed under their research tasks."),
            new("Research tasks from fields"),
            new("A button in empty or incomplete fields that makes a research task."),
            new("Research score"),
            new("How much of a person's life is recorded, out of 100.")
        ]);
}
