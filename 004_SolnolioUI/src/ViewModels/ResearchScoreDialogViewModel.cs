/*
 * Turns a research score report into the text and rows that person pages and the score dialog
 * display. ResearchScoreText maps percents, item kinds, groups, skip reasons and note flags to
 * localized strings. ResearchScoreSummary wraps one person's report for the pages. The dialog view
 * model groups the report's items into group rows of item rows, and each item row works out its
 * label, detail and state through ResearchScoreText. Groups and items keep the report's order,
 * because GroupBy lists keys in the order they first appear.
 */
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

public static class ResearchScoreText
{
    public static string Percent(int percent) => Texts.ResearchScore.Percent(percent);

    /// <summary>
    /// Only exactly 100 counts as complete, and the rest fall to the first threshold they reach.
    /// For example, 99 gives strong, 74 gives fair, and anything under 25, negatives included,
    /// gives sparse.
    /// </summary>
    public static string Level(int percent) => percent switch
    {
        100 => Texts.ResearchScore.LevelComplete,
        >= 75 => Texts.ResearchScore.LevelStrong,
        >= 50 => Texts.ResearchScore.LevelFair,
        >= 25 => Texts.ResearchScore.LevelPartial,
        _ => Texts.ResearchScore.LevelSparse
    };

    /// <summary>
    /// A kind with no text of its own shows its enum name instead of throwing.
    /// </summary>
    public static string Item(ResearchScoreItemKind kind) => kind switch
    {
        ResearchScoreItemKind.GivenName => Texts.ResearchScore.ItemGivenName,
        ResearchScoreItemKind.Surname => Texts.ResearchScore.ItemSurname,
        ResearchScoreItemKind.BirthDate => Texts.ResearchScore.ItemBirthDate,
        ResearchScoreItemKind.BirthPlace => Texts.ResearchScore.ItemBirthPlace,
        ResearchScoreItemKind.BirthSource => Texts.ResearchScore.ItemBirthSource,
        ResearchScoreItemKind.Father => Texts.ResearchScore.ItemFather,
        ResearchScoreItemKind.Mother => Texts.ResearchScore.ItemMother,
        ResearchScoreItemKind.DeathDate => Texts.ResearchScore.ItemDeathDate,
        ResearchScoreItemKind.DeathPlace => Texts.ResearchScore.ItemDeathPlace,
        ResearchScoreItemKind.DeathSource => Texts.ResearchScore.ItemDeathSource,
        ResearchScoreItemKind.Partner => Texts.ResearchScore.ItemPartner,
        ResearchScoreItemKind.Marriage => Texts.ResearchScore.ItemMarriage,
        ResearchScoreItemKind.MarriageSource => Texts.ResearchScore.ItemMarriageSource,
        ResearchScoreItemKind.OtherSources => Texts.ResearchScore.ItemOtherSources,
        _ => kind.ToString()
    };

    public static string Group(ResearchScoreGroup group) => group switch
    {
        ResearchScoreGroup.Name => Texts.ResearchScore.GroupName,
        ResearchScoreGroup.Birth => Texts.ResearchScore.GroupBirth,
        ResearchScoreGroup.Parents => Texts.ResearchScore.GroupParents,
        ResearchScoreGroup.Death => Texts.ResearchScore.GroupDeath,
        ResearchScoreGroup.Partner => Texts.ResearchScore.GroupPartner,
        ResearchScoreGroup.Sources => Texts.ResearchScore.GroupSources,
        _ => group.ToString()
    };

    /// <summary>The small print carrying what an item's presence itself cannot say: why it is
    /// not counted, a stand-in event, a date short of a day, a partner never married. For
    /// "other sources" the line tallies how much of what there is to cite is cited.</summary>
    public static string? Detail(ResearchScoreItem item)
    {
        // A skip reason outranks everything else, so a skipped item explains only why it is not
        // counted. A skip value not listed here yields null, which means no detail line at all.
        if (item.Skip != ResearchScoreSkip.None)
            return item.Skip switch
            {
                ResearchScoreSkip.Living => Texts.ResearchScore.SkipLiving,
                ResearchScoreSkip.Child => Texts.ResearchScore.SkipChild,
                ResearchScoreSkip.NoOtherEvents => Texts.ResearchScore.SkipNoOtherEvents,
                _ => null
            };

        // Other sources gets a tally of Sourced against Of in place of the usual notes.
        if (item.Kind == ResearchScoreItemKind.OtherSources)
            return Texts.ResearchScore.Sourced(item.Sourced, item.Of);

        var notes = new List<string>();
        if (item.Notes.HasFlag(ResearchScoreNotes.StandIn))
            notes.Add(Texts.ResearchScore.FromStandIn(StandIn(item.StandIn)));
        if (item.Notes.HasFlag(ResearchScoreNotes.MonthOnly))
            notes.Add(Texts.ResearchScore.NoDay);
        if (item.Notes.HasFlag(ResearchScoreNotes.Imprecise))
            notes.Add(Texts.ResearchScore.NotExact);
        if (item.Notes.HasFlag(ResearchScoreNotes.WordsOnly))
            notes.Add(Texts.ResearchScore.WordsOnly);
        if (item.Notes.HasFlag(ResearchScoreNotes.Undated))
            notes.Add(Texts.ResearchScore.NoDate);
        if (item.Notes.HasFlag(ResearchScoreNotes.NeverMarried))
            notes.Add(Texts.ResearchScore.NeverMarried);

        // With no flags set the result is null, so HasDetail is false and no small print shows.
        return notes.Count > 0 ? string.Join(" · ", notes) : null;
    }

    /// <summary>
    /// Checks run in order: an item that does not apply is not counted even if marked done, and
    /// done wins over partial. An applying item that is neither done nor partial is missing.
    /// </summary>
    public static string State(ResearchScoreItem item) =>
        !item.Applies ? Texts.ResearchScore.StateNotCounted :
        item.IsDone ? Texts.ResearchScore.StateDone :
        item.IsPartial ? Texts.ResearchScore.StatePartly :
        Texts.ResearchScore.StateMissing;

    public static string About => Texts.ResearchScore.About;

    /// <summary>The events the score may use in place of a birth or a death, by their tag.</summary>
    private static string StandIn(string type) => type switch
    {
        "CHR" => Texts.ResearchScore.StandInChristening,
        "BURI" => Texts.ResearchScore.StandInBurial,
        "CREM" => Texts.ResearchScore.StandInCremation,
        _ => Texts.ResearchScore.StandInBaptism
    };
}

/// <summary>The score the person pages show: one figure, its level and a tooltip.</summary>
public sealed class ResearchScoreSummary(string personName, ResearchScoreReport report)
{
    public string PersonName { get; } = personName;
    public ResearchScoreReport Report { get; } = report;

    public int Percent => Report.Percent;
    public string PercentText => ResearchScoreText.Percent(Percent);
    public string Level => ResearchScoreText.Level(Percent);

    /// <summary>
    /// The tooltip pairs the level with the raw points and maximum behind the percent.
    /// </summary>
    public string ToolTip => Texts.ResearchScore.Tip(Level, Report.Points, Report.Max);
    public string AutomationName => Texts.ResearchScore.AutomationName(PercentText, Level);
}

/// <summary>One line of the dialog's table: a part of the picture, its points, one line on
/// how the score saw it, and what kind of mark it carries.</summary>
public sealed class ResearchScoreItemRow
{
    /// <summary>
    /// The texts are worked out once here, so the row's properties only read stored values.
    /// </summary>
    public ResearchScoreItemRow(ResearchScoreItem item)
    {
        Item = item;
        Label = ResearchScoreText.Item(item.Kind);
        Detail = ResearchScoreText.Detail(item);
        State = ResearchScoreText.State(item);
    }

    public ResearchScoreItem Item { get; }
    public string Label { get; }
    /// <summary>The small print for the item; null when there is nothing more to say.</summary>
    public string? Detail { get; }
    public bool HasDetail => Detail is not null;
    public string State { get; }

    /// <summary>Unscored items show a dash, not a "0/1" the person could mistake for a failing.</summary>
    public string PointsText => Item.Applies ? Texts.ResearchScore.PointsOf(Item.Points, Item.Max) : "–";

    public bool IsDone => Item.IsDone;
    public bool IsPartial => Item.IsPartial;
    /// <summary>
    /// IsDone and IsPartial come from the item, while these two are derived here. A skipped item is
    /// therefore never missing, even when its points are zero.
    /// </summary>
    public bool IsMissing => Item.Applies && Item.Points == 0;
    public bool IsSkipped => !Item.Applies;

    public string AutomationName => Detail is null
        ? Texts.ResearchScore.ItemName(Label, State, PointsText)
        : Texts.ResearchScore.ItemNameDetail(Label, State, PointsText, Detail);
}

public sealed class ResearchScoreGroupRow
{
    public ResearchScoreGroupRow(ResearchScoreGroup group, IReadOnlyList<ResearchScoreItemRow> items)
    {
        // Upper-casing uses the invariant culture, so the heading does not depend on the user's
        // culture rules.
        Heading = ResearchScoreText.Group(group).ToUpperInvariant();
        Items = items;
    }

    public string Heading { get; }
    public IReadOnlyList<ResearchScoreItemRow> Items { get; }

    public string PointsText
    {
        get
        {
            // Only counted items are summed. For example, items at 1/1, 0/2 and one skipped item
            // give 1/3. If every item is skipped, the group shows not-counted rather than 0/0.
            var counted = Items.Where(i => i.Item.Applies).ToList();
            return counted.Count > 0
                ? Texts.ResearchScore.PointsOf(
                    counted.Sum(i => i.Item.Points), counted.Sum(i => i.Item.Max))
                : Texts.ResearchScore.StateNotCounted;
        }
    }
}

public sealed class ResearchScoreDialogViewModel : DialogViewModel
{
    public ResearchScoreDialogViewModel(ResearchScoreSummary score)
    {
        Score = score;

        var groups = new List<ResearchScoreGroupRow>();
        // One group row is built per distinct group among the report's items, so a group with no
        // items gets no row.
        groups.AddRange(score.Report.Items
            .GroupBy(i => i.Group)
            .Select(g =>
            {
                var items = new List<ResearchScoreItemRow>();
                items.AddRange(g.Select(i => new ResearchScoreItemRow(i)));
                return new ResearchScoreGroupRow(g.Key, items);
            }));
        Groups = groups;
    }

    public ResearchScoreSummary Score { get; }
    public IReadOnlyList<ResearchScoreGroupRow> Groups { get; }

    /// <summary>
    /// The total comes straight from the report rather than from adding up the group rows.
    /// </summary>
    public string PointsText => Texts.ResearchScore.Points(Score.Report.Points, Score.Report.Max);
    public string About => ResearchScoreText.About;
}
