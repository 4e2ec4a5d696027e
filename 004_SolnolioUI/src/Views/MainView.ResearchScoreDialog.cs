/*
 * Builds the research score dialog in code as a four-row grid: a title and person name, a score
 * summary, a scrollable per-group breakdown and a confirm button. Every value comes from bindings
 * against the inherited data context, so the view model supplies the title, score, groups, texts
 * and confirm command. The score meter is created first so the big percentage text can take its
 * brush. The breakdown list is also created first, so it can get an accessible name before it goes
 * into the scroll viewer.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Returns a new control tree on each call and caches nothing. It shows no data until a data
    /// context with the bound paths is set.
    /// </summary>
    private Grid BuildResearchScoreDialog()
    {
        // The meter's value follows Score.Percent, and its name lets it be found in the view's
        // name scope.
        var scoreMeter = new ScoreMeter
        {
            Name = "DialogScoreMeter",
            Classes = { "score-meter" },
            [!ScoreMeter.ValueProperty] = new Binding("Score.Percent"),
        };

        // Each ResearchScoreGroupRow in Groups gets a control from BuildResearchScoreGroup. The
        // template ignores its arguments, and the built control takes the row as its data context.
        // The 16-unit right margin keeps the rows clear of the scroll viewer's vertical bar.
        var breakdown = new ItemsControl
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("Groups"),
            Margin = new Thickness(0, 0, 16, 0),
            ItemTemplate = new FuncDataTemplate<ResearchScoreGroupRow>((_, _) => BuildResearchScoreGroup()),
        };
        // The accessible name comes from localized text, so assistive tools can announce the list.
        AutomationProperties.SetName(breakdown, Texts.ResearchScore.Breakdown);

        // Both the label and the action come from the view model, so the view model decides what
        // closing does.
        var closeButton = new Button
        {
            Classes = { "primary" },
            [!ContentControl.ContentProperty] = new Binding("ConfirmText"),
            [!Button.CommandProperty] = new Binding("ConfirmCommand"),
        };
        FocusOnShow.SetIsEnabled(closeButton, true);

        // The rows are Auto, Auto, star, Auto, so only the breakdown row takes the leftover height
        // and scrolls. The header, summary and buttons stay visible however many groups there are.
        // Horizontal scrolling in that row is disabled, which keeps the breakdown at the viewport
        // width.
        return new Grid
        {
            Classes = { "dialog" },
            RowDefinitions = new RowDefinitions("Auto,Auto,*,Auto"),
            Children =
            {
                new StackPanel
                {
                    Spacing = 2,
                    Children =
                    {
                        new TextBlock
                        {
                            Classes = { "h2" },
                            [!TextBlock.TextProperty] = new Binding("Title"),
                        },
                        new TextBlock
                        {
                            Classes = { "muted" },
                            [!TextBlock.TextProperty] = new Binding("Score.PersonName"),
                            TextWrapping = TextWrapping.Wrap,
                        },
                    },
                },
                new StackPanel
                {
                    [Grid.RowProperty] = 1,
                    Spacing = 12,
                    Children =
                    {
                        new Grid
                        {
                            // The Auto column keeps the big percentage at its text width, and the
                            // star column gives the level, points and meter the rest.
                            ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                            ColumnSpacing = 16,
                            Children =
                            {
                                new TextBlock
                                {
                                    // The foreground binds to the meter's Brush property, so the
                                    // percentage text always matches the meter's colour. This is
                                    // why scoreMeter is built before the grid.
                                    Classes = { "score-big" },
                                    [!TextBlock.TextProperty] = new Binding("Score.PercentText"),
                                    [!TextBlock.ForegroundProperty] = scoreMeter[!ScoreMeter.BrushProperty],
                                },
                                new StackPanel
                                {
                                    [Grid.ColumnProperty] = 1,
                                    Spacing = 7,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Children =
                                    {
                                        new Grid
                                        {
                                            // The level text fills the left side, and the points
                                            // text sits on the right at its own width.
                                            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                                            ColumnSpacing = 8,
                                            Children =
                                            {
                                                new TextBlock
                                                {
                                                    Classes = { "score-level" },
                                                    [!TextBlock.TextProperty] = new Binding("Score.Level"),
                                                },
                                                new TextBlock
                                                {
                                                    [Grid.ColumnProperty] = 1,
                                                    Classes = { "muted", "small" },
                                                    [!TextBlock.TextProperty] = new Binding("PointsText"),
                                                    VerticalAlignment = VerticalAlignment.Center,
                                                },
                                            },
                                        },
                                        scoreMeter,
                                    },
                                },
                            },
                        },
                        new TextBlock
                        {
                            Classes = { "muted", "small-help" },
                            [!TextBlock.TextProperty] = new Binding("About"),
                            TextWrapping = TextWrapping.Wrap,
                        },
                    },
                },
                new ScrollViewer
                {
                    [Grid.RowProperty] = 2,
                    Classes = { "dialog-fields" },
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    Content = breakdown,
                },
                new StackPanel
                {
                    [Grid.RowProperty] = 3,
                    Classes = { "dialog-buttons" },
                    Children = { closeButton },
                },
            },
        };
    }
}
