namespace Solnolio.Core.Records;

/// <summary>
/// The fact kinds the overview page shows by default, the event types it starts with.
/// </summary>
public static class OverviewEvents {

  /// <summary>The event types the page shows until the viewer chooses otherwise.</summary>
  public static IReadOnlyList<string> DefaultTypes { get; } = [
    "BIRT", "CHR", "BAPM", "CHRA", "CONF", "ENGA", "MARR", "DIV", "ANUL", "CENS", "EMIG", "IMMI", "DEAT", "BURI", "CREM",
  ];

  /// <summary>Whether a viewer's saved choice is absent or exactly the default set.</summary>
  public static bool IsDefault(IEnumerable<string>? choice) =>
    choice is null || Chosen(choice).SetEquals(DefaultTypes);

  /// <summary>The event types the life timeline shows: the vital events, whatever the overview displays.</summary>
  public static IReadOnlySet<string> LifeTimelineTypes { get; } = new HashSet<string>(StringComparer.Ordinal) {
    "BIRT", "CHR", "BAPM", "MARR", "DIV", "ANUL", "DEAT", "BURI", "CREM",
  };

  /// <summary>The viewer's chosen event types, the saved choice or, the nothing-saved state, the defaults.</summary>
  public static IReadOnlySet<string> Chosen(IEnumerable<string>? choice) =>
    new HashSet<string>(choice ?? DefaultTypes, StringComparer.Ordinal);
}
