using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Graph;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The relationship editor on its own: the rows a new person is related by, a search to add
/// them, and the checks on them.
/// </summary>
public sealed partial class RelationTable : ViewModelBase
{
    private readonly RelativeLookup _relatives;
    private readonly Action<Action> _onUiThread;
    private readonly Func<RelativeFacts?> _self;
    private readonly Func<Guid, string?> _nameOf;
    private string? _subject;

    /// <summary>
    /// Rows keep the order they were added in, and ToInputs hands them on in that order.
    /// </summary>
    public ObservableCollection<NewRelationRow> Rows { get; } = [];

    public RelationTable(RelativeLookup relatives, Action<Action> onUiThread, Func<RelativeFacts?> self,
                         Func<Guid, string?> nameOf, bool withSearch = true)
    {
        _relatives = relatives;
        _onUiThread = onUiThread;
        _self = self;
        _nameOf = nameOf;

        if (withSearch && relatives.Search is { } search)
        {
            // Picking a person in the search adds them as a row with no kind chosen yet.
            Search = search(person =>
            {
                Add(person);
            });
            Search.Placeholder = Texts.Relations.SearchPlaceholder;
        }
    }

    public PersonSearchViewModel? Search { get; }
    public bool HasSearch => Search is not null;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNotice))]
    public partial string? Notice { get; private set; }
    public bool HasNotice => Notice is not null;

    /// <summary>What the sentences read as: "your wife", not a named person's wife.</summary>
    public string? Subject
    {
        get => _subject;
        set { _subject = value; Check(); }
    }

    /// <summary>Raised when the answer of <see cref="IsReady"/> may have moved.</summary>
    public event EventHandler? Changed;

    /// <summary>There is a tree to place the person in, and every row has been said.</summary>
    public bool IsReady => _self() is not null && Rows.All(r => r is { IsComplete: true, HasErrors: false });

    /// <summary>
    /// What the rows say, to be written when the person is — in the order the rows are, which is
    /// the order the reader gave them.
    /// </summary>
    public IReadOnlyList<RelationInput> ToInputs() => [.. Rows.Select(r => r.ToInput())];

    /// <summary>
    /// Adds a person as a row, unless they are already in the list, and reads their facts in the
    /// background.
    /// </summary>
    public void Add(PersonOption person, RelationKind? kind = null, string? pedigree = null)
    {
        // A person appears in the list at most once. Adding them again changes nothing and only
        // sets the notice.
        if (Rows.Any(r => r.Person.Id == person.Id))
        {
            Notice = Texts.Relations.AlreadyInList(person.Name);
            return;
        }
        Notice = null;

        var row = new NewRelationRow(person, Remove)
        {
            SelectedKind = kind is { } k
                ? NewRelationRow.KindChoices.Single(c => c.Value == k)
                : null,
        };

        if (pedigree is not null)
        {
            // A pedigree value with no matching choice is ignored, and the row keeps its default.
            var choice = NewRelationRow.PedigreeChoices.FirstOrDefault(c => c.Value == pedigree);
            if (choice is not null)
            {
                row.SelectedPedigree = choice;
            }
        }

        // Only changes to the kind, the pedigree or the facts can change the checks. Other
        // property changes do not rerun Check or raise Changed.
        row.PropertyChanged += (_, e) =>
        {
            switch (e.PropertyName)
            {
                case nameof(NewRelationRow.SelectedKind):
                case nameof(NewRelationRow.SelectedPedigree):
                case nameof(NewRelationRow.Facts):
                    Check();
                    OnChanged();
                    break;
            }
        };

        Rows.Add(row);
        // Changed is raised before the facts arrive, because a new row is incomplete and IsReady
        // has just turned false.
        OnChanged();
        // This is not awaited, so Add returns at once. Each path of ReadFactsAsync sets the row
        // back through the UI-thread callback, so nothing thrown escapes it.
        _ = ReadFactsAsync(row);
    }

    private void Remove(NewRelationRow row)
    {
        if (Rows.Remove(row))
        {
            Notice = null;
            Check();
            OnChanged();
        }
    }

    private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

    private async Task ReadFactsAsync(NewRelationRow row)
    {
        try
        {
            // The lookup runs off the UI thread. A null result, for an unknown id, is shown as the
            // person no longer being in the tree.
            var facts = await _relatives.ReadFacts(row.Person.Id, CancellationToken.None).ConfigureAwait(false);
            // ConfigureAwait(false) leaves the code on a pool thread, so row state may only be
            // touched inside _onUiThread.
            _onUiThread(() =>
            {
                if (facts is null)
                {
                    row.Messages = [new RelationMessage(Texts.Relations.NoLongerInTree(row.Name), true)];
                }
                else
                {
                    row.Facts = facts;
                }
            });
        }
        catch (Exception ex)
        {
            _onUiThread(() =>
            {
                row.Messages = [new RelationMessage(ex.Message, true)];
            });
        }
    }

    /// <summary>
    /// Asks the empty relationships and the comparisons between the persons given, and says each
    /// no to the reader — and paints in the couples the rows would make, the ones with no row of
    /// their own.
    /// </summary>
    public void Check()
    {
        if (Rows.Count == 0)
        {
            return;
        }

        // Without a tree to place the person in, rows that have their facts are cleared rather
        // than checked. Rows still loading keep their messages.
        if (_self() is not { } self)
        {
            foreach (var row in Rows.Where(r => r.Facts is not null))
            {
                row.Messages = [];
            }
            return;
        }

        // Rule issues are indexed by position in this list of complete rows, not in Rows. That is
        // why the loop matches issues on its own index.
        var ready = Rows.Where(r => r.IsComplete).ToList();
        var issues = RelationRules.Check(
            self,
            [.. ready.Select(r => r.ToProposed())],
            _relatives.IsAncestor);

        // What the tree already holds goes before what the rules say.
        var family = self.Id == Guid.Empty ? null : _relatives.FamilyOf?.Invoke(self.Id);
        var recorded = ready.Select(r => Recorded(r, self, family)).ToList();

        for (var index = 0; index < ready.Count; index++)
        {
            var row = ready[index];
            // The index is copied into its own local so the Where lambda below captures a fixed
            // value.
            var slot = index;

            // At most one recorded message comes first. Then the rule issues follow, errors ahead
            // of warnings, with duplicate sentences removed.
            row.Messages =
            [
                .. recorded[index] is { } known ? [known] : Enumerable.Empty<RelationMessage>(),
                .. issues
                    .Where(x => x.Row == slot)
                    .OrderByDescending(x => x.IsError)
                    .Select(x => new RelationMessage(row.Describe(x, self.Sex, Subject), x.IsError))
                    .Distinct(),
            ];
        }

        // The couples the rows would make — only when no row is already recorded and no
        // comparison has failed, because otherwise one of those is the news to be read.
        if (!issues.Any(x => x.IsError) && recorded.All(r => r is null))
        {
            foreach (var couple in CouplesMade(ready, self))
            {
                // The couple note is added after the row's existing messages and is marked as not
                // an error.
                couple.Item1.Messages =
                [
                    .. couple.Item1.Messages,
                    new RelationMessage(couple.Item2, false, true),
                ];
            }
        }

        // A row still missing its data is not an error.
        foreach (var row in Rows.Where(r => !r.IsComplete && r.Facts is not null))
        {
            row.Messages = [];
        }
    }

    /// <summary>
    /// An error for a row that relates the person to themselves, or that repeats a relationship
    /// the tree already records.
    /// </summary>
    private RelationMessage? Recorded(NewRelationRow row, RelativeFacts self, ImmediateFamily? family)
    {
        var id = row.Person.Id;
        var subject = Subject ?? Texts.Relations.TheNewPerson;

        // A row that is the person themselves is always reported, even when the family cannot be
        // read.
        if (id == self.Id)
        {
            return new RelationMessage(Texts.Relations.RelatedToThemselves(row.Name), true);
        }

        if (family is null)
        {
            return null;
        }

        var input = row.ToInput();
        string? said = input.Kind switch
        {
            _ when input.IsParent && family.Parents.Any(p => p.PersonId == id)
                => Texts.Relations.RecordedParent(row.Name, subject),
            RelationKind.Child when family.Unions.Any(u => u.Children.Any(c => c.PersonId == id))
                => Texts.Relations.RecordedChild(row.Name, subject),
            RelationKind.Partner when family.Unions.Any(u => u.PartnerId == id)
                => Texts.Relations.RecordedPartners(row.Name, subject),
            RelationKind.Sibling when SharesEverything(row.Facts!, self, family)
                => Texts.Relations.RecordedSiblings(row.Name, subject),
            _ => null,
        };

        return said is null ? null : new RelationMessage(said, true);
    }

    /// <summary>Two siblings are told apart by their parents, so a sibling the tree holds confirms nothing — unless they share them all.</summary>
    private static bool SharesEverything(RelativeFacts sibling, RelativeFacts self, ImmediateFamily family)
    {
        // When the sibling's birth parents are known, every one of them must be among the person's
        // own. With none known, the test falls back to the tree's list of siblings.
        return sibling.BirthParents.Count > 0
            ? sibling.BirthParents.All(p => self.BirthParents.Any(q => q.Id == p.Id))
            : family.Siblings.Any(s => s.PersonId == sibling.Id);
    }

    /// <summary>
    /// The couples the rows make without saying so: a birth child whose one other parent is not
    /// yet the person's partner, and the person's two birth parents when they are not yet a couple.
    /// </summary>
    private List<(NewRelationRow, string)> CouplesMade(List<NewRelationRow> rows, RelativeFacts self)
    {
        var couples = new List<(NewRelationRow, string)>();
        var subject = Subject ?? Texts.Relations.TheNewPerson;
        var subjectStart = Subject ?? Texts.Relations.TheNewPersonStart;
        var partners = rows
            .Where(r => r.SelectedKind?.Value == RelationKind.Partner)
            .Select(r => r.Person.Id)
            .ToHashSet();

        // A missing AreCouple lookup counts as not a couple, so a note may be shown.
        bool AreCouple(Guid a, Guid b) => _relatives.AreCouple?.Invoke(a, b) ?? false;

        // A row's display name wins over the tree's name. The generic "a parent" text is used only
        // when neither gives one.
        string NameOf(Guid id) =>
            Rows.FirstOrDefault(r => r.Person.Id == id)?.Name
            ?? _nameOf(id)
            ?? Texts.Relations.AParent;

        foreach (var child in rows.Where(r => r.ToInput() is { Kind: RelationKind.Child, IsBirthLink: true }))
        {
            // The note is made only when exactly one other birth parent exists. With two or more,
            // the pairing is ambiguous and nothing is said.
            var others = child.Facts!.BirthParents.Where(p => p.Id != self.Id).ToList();
            if (others is [var other] && !partners.Contains(other.Id) && !AreCouple(self.Id, other.Id))
            {
                couples.Add((child, Texts.Relations.CoupleMadeWithChild(subjectStart, NameOf(other.Id), child.Name)));
            }
        }

        // Known parents carry no row. Parents from parent rows and from siblings' facts are added
        // after them, and each sibling adds only ids not already present.
        var parents = self.BirthParents
            .Select(p => (Id: p.Id, Row: (NewRelationRow?)null))
            .ToList();

        foreach (var parent in rows.Where(r => r.ToInput().IsParent && r.ToInput().IsBirthLink))
        {
            parents.Add((parent.Person.Id, parent));
        }

        foreach (var sibling in rows.Where(r => r.SelectedKind?.Value == RelationKind.Sibling))
        {
            parents.AddRange(sibling.Facts!.BirthParents
                .Where(p => parents.All(q => q.Id != p.Id))
                .Select(p => (p.Id, (NewRelationRow?)sibling)));
        }

        // Only exactly two parents in total make a couple. With one, or three or more, no note is
        // produced.
        if (parents is [var first, var second])
        {
            // The note is attached to the row that brought in the second parent, or else the
            // first. If both parents were already known, there is no row to attach it to, so
            // nothing is shown.
            var row = second.Row ?? first.Row;
            if (row is not null && !AreCouple(first.Id, second.Id))
            {
                couples.Add((row, Texts.Relations.CoupleMadeOfParents(NameOf(first.Id), NameOf(second.Id), subject)));
            }
        }

        return couples;
    }
}
