using System;
using System.Collections.Generic;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One flagged record in the register: the problem, the record's name parts,
/// its life span and text, and the suggested fix, if any.
/// </summary>
public sealed record ProblemRow(
	Problem Problem,
	NameParts? Name,
	string? Life,
	string? Text) {
	/// <summary>
	/// The problem this row shows.
	/// </summary>
	public Problem Problem { get; } = Problem;

	/// <summary>
	/// Identifier of the flagged record.
	/// </summary>
	public Guid Id => Problem.PersonId;

	/// <summary>
	/// Whether a life span is known for the record.
	/// </summary>
	public bool HasLife => Life is not null;

	/// <summary>
	/// The suggestion, if any.
	/// </summary>
	public ProblemFix? Fix { get; init; }

	/// <summary>
	/// The text describing the fix, if any.
	/// </summary>
	public string? FixText { get; init; }

	/// <summary>
	/// Every possible interpretation of the flagged fragment.
	///
	/// <para>Empty when there is only the single fix.</para>
	/// </summary>
	public IReadOnlyList<ProblemReading> Readings { get; init; } = [];

	/// <summary>
	/// Whether there is a suggestion.
	/// </summary>
	public bool HasFix => Fix is not null;

	/// <summary>
	/// Whether there are several readings to choose among.
	/// </summary>
	public bool HasReadings => Readings.Count > 0;

	/// <summary>
	/// Whether there is a text describing the fix.
	/// </summary>
	public bool HasFixText => FixText is not null;
}
