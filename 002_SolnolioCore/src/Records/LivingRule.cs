namespace Solnolio.Core.Records;

using System;

/// <summary>
/// The living check's answer to "should this person be hidden?". Extracted so the decision is
/// pure (no db, no clock) and can be tested on its own.
///
///   recorded dead?  -> shown, whatever the birth date.
///   born within the last <see cref="Years"/>? -> hidden.
///   born earlier?   -> shown.
///   no birth date?  -> not worked out.
///
/// Whether a person without a living flag is protected as living is set by
/// <see cref="UndecidedLiving"/>.
/// </summary>
public sealed record LivingRule(
	int    Years,
	bool   UndecidedLiving)
	{
	/// <summary>
	/// Years clamped to something that cannot accidentally expose people: at least 70, at
	/// most 150.
	/// </summary>
	public static LivingRule Of(int years, bool undecidedLiving) =>
		new(Math.Clamp(years, 70, 150), undecidedLiving);

	/// <summary>
	/// The default protects unflagged people and hides anyone born within 110 years.
	/// </summary>
	public static LivingRule Default { get; } = new(110, true);

	/// <summary>
	/// One person's answer, from whether a death is recorded and their birth sort date: true
	/// when they should be hidden, false when they may be shown, and null when that cannot
	/// be worked out.
	/// </summary>
	public bool? Derive(bool deceased, int? birthSort, int today) =>
		deceased ? false : birthSort is not { } dob ? null : dob > today - Years * 10000;

	/// <summary>
	/// Whether a living flag counts as living: a set flag says so itself, an unset one
	/// follows <see cref="UndecidedLiving"/>.
	/// </summary>
	public bool ProtectsAsLiving(bool? living) =>
		living ?? UndecidedLiving;
	}
