using System.Globalization;
using Solnolio.Core.Names;
using Solnolio.Core.Website;

namespace Solnolio.Data.Website;

public sealed partial class WebsiteExporter
{
    private bool IsFilled(Guid id) => !_protected.Contains(id);

    private bool ShouldKeep(Guid id) => !_protected.Contains(id);

    /// <summary>
    /// Ties on the shown name are broken by birth date key, with null when the person has no birth.
    /// </summary>
    private (Guid Id, (NameParts Name, int? BirthDateSort) Details) SortKey(Guid id) => (id,
        (ShownName(id), _records[id].Birth is { Item1.DateSort: var sort } ? sort : null));

    /// <summary>
    /// Settles, before anything is written, whom the site shows, who of them stays hidden, what the
    /// record of each one shown says and the number each has in the person list.
    /// </summary>
    private void Plan()
    {
        foreach (var couple in _data.Couples.Values)
        {
            foreach (var partner in new[] { couple.Partner1, couple.Partner2 }.OfType<Guid>())
                Add(_couplesOf, partner, couple.Id);
        }
        foreach (var (eventId, participants) in _data.ParticipantsOfEvent)
        {
            var e = _data.Events[eventId];
            foreach (var participant in participants)
            {
                // An event of a couple is an event of each of its partners.
                if (participant.PersonId is { } person)
                    Add(_eventsOf, person, (e, participant));
                else if (participant.CoupleId is { } coupleId && _data.Couples.TryGetValue(coupleId, out var couple))
                    foreach (var partner in new[] { couple.Partner1, couple.Partner2 }.OfType<Guid>())
                        Add(_eventsOf, partner, (e, participant));
            }
        }

        var scope = InScope();
        foreach (var person in _data.Persons.Where(p => scope.Contains(p.Id)))
        {
            _cancellation.ThrowIfCancellationRequested();
            if (_options.ProtectLiving)
            {
                // A recorded living flag wins; otherwise the rule decides from the person's events.
                var living = person.Living ?? LivingByRule(person.Id);
                if (_data.LivingRule.ProtectsAsLiving(living))
                {
                    _living.Add(person.Id);
                    _protected.Add(person.Id);
                    if (living is null) _treatedAsLiving++;
                }
                else if (!Shown(person.Id, person.Private))
                {
                    _protected.Add(person.Id);
                }
            }
            if (IsFilled(person.Id)) _records[person.Id] = ShownRecord(person);
        }

        // Those shown come by name and birth; those kept hidden follow, in an order their names
        // cannot give away.
        var order = PersonListOrder.Comparer(CultureInfo.CurrentCulture);
        var inScope = _data.Persons.Select(p => p.Id).Where(scope.Contains).ToList();
        _persons.AddRange(inScope.Where(ShouldKeep).Select(SortKey)
            .OrderBy(k => k.Details, order).ThenBy(k => k.Id).Select(k => k.Id));
        _persons.AddRange(inScope.Where(id => !ShouldKeep(id)));
        for (var i = 0; i < _persons.Count; i++)
        {
            _index[_persons[i]] = i;
            _siteIds[_persons[i]] = _persons[i].ToString("N");
        }
    }

    /// <summary>The people the chosen scope takes in: everyone, or one person with their ancestors, their descendants or both.</summary>
    private HashSet<Guid> InScope()
    {
        if (_options.Scope == WebsiteScope.WholeTree || _options.Person is not { } person || !_graph.Contains(person))
            return _data.Persons.Select(p => p.Id).ToHashSet();
        var scope = new HashSet<Guid> { person };
        if (_options.Scope is WebsiteScope.Ancestors or WebsiteScope.AncestorsAndDescendants)
            scope.UnionWith(_graph.Ancestors(person).Select(r => r.PersonId));
        if (_options.Scope is WebsiteScope.Descendants or WebsiteScope.AncestorsAndDescendants)
            scope.UnionWith(_graph.Descendants(person).Select(r => r.PersonId));
        return scope;
    }
}
