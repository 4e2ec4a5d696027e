using Solnolio.Core;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels
{
    /// <summary>
    /// What the face that adds relatives needs to know about a person it did not
    /// open.
    /// </summary>
    /// <param name="Search">a search over this tree.</param>
    /// <param name="ReadFacts">reads a person's facts.</param>
    /// <param name="IsAncestor">whether one is an ancestor of the other, so a parentage
    /// would make the tree loop on itself.</param>
    /// <param name="AreCouple">whether two are already linked as a couple. Null when the
    /// tree was not read, which makes every pair no couple found.</param>
    /// <param name="FamilyOf">the parents one already has and the families whose children
    /// one is (null then, as with AreCouple).</param>
    public sealed record RelativeLookup(
        Func<Action<PersonOption>, PersonSearchViewModel> Search,
        Func<Guid, CancellationToken, Task<RelativeFacts>> ReadFacts,
        Func<Guid, Guid, bool>? IsAncestor = null,
        Func<Guid, Guid, bool>? AreCouple = null,
        Func<Guid, Solnolio.Graph.ImmediateFamily>? FamilyOf = null)
    {
        /// <summary>
        /// Search, ReadFacts, IsAncestor and AreCouple are restated as get-only properties, so
        /// these can never be reassigned with a with-expression; FamilyOf keeps the generated init
        /// accessor.
        /// </summary>
        public Func<Action<PersonOption>, PersonSearchViewModel> Search { get; } = Search;

        public Func<Guid, CancellationToken, Task<RelativeFacts>> ReadFacts { get; } = ReadFacts;

        /// <summary>
        /// When IsAncestor is null, no ancestor relation is known, so no parentage can be refused
        /// as a loop.
        /// </summary>
        public Func<Guid, Guid, bool>? IsAncestor { get; } = IsAncestor;

        /// <summary>
        /// When AreCouple is null, the tree was not read, and every pair counts as not yet a
        /// couple.
        /// </summary>
        public Func<Guid, Guid, bool>? AreCouple { get; } = AreCouple;
    }

    /// <summary>
    /// One line of the relation face's messages - a refusal, a warning, or a note.
    /// </summary>
    public sealed record RelationMessage(string Text, bool IsError, bool IsNote = false)
    {
        /// <summary>Neither an error nor a note.</summary>
        public bool IsWarning => !IsError && !IsNote;
    }
}
