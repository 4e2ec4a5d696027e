using Solnolio.Core.Dates;

namespace Solnolio.UI.ViewModels;

/// <summary>A problem row, with the date read from it and its text.</summary>
public sealed record ProblemReading(ProblemRow Row, GenDate Date, string Text);
