using Solnolio.Core.Localization;

namespace Solnolio.Core.Records;

/// <summary>One note's input: its kind, its text, and (for the research kinds) the tasks it is examined against.</summary>
public sealed record NoteInput(
  string Type,
  string Text,
  IReadOnlyList<Guid>? Tasks = null) {

  /// <summary>
  /// These explicit properties replace the positional ones, so the record has no init setters and
  /// with-expressions cannot change Type, Text or Tasks.
  /// </summary>
  public string Type { get; } = Type;
  public string Text { get; } = Text;
  /// <summary>
  /// Null and an empty list both mean no tasks; nothing here checks that only the kinds in ForTasks
  /// carry tasks.
  /// </summary>
  public IReadOnlyList<Guid>? Tasks { get; } = Tasks;
}

/// <summary>The note kinds, in their display order. A kind is a frozen value; its display phrase is a translated lookup.</summary>
public static class NoteTypes {

  /// <summary>The kinds, general first so a fresh note defaults to it.</summary>
  public static IReadOnlyList<string> All { get; } = ["general", "biography", "research", "analysis", "transcript", "story"];

  /// <summary>The kinds that may be examined against a task: the research ones.</summary>
  public static IReadOnlyList<string> ForTasks { get; } = ["research", "analysis"];

  /// <summary>Whether a note of this kind may name tasks as what it examines.</summary>
  public static bool LinksToTasks(string type) =>
    ForTasks.Contains(type);

  /// <summary>The note kind's display phrase (the lookup to show alongside the value).</summary>
  public static string Name(string type) =>
    type switch {
      "biography" => Texts.Notes.TypeBiography,
      "research" => Texts.Notes.TypeResearch,
      "analysis" => Texts.Notes.TypeAnalysis,
      "transcript" => Texts.Notes.TypeTranscript,
      "story" => Texts.Notes.TypeStory,
      _ => Texts.Notes.TypeGeneral,
    };

  /// <summary>The note kind as it phrases inside a history activity clause.</summary>
  public static Phrase Kind(string type) =>
    type switch {
      "biography" => Texts.KindsHistory.NoteBiography,
      "research" => Texts.KindsHistory.NoteResearch,
      "analysis" => Texts.KindsHistory.NoteAnalysis,
      "transcript" => Texts.KindsHistory.NoteTranscript,
      "story" => Texts.KindsHistory.NoteStory,
      _ => Texts.KindsHistory.NoteGeneral,
    };
}
