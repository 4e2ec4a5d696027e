/*
 * Runs a dialog that merges two person records into one. LoadAsync reads the facts for both ids
 * off the UI thread and passes them to the UI thread, where Show asks PersonMergePlanner for a
 * plan and fills the observable row lists the view binds to. SwapKept plans again with the other
 * record kept, which rebuilds every row. Merge turns the rows' current settings into
 * PersonMergeChoices through Choices and writes them through the database service. Merge, Cancel,
 * Skip and MergeParentsFirst report how the dialog ended through the finished callback. Nothing
 * that reads _facts or _plan can work until loading has succeeded.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Combine two records that are really one person. One of them survives,
/// with the other's links, names, events, notes, sources, media and work;
/// the other is deleted.
/// </summary>
public sealed partial class PersonMergeViewModel : ViewModelBase
{
	private readonly IDatabaseService _database;
	/// <summary>
	/// The two record ids as given; which one survives first is decided by
	/// PersonMergePlanner.DefaultKeep, not by this order.
	/// </summary>
	private readonly Guid _first, _second;
	private readonly DateFormatter _formatter;
	/// <summary>
	/// Runs a delegate on the UI thread; LoadAsync sets bound properties only through it, because
	/// its continuation may be on a pool thread.
	/// </summary>
	private readonly Action<Action> _onUiThread;
	/// <summary>
	/// Receives how the dialog ended; every command that closes the dialog calls it.
	/// </summary>
	private readonly Action<PersonMergeResult> _finished;

	/// <summary>
	/// Set only by LoadAsync; Show, RelativeRow, RoleWord and the name helpers read it with the
	/// null-forgiving operator, so they must not run before loading succeeds.
	/// </summary>
	private PersonMergeFacts? _facts;
	/// <summary>
	/// Replaced by each Show; while null, CanMerge is false and SwapKept and Merge do nothing.
	/// </summary>
	private PersonMergePlan? _plan;

	public PersonMergeViewModel(
		IDatabaseService database, Guid first, Guid second, DateFormatter formatter,
		Action<Action> onUiThread, Action<PersonMergeResult> finished,
		bool hasMoreWaiting = false)
	{
		_database = database;
		_first = first;
		_second = second;
		_formatter = formatter;
		_onUiThread = onUiThread;
		_finished = finished;
		HasMoreWaiting = hasMoreWaiting;
	}

	public string Heading => Texts.Merge.Heading;
	public string Help => Texts.Merge.Help;

	/// <summary>There are more candidates waiting, so Skip means
	/// "not these two, show me the next".</summary>
	public bool HasMoreWaiting { get; }

	/// <summary>
	/// Starts true and is cleared on the UI thread whether loading succeeds, finds nothing or
	/// throws.
	/// </summary>
	[ObservableProperty] public partial bool IsLoading { get; private set; } = true;
	[ObservableProperty, NotifyPropertyChangedFor(nameof(CanMerge))]
	public partial bool IsWriting { get; private set; }

	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasNotice))]
	public partial string? Notice { get; private set; }
	public bool HasNotice => Notice is not null;

	/// <summary>The merge is refused, so there is nothing to do.</summary>
	[ObservableProperty, NotifyPropertyChangedFor(nameof(CanMerge))]
	public partial bool IsRefused { get; private set; }
	/// <summary>
	/// _plan is a plain field with no change notification, so Show raises CanMerge itself after
	/// replacing it.
	/// </summary>
	public bool CanMerge => _plan is not null && !IsRefused && !IsWriting;

	/// <summary>
	/// Default NameParts keep the bindings from seeing null before the first Show.
	/// </summary>
	[ObservableProperty] public partial NameParts KeptName { get; private set; } = new NameParts();
	[ObservableProperty] public partial string? KeptLife { get; private set; }
	[ObservableProperty] public partial NameParts OtherName { get; private set; } = new NameParts();
	[ObservableProperty] public partial string? OtherLife { get; private set; }

	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasFieldRows))]
	public partial IReadOnlyList<MergeChoiceRow> FieldRows { get; private set; } = Array.Empty<MergeChoiceRow>();
	public bool HasFieldRows => FieldRows.Count > 0;

	[ObservableProperty] public partial IReadOnlyList<MergeNameRow> Names { get; private set; } = Array.Empty<MergeNameRow>();

	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasEvents))]
	public partial IReadOnlyList<MergeEventRowViewModel> Events { get; private set; } = Array.Empty<MergeEventRowViewModel>();
	public bool HasEvents => Events.Count > 0;

	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasFamily))]
	public partial IReadOnlyList<MergeChoiceRow> LinkRows { get; private set; } = Array.Empty<MergeChoiceRow>();

	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasFamily))]
	public partial IReadOnlyList<MergeParentConflictRow> ParentConflicts { get; private set; } = Array.Empty<MergeParentConflictRow>();

	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasFamily))]
	public partial IReadOnlyList<string> FamilyLines { get; private set; } = Array.Empty<string>();
	/// <summary>
	/// Each of the three lists notifies HasFamily, so any one being non-empty shows the family
	/// section.
	/// </summary>
	public bool HasFamily => LinkRows.Count > 0 || ParentConflicts.Count > 0 || FamilyLines.Count > 0;

	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasRelatives))]
	public partial IReadOnlyList<MergeRelativeRow> Relatives { get; private set; } = Array.Empty<MergeRelativeRow>();
	public bool HasRelatives => Relatives.Count > 0;

	[ObservableProperty, NotifyPropertyChangedFor(nameof(HasMoves))]
	public partial string MovesText { get; private set; } = "";
	public bool HasMoves => MovesText.Length > 0;

	/// <summary>
	/// Reads both records, then plans the merge on the UI thread; a null read finishes the dialog
	/// as skipped.
	/// </summary>
	public async Task LoadAsync()
	{
		try
		{
			// ConfigureAwait(false) means the rest may run off the UI thread, so every property
			// change below goes through _onUiThread.
			var facts = await _database.ReadMergeAsync(_first, _second).ConfigureAwait(false);
			_onUiThread(() =>
			{
				IsLoading = false;
				// No facts for the pair: the dialog ends as Skipped with no pairs to merge next,
				// and nothing is shown.
				if (facts is null) { _finished(new PersonMergeResult(PersonMergeEnd.Skipped, Array.Empty<(Guid, Guid)>())); return; }
				_facts = facts;
				Show(PersonMergePlanner.DefaultKeep(facts));
			});
		}
		catch (Exception ex)
		{
			// Any failure shows its message and sets IsRefused, which keeps CanMerge false while
			// the dialog stays open.
			_onUiThread(() => { IsLoading = false; Notice = ex.Message; IsRefused = true; });
		}
	}

	[RelayCommand]
	private void SwapKept()
	{
		// Planning with OtherId swaps the sides; all rows are built anew, so choices made in the
		// old rows return to the plan's defaults.
		if (_plan is not null) Show(_plan.OtherId);
	}

	private void Show(Guid keepId)
	{
		// The plan decides refusal, conflicts and defaults for this choice of survivor; every list
		// below is rebuilt from it.
		var plan = PersonMergePlanner.Plan(_facts!, keepId);
		_plan = plan;
		var keptRecord = plan.Keep.Record;
		var otherRecord = plan.Other.Record;
		KeptName = keptRecord.PreferredName?.Parts ?? new NameParts();
		OtherName = otherRecord.PreferredName?.Parts ?? new NameParts();
		KeptLife = Life(keptRecord);
		OtherLife = Life(otherRecord);
		IsRefused = plan.Refusal != MergeRefusal.None;
		Notice = plan.Refusal switch
		{
			MergeRefusal.Ancestor => Texts.Merge.RefusedAncestor,
			MergeRefusal.Partners => Texts.Merge.RefusedPartners,
			MergeRefusal.Locked => Texts.Merge.RefusedLocked,
			_ => null,
		};

		FieldRows = FieldChoices(plan);
		Names = NameRows(plan);
		var events = new List<MergeEventRowViewModel>();
		events.AddRange(plan.Events.Select(EventRow));
		Events = events;
		var linkRows = new List<MergeChoiceRow>();
		// Each link row is tagged with the relative's id, which Choices casts back to Guid to
		// build UseOtherLinkFor.
		linkRows.AddRange(plan.LinkConflicts.Select(c =>
			new MergeChoiceRow(
				Texts.Merge.RelativeLabel(RoleWord(c.Role, c.RelativeId), RelativeName(c.RelativeId)),
				LinkText(c.Keep), LinkText(c.Other), c.DefaultUseOther, c.RelativeId)));
		LinkRows = linkRows;
		var parentRows = new List<MergeParentConflictRow>();
		parentRows.AddRange(plan.BirthParentConflicts.Select(ParentRow));
		ParentConflicts = parentRows;
		FamilyLines = Moving(plan);
		var relatives = new List<MergeRelativeRow>();
		relatives.AddRange(plan.Relatives.Select(RelativeRow));
		Relatives = relatives;
		MovesText = Moves(plan.Other);

		// Needed because _plan changed without notification; IsRefused and IsWriting notify
		// CanMerge on their own.
		OnPropertyChanged(nameof(CanMerge));
	}

	[RelayCommand]
	private async Task Merge()
	{
		// The command can run without the button's enabled state, so CanMerge is checked again
		// here.
		var plan = _plan;
		if (plan is null || !CanMerge) return;
		var choices = Choices(plan);
		// The names are compared as rendered text, so two records with different name parts that
		// read the same get the single-name description.
		var keptName = PersonText.Name(KeptName);
		var otherName = PersonText.Name(OtherName);
		// One name is enough when both records carry the same one.
		var description = keptName == otherName
			? Texts.ToolsHistory.MergedSameName(keptName)
			: Texts.ToolsHistory.Merged(otherName, keptName);

		// IsWriting turns CanMerge off during the write; finally clears it after success or
		// failure.
		IsWriting = true;
		Notice = null;
		try
		{
			await _database.MergePersonsAsync(choices, description);

			// Relatives judged to be the same person are handed on to be merged next.
			var alsoSame = Relatives
				.Where(r => r.Decision == 0) // merge next
				.Select(r => (r.Pair.KeepRelativeId, r.Pair.OtherRelativeId))
				.ToList();
			// The result carries the relative pairs to merge next, a message, and the kept and
			// deleted ids, in that order after the end kind.
			_finished(new PersonMergeResult(PersonMergeEnd.Merged,
				alsoSame,
				Texts.Merge.MergedMessage(description),
				null,
				(choices.KeepId, choices.OtherId)));
		}
		catch (Exception ex) when (ex is InvalidOperationException or IOException or NotSupportedException)
		{
			// The database refused; say so.
			Notice = ex.Message;
		}
		finally
		{
			IsWriting = false;
		}
	}

	[RelayCommand]
	private void Cancel()
	{
		_finished(new PersonMergeResult(PersonMergeEnd.Cancelled, Array.Empty<(Guid, Guid)>(), null, null, null));
	}

	[RelayCommand]
	private void Skip()
	{
		_finished(new PersonMergeResult(PersonMergeEnd.Skipped, Array.Empty<(Guid, Guid)>(), null, null, null));
	}

	[RelayCommand]
	private void MergeParentsFirst(MergeParentConflictRow row)
	{
		// A null Keep means the survivor has no matching parent, so there is no pair to merge
		// first and the command does nothing.
		var keep = row.Conflict.Keep;
		if (keep is not null)
		{
			// Ends the dialog asking for the two parents to be merged before these two people.
			_finished(new PersonMergeResult(PersonMergeEnd.MergeFirst, Array.Empty<(Guid, Guid)>(), null,
				(keep.RelativeId, row.Conflict.Other.RelativeId), null));
		}
	}

	/// <summary>Decide what ends up on the surviving record.</summary>
	internal PersonMergeChoices Choices(PersonMergePlan plan)
	{
		var keptRecord = plan.Keep.Record;
		var otherRecord = plan.Other.Record;
		// Starts from the plan's defaults and overrides each part with what the rows show now.
		return plan.DefaultChoices() with
		{
			Sex = Pick("sex", keptRecord.Sex, otherRecord.Sex, plan.DefaultSex),
			Living = Pick("living", keptRecord.Living, otherRecord.Living, plan.DefaultLiving),
			Privacy = Pick("privacy", keptRecord.Privacy, otherRecord.Privacy, plan.DefaultPrivacy),
			PreferredNameId = Names.FirstOrDefault(n => n.IsPreferred)?.Id ?? plan.DefaultPreferredName,
			Events = Events
				.Where(e => e.IsPair)
				.Select(e => new MergeEventChoice(e.Row.Keep.Id, e.Row.Other.Id, e.Action))
				.ToList(),
			UseOtherLinkFor = LinkRows
				.Where(r => r.UseRight)
				.Select(r => (Guid)r.Tag)
				.ToHashSet(),
			DisproveLinks = ParentConflicts
				.Select(r => r.Disproved)
				.OfType<Guid>()
				.ToList(),
			PictureMediaId = Pick("picture",
				plan.Keep.PictureMediaId, plan.Other.PictureMediaId,
				plan.Keep.PictureMediaId ?? plan.Other.PictureMediaId),
			NotSame = Relatives
				.Where(r => r.Decision == 2) // not the same person
				.Select(r => (r.Pair.KeepRelativeId, r.Pair.OtherRelativeId))
				.ToList(),
		};
	}

	/// <summary>
	/// Rows appear only for fields the plan finds in conflict; each string tag is the key Pick
	/// searches for, so the tags must match those in Choices.
	/// </summary>
	private static List<MergeChoiceRow> FieldChoices(PersonMergePlan plan)
	{
		var keptRecord = plan.Keep.Record;
		var otherRecord = plan.Other.Record;
		var rows = new List<MergeChoiceRow>();
		if (plan.SexConflicts)
		{
			rows.Add(new MergeChoiceRow(Texts.Common.Sex,
				SexWord(keptRecord.Sex), SexWord(otherRecord.Sex), false, "sex"));
		}
		if (plan.LivingConflicts)
		{
			rows.Add(new MergeChoiceRow(Texts.Common.Living,
				LivingWord(keptRecord.Living), LivingWord(otherRecord.Living), false, "living"));
		}
		if (plan.PrivacyConflicts)
		{
			rows.Add(new MergeChoiceRow(Texts.Merge.Privacy,
				PrivacyWord(keptRecord.Privacy), PrivacyWord(otherRecord.Privacy),
				plan.DefaultPrivacy == otherRecord.Privacy, "privacy"));
		}
		if (plan.PictureConflicts)
		{
			rows.Add(new MergeChoiceRow(Texts.Merge.Picture,
				Texts.Merge.LeftPicture, Texts.Merge.RightPicture, false, "picture"));
		}
		return rows;
	}

	private static List<MergeNameRow> NameRows(PersonMergePlan plan)
	{
		// One fresh group string per call, shared by every name row of this Show and different
		// from any earlier call.
		var group = Guid.NewGuid().ToString("N");
		// For each pair of names the plan found alike, the first item's id marks the row as on
		// both sides.
		var both = plan.SameNames.Select(n => n.Item1.Id).ToHashSet();
		var keptIds = plan.Keep.Record.Names.Select(n => n.Id).ToHashSet();
		return plan.Names.Select(n => new MergeNameRow(
			n.Id, n.Parts, PersonText.NameKind(n.Type, n.TypePhrase),
			both.Contains(n.Id) ? Texts.Merge.SideBoth
				: keptIds.Contains(n.Id) ? Texts.Merge.SideLeft : Texts.Merge.SideRight,
			n.Id == plan.DefaultPreferredName, group)).ToList();
	}

	private MergeEventRowViewModel EventRow(MergeEventRow row)
	{
		// Take the kind from whichever side has the event.
		var shown = row.Keep ?? row.Other;
		var kind = shown.TypeName;
		// A couple event names the partner when one is known, otherwise it is worded as a family
		// event.
		if (shown.CoupleId is not null)
		{
			var partner = shown.Partner;
			kind = partner is null ? Texts.Merge.EventOfFamily(kind) : Texts.Merge.EventWithPartner(kind, PersonText.Name(partner.Name));
		}
		// Paired rows get a match word and one-sided rows get a stays or moves-over word; each of
		// these two is null for the other kind of row.
		var matched = row.Match switch
		{
			MergeEventMatch.Same => Texts.Merge.Same,
			MergeEventMatch.Agrees => Texts.Merge.Agrees,
			MergeEventMatch.Differs => Texts.Merge.Differs,
			_ => null,
		};
		var nothing = row.Match switch
		{
			MergeEventMatch.OnlyKeep => Texts.Merge.EventStays,
			MergeEventMatch.OnlyOther => Texts.Merge.EventMovesOver,
			_ => null,
		};
		return new MergeEventRowViewModel(row, kind, EventText(row.Keep), EventText(row.Other), matched, nothing);
	}

	/// <summary>
	/// A missing side shows a dash; otherwise the parts are joined with middle dots, such as "1820,
	/// York · 3 sources".
	/// </summary>
	private string EventText(PersonEventRecord? e)
	{
		if (e is null) return "—";
		var parts = new List<string>();
		if (!e.Occurred) parts.Add(Texts.Merge.DidNotHappen);
		// Date and place are joined by a comma with blanks dropped; the place falls back to the
		// text as recorded.
		var when = string.Join(", ", new[] { _formatter.Format(e.DateValue, e.DatePhrase), e.Place ?? e.PlaceRecorded }
			.Where(p => !string.IsNullOrWhiteSpace(p)));
		if (when.Length > 0) parts.Add(when);
		if (!string.IsNullOrWhiteSpace(e.Value)) parts.Add(e.Value);
		if (e.Citations > 0) parts.Add(Texts.Merge.EventSources(e.Citations));
		return parts.Count > 0 ? string.Join(" · ", parts) : Texts.Merge.NothingRecorded;
	}

	/// <summary>
	/// The heading is worded by the parent's sex; the disproved choice is the survivor's parent
	/// with life years, or the no-third-parent wording when the survivor has none.
	/// </summary>
	private MergeParentConflictRow ParentRow(MergeBirthParentConflict c)
	{
		var offered = c.Sex switch
		{
			"M" => Texts.Merge.TwoBirthFathers,
			"F" => Texts.Merge.TwoBirthMothers,
			_ => Texts.Merge.ThirdBirthParent,
		};
		var disproved = c.Keep is null ? Texts.Merge.NoThirdParent
			: RelativeText(c.Keep.RelativeId);
		return new MergeParentConflictRow(c, offered, disproved, RelativeText(c.Other.RelativeId));
	}

	/// <summary>
	/// A relative without a card gets an empty name and no life years.
	/// </summary>
	private MergeRelativeRow RelativeRow(MergeRelativePair pair)
	{
		var cards = _facts!.RelativeCards;
		var keep = cards.GetValueOrDefault(pair.KeepRelativeId);
		var other = cards.GetValueOrDefault(pair.OtherRelativeId);
		return new MergeRelativeRow(pair,
			RoleWord(pair.Role, pair.KeepRelativeId),
			keep?.Name ?? new NameParts(), CardLife(keep),
			other?.Name ?? new NameParts(), CardLife(other));
	}

	/// <summary>Which relations come over with the deleted record, and which
	/// the survivor already has.</summary>
	private List<string> Moving(PersonMergePlan plan)
	{
		var lines = new List<string>();
		// Relatives on both sides are already the survivor's; the rest come over.
		void Add(MergeRole role, IEnumerable<Guid> keep, IEnumerable<Guid> other)
		{
			var kept = keep.ToHashSet();
			// Distinct lists each relative once, and the surviving person is skipped when it shows
			// up among the other record's relatives.
			foreach (var id in other.Distinct())
			{
				if (id == plan.KeepId) continue;
				var who = RelativeName(id);
				var relation = RoleWordLower(role, id);
				lines.Add(kept.Contains(id)
					? Texts.Merge.OnBothSides(who, relation)
					: Texts.Merge.MovesOver(who, relation));
			}
		}
		Add(MergeRole.Parent, plan.Keep.Parents.Select(l => l.RelativeId), plan.Other.Parents.Select(l => l.RelativeId));
		Add(MergeRole.Partner, plan.Keep.Couples.Select(c => c.PartnerId).OfType<Guid>(), plan.Other.Couples.Select(c => c.PartnerId).OfType<Guid>());
		Add(MergeRole.Child, plan.Keep.Children.Select(l => l.RelativeId), plan.Other.Children.Select(l => l.RelativeId));
		// Sibling groups are given as one line, not per sibling.
		if (plan.Other.SiblingGroups > 0)
			lines.Add(Texts.Merge.SiblingsMoveOver);
		return lines;
	}

	/// <summary>
	/// Counts only what the deleted record brings, leaving out zero counts: 2 sources, 0 notes and
	/// 1 media item give a text built from the source and media counts alone.
	/// </summary>
	private static string Moves(MergeSide other)
	{
		var counted = other.Record;
		var attachments = other.Attachments;
		var parts = new List<string>();
		void Count(int count, Func<long, string> text) { if (count > 0) parts.Add(text(count)); }
		Count(counted.Sources.Count, Texts.Merge.SourceCount);
		Count(counted.Notes.Count, Texts.Merge.NoteCount);
		Count(attachments.Media, Texts.Merge.MediaCount);
		Count(counted.Tags.Count, Texts.Merge.TagCount);
		Count(counted.Tasks.Count, Texts.Merge.TaskCount);
		Count(attachments.OthersEvents, Texts.Merge.OthersEventCount);
		Count(attachments.Associations, Texts.Merge.AssociationCount);
		Count(attachments.Personas, Texts.Merge.PersonaCount);
		Count(attachments.Identifiers, Texts.Merge.IdentifierCount);
		Count(attachments.WebLinks, Texts.Merge.WebLinkCount);
		// An empty result makes HasMoves false and hides the line.
		return parts.Count > 0 ? Texts.Merge.AlsoMoves(string.Join(", ", parts)) : "";
	}

	/// <summary>The side chosen in the field's row, or the fallback when
	/// the field has no row.</summary>
	private T Pick<T>(string field, T keepValue, T otherValue, T fallback)
	{
		// Equals compares the boxed tag, so rows tagged with a Guid never match a field name; with
		// no matching row the fallback is returned.
		var row = FieldRows.FirstOrDefault(r => Equals(r.Tag, field));
		return row is null ? fallback : (row.UseRight ? otherValue : keepValue);
	}

	/// <summary>The relative's role, worded by the relative's sex.</summary>
	private string RoleWord(MergeRole role, Guid relativeId)
	{
		// A relative without a card has no sex, which gives the neutral word.
		var sex = _facts!.RelativeCards.GetValueOrDefault(relativeId)?.Sex;
		return role switch
		{
			MergeRole.Parent => sex switch { "M" => Texts.Merge.Father, "F" => Texts.Merge.Mother, _ => Texts.Merge.Parent },
			MergeRole.Child => sex switch { "M" => Texts.Merge.Son, "F" => Texts.Merge.Daughter, _ => Texts.Merge.Child },
			_ => Texts.Merge.Partner,
		};
	}

	private string RoleWordLower(MergeRole role, Guid relativeId)
	{
		var sex = _facts!.RelativeCards.GetValueOrDefault(relativeId)?.Sex;
		return role switch
		{
			MergeRole.Parent => sex switch { "M" => Texts.Merge.FatherLower, "F" => Texts.Merge.MotherLower, _ => Texts.Merge.ParentLower },
			MergeRole.Child => sex switch { "M" => Texts.Merge.SonLower, "F" => Texts.Merge.DaughterLower, _ => Texts.Merge.ChildLower },
			_ => Texts.Merge.PartnerLower,
		};
	}

	private string RelativeName(Guid id) =>
		_facts!.RelativeCards.TryGetValue(id, out var card) ? PersonText.Name(card.Name) : Texts.Common.UnknownLower;

	private string RelativeText(Guid id)
	{
		var name = RelativeName(id);
		// The name is followed by life years when the card has any, otherwise it stands alone.
		return _facts!.RelativeCards.TryGetValue(id, out var card) && CardLife(card) is { } life
			? $"{PersonText.Name(card.Name)}, {life}" : name;
	}

	private string? CardLife(DuplicatePerson? person)
	{
		if (person is null) return null;
		string? birth = person.Birth is { } b ? _formatter.FormatYear(b.DateValue, b.DatePhrase) : null;
		string? death = person.Death is { } d ? _formatter.FormatYear(d.DateValue, d.DatePhrase) : null;
		// Birth 1820 and no death give "1820–"; no birth and death 1890 give "?–1890"; neither
		// gives null.
		return birth is null && death is null ? null : $"{birth ?? "?"}–{death}";
	}

	private string? Life(PersonRecord record)
	{
		// Birth and Death are tuples whose first item holds the event's date.
		string? birth = record.Birth is { } b ? _formatter.FormatYear(b.Item1.DateValue, b.Item1.DatePhrase) : null;
		string? death = record.Death is { } d ? _formatter.FormatYear(d.Item1.DateValue, d.Item1.DatePhrase) : null;
		return birth is null && death is null ? null : $"{birth ?? "?"}–{death}";
	}

	private static string LinkText(MergeLink link)
	{
		// The pedigree value is shown by its display name, or as the raw value when it is not
		// among the choices; a status, when present, follows after a dot.
		var pedigree = NewRelationRow.PedigreeChoices.FirstOrDefault(c => c.Value == link.Pedigree)?.Name
			?? link.Pedigree;
		return link.Status is null ? pedigree : $"{pedigree} · {LinkStatuses.Name(link.Status)}";
	}

	private static string SexWord(string? sex) => sex switch
	{
		"M" => Texts.Common.Male,
		"F" => Texts.Common.Female,
		"X" => Texts.Common.OtherSex,
		_ => Texts.Common.Unknown,
	};

	private static string LivingWord(bool? living) => living switch
	{
		true => Texts.Common.Living,
		false => Texts.Merge.Deceased,
		null => Texts.Merge.Automatic,
	};

	private static string PrivacyWord(string? privacy) => privacy switch
	{
		"private" => Texts.Merge.Private,
		"public" => Texts.Merge.Public,
		_ => Texts.Merge.Default,
	};
}
