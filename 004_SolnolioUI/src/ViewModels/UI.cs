using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Records;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Tags = Solnolio.Core.Localization.Texts.Tags;

namespace Solnolio.UI.ViewModels
{
    /// <summary>A tag as the picker offers it: its name for the label, its palette colour
    ///for the dot. No dot for a colour that has none.</summary>
    public sealed record TagChip(Guid Id, string Name, string Color)
    {
        public static TagChip From(TagRecord tag) => new(tag.Id, tag.Name, tag.Color);

        /// <summary>The dot, or none when the colour names none.</summary>
        public IBrush? Dot => Services.TagSwatches.Brush(Color);

        /// <summary>
        /// True only when the swatches give a brush for this colour.
        /// </summary>
        public bool HasDot => Dot is not null;

        /// <summary>The editor's palette offered for this tag.</summary>
        public IReadOnlyList<TagColorChoice> Colors =>
            [.. Services.TagSwatches.All.Select(s => new TagColorChoice(this, s))];
    }

    /// <summary>One colour a tag's editor offers, ready to draw.</summary>
    public sealed record TagColorChoice(TagChip Tag, Services.TagSwatch Swatch)
    {
        /// <summary>Whether it is the tag's own colour.</summary>
        public bool IsCurrent => string.Equals(Tag.Color, Swatch.Color, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Search the catalogue to add tags to a tagged thing. It doesn't know what
    ///it's editing; the page supplies the add/create behaviour and what's already attached.</summary>
    public sealed partial class TagPickerViewModel : ViewModelBase
    {
        private readonly Func<TagRecord, Task> _add;
        private readonly Func<string, Task> _create;
        /// <summary>
        /// Optional; when absent, OpenAsync completes at once.
        /// </summary>
        private readonly Func<Task>? _opening;

        public TagPickerViewModel(
            Func<TagRecord, Task> add, Func<string, Task> create, Func<Task>? opening = null)
        {
            _add = add;
            _create = create;
            _opening = opening;
        }

        /// <summary>Start the session against the current catalogue — once, when the picker
        ///opens, not on every keystroke.</summary>
        public Task OpenAsync() => _opening?.Invoke() ?? Task.CompletedTask;

        /// <summary>Bound two-way to the search box.</summary>
        [ObservableProperty]
        public partial string Search { get; set; } = "";

        /// <summary>The catalogue names this tag could become, closest first.</summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasMatches))]
        public partial IReadOnlyList<TagChip> Matches { get; private set; } = [];

        public bool HasMatches => Matches.Count > 0;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(CreateCommand))]
        public partial bool CanCreate { get; private set; }

        [ObservableProperty]
        public partial string? CreateText { get; private set; }

        [ObservableProperty]
        public partial string? Hint { get; private set; }

        private IReadOnlyList<TagRecord> _all = [];
        private IReadOnlyList<TagRecord> _offered = [];

        public void Load(IReadOnlyList<TagRecord> all, IEnumerable<Guid> has)
        {
            var own = has.ToHashSet();
            _all = all;
            // Offer only catalogue tags not already attached; _all is kept whole so create and the
            // hints still see attached names.
            _offered = [.. all.Where(t => !own.Contains(t.Id))];
            // Clearing a non-empty search raises OnSearchChanged, which refreshes; only an
            // already-empty search needs the explicit Refresh, so the lists are rebuilt exactly
            // once either way.
            if (Search.Length == 0)
            {
                Refresh();
            }
            else
            {
                Search = "";
            }
        }

        partial void OnSearchChanged(string value) => Refresh();

        private void Refresh()
        {
            // At most twelve matches are shown, in the order Find returns them.
            Matches = [.. TagRules.Find(_offered, Search).Take(12).Select(TagChip.From)];

            var name = TagRules.Clean(Search);
            // Creation is refused whenever any catalogue tag, attached or not, has the same name,
            // so it never makes a duplicate of an attached one.
            CanCreate = name is not null
                && !_all.Any(t => TagRules.Same(t.Name, name));
            CreateText = CanCreate ? Tags.Create(name!) : null;
            // No hint while the user is typing or something is still on offer; otherwise it tells
            // an empty catalogue apart from one whose tags are all attached.
            Hint = name is not null || _offered.Count > 0
                ? null
                : _all.Count == 0 ? Tags.NoTags : Tags.AllAdded;
        }

        [RelayCommand]
        private Task Choose(TagChip? chip)
        {
            // Re-resolve the chip against the current offer so a tag attached or dropped since the
            // list was drawn is silently ignored.
            var offered = chip is null ? null : _offered.FirstOrDefault(t => t.Id == chip.Id);
            return offered is null ? Task.CompletedTask : _add(offered);
        }

        [RelayCommand(CanExecute = nameof(CanCreate))]
        private Task Create()
        {
            var name = TagRules.Clean(Search);
            return name is null ? Task.CompletedTask : _create(name);
        }

        /// <summary>Enter — pick the exact match, else create the name (or the first match).</summary>
        public bool ChooseFirst()
        {
            var name = TagRules.Clean(Search);
            if (name is not null)
            {
                var exact = Enumerable.FirstOrDefault<TagChip>(Matches, m => TagRules.Same(m.Name, name));
                if (exact is not null)
                {
                    ChooseCommand.Execute(exact);
                    return true;
                }
            }

            // The name exists but isn't among the matches (already attached, or beyond the first
            // twelve), so Enter does nothing rather than create a duplicate or pick an unrelated
            // tag.
            if (name is not null && _all.Any(t => TagRules.Same(t.Name, name)))
            {
                return false;
            }

            if (CanCreate)
            {
                CreateCommand.Execute(null);
                return true;
            }

            // Reached with an empty or unusable name: fall back to the closest match.
            if (Matches.Count > 0)
            {
                ChooseCommand.Execute(Matches[0]);
                return true;
            }

            return false;
        }
    }

    /// <summary>One tag in the catalogue editor, carrying how much it's used — and the
    ///ways it could be merged.</summary>
    public sealed class TagRow
    {
        private readonly Func<TagRow, IReadOnlyList<TagMergeChoice>> _others;

        public TagRow(TagUse use, Func<TagRow, IReadOnlyList<TagMergeChoice>> others) {
            Use = use;
            _others = others;
            Chip = TagChip.From(use.Tag);
            // With no uses at all the row reads as unused; otherwise only non-zero counts are
            // joined, e.g. 0 persons and 3 others gives just the others text.
            UsesText = use.Persons == 0 && use.Others == 0
                ? Tags.Unused
                : string.Join(" · ", new[] {
                    use.Persons > 0 ? Tags.Persons(use.Persons) : null,
                    use.Others > 0 ? Tags.Others(use.Others) : null 
                }.OfType<string>());
        }

        public TagUse Use { get; }

        /// <summary>The name and its colour together, for the row's chip.</summary>
        public TagChip Chip { get; }

        /// <summary>The name as the catalogue holds it.</summary>
        public string Name => Use.Tag.Name;

        /// <summary>"12 persons · 3 sections" — what deleting it detaches.</summary>
        public string UsesText { get; }

        public bool HasPersons => Use.Persons > 0;

        /// <summary>The other tags this one can merge into.</summary>
        public IReadOnlyList<TagMergeChoice> MergeChoices => _others(this);

        /// <summary>
        /// Calls the page's function again each time it is read.
        /// </summary>
        public bool HasNoOthers => MergeChoices.Count == 0;
    }

    /// <summary>A tag to merge into another.</summary>
    public sealed record TagMergeChoice(TagRow From, TagRow Into);
}
