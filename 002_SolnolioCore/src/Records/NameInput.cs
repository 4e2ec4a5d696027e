using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>One name's input: its type and refining phrase, optional date, and its components.</summary>
public sealed record NameInput(
  string Type,
  string TypePhrase,
  NameParts Parts,
  string? Text = null,
  string Form = "normalized",
  string? Language = null,
  DateColumns? Date = null,
  bool MakePreferred = false,
  IReadOnlyList<FactCitationInput>? Citations = null);
