using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One row of the redirect dialog: a flagged record, whether to give it the
/// suggested target, and the target to give it.
/// </summary>
/// <param name="row">The flagged record.</param>
/// <param name="from">The flagged fragment, as written.</param>
/// <param name="to">The starting target, if any.</param>
public sealed partial class ProblemFixChoice(ProblemRow row, string from, string to)
	: ObservableObject {
	/// <summary>
	/// The record being fixed.
	/// </summary>
	public ProblemRow Row { get; } = row;

	/// <summary>
	/// The record's name parts.
	/// </summary>
	public NameParts? Name => Row.Name;

	/// <summary>
	/// The flagged fragment, as written.
	/// </summary>
	public string From { get; } = from;

	/// <summary>
	/// Whether the suggestion is a surname the writer may still change.
	/// </summary>
	public bool IsEditable => Row.Fix?.Kind is ProblemKind.SurnameInCapitals;

	/// <summary>
	/// The complement of <see cref="IsEditable"/>.
	/// </summary>
	public bool IsFixed => !IsEditable;

	/// <summary>
	/// Whether this record is to be given the suggested target.
	/// </summary>
	[ObservableProperty]
	public partial bool IsChosen { get; set; } = true;

	/// <summary>
	/// The target to give the record.
	/// </summary>
	[ObservableProperty]
	public partial string To { get; set; } = to;

	/// <summary>
	/// The redirect this row will give the record.
	/// </summary>
	public ProblemFix? Fix => IsEditable
		? Row.Fix! with { Surname = To.Trim() }
		: Row.Fix;
}

/// <summary>
/// The dialog offering redirects for the records the register flags as
/// unrecognised.
/// </summary>
public sealed class ProblemFixDialogViewModel : DialogViewModel {
	/// <summary>
	/// The rows the dialog lists, one per flagged record.
	/// </summary>
	public required IReadOnlyList<ProblemFixChoice> Choices { get; init; }

	/// <summary>
	/// What the dialog is asking, over the list.
	/// </summary>
	public string Message => Texts.Problems.FixAllMessage;

	/// <summary>
	/// Whether the window may be resized.
	/// </summary>
	public override bool IsResizable => true;

	/// <summary>
	/// The redirects chosen: one for every row left on, leaving out editable
	/// rows whose target is empty.
	/// </summary>
	public IReadOnlyList<ProblemFix> Chosen
		=> [.. Choices
			.Where(c => c.IsChosen && (!c.IsEditable || c.To.Trim().Length > 0))
			.Select(c => c.Fix!)];
}
