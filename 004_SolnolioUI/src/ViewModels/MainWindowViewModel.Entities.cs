using System;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A pill rendered on a People collection item body, above the name.
/// </summary>
/// <param name="Text">Label on the pill.</param>
/// <param name="ToolTip">Hover text explaining the pill.</param>
/// <param name="IsWarning">True for cautionary pills, false for informational ones.</param>
public sealed record PersonBadge(string Text, string ToolTip, bool IsWarning = false);

/// <summary>
/// One row of a person's Names editor: a name as entered, and its data-entry kind.
/// </summary>
public sealed record PersonNameRow(
	Guid Id,
	string Name,
	string Kind,
	string? Notes,
	bool IsPreferred,
	string? Citations,
	bool IsEditable = false)
{
	/// <summary>
	/// Declared get-only, without init, so a with-expression cannot change Kind; Description
	/// therefore always reflects the value given at construction.
	/// </summary>
	public string Kind { get; } = Kind;

	/// <summary>
	/// Get-only like Kind: Notes is fixed at construction. Only null drops the separator in
	/// Description, so an empty note still yields the kind followed by " · ".
	/// </summary>
	public string? Notes { get; } = Notes;

	/// <summary>The second line under the name: kind, plus any note.</summary>
	public string Description => Notes is null ? Kind : $"{Kind} · {Notes}";
}

/// <summary>
/// A link to another person: the linked person's id, their display name, and —
/// where known — a formatted date.
/// </summary>
/// <param name="Id">The linked person's Id.</param>
/// <param name="Name">Their display name — the click target.</param>
/// <param name="Before">Formatted date, null when unknown.</param>
public sealed record EventPersonLink(Guid Id, string Name, string? Before = null)
{
	/// <summary>True when a date rides along behind the name.</summary>
	public bool HasBefore => Before is not null;
}
