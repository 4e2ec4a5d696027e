/*
 * Builds the merge review layout in code: local class styles, then a grid of header, scrolling
 * body and footer. Content and commands bind by name to the DataContext. Cards hide through their
 * Has* flags, and the body hides while IsLoading is true.
 */
using System.Linq;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>
/// Review sheet for merging two persons: shows the kept and the merged person
/// side by side, followed by cards for person details, names, events, family
/// and relatives, with cancel, skip and merge actions in the footer.
/// </summary>
public partial class PersonMergeView : UserControl
{
    public PersonMergeView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Bindings use string paths resolved at runtime, so renaming a view-model property breaks them
    /// without a compile error.
    /// </summary>
    private void InitializeComponent()
    {
        Styles.Add(new Style(x => x.OfType<StackPanel>().Class("merge-header"))
        {
            Setters =
            {
                new Setter(StackPanel.SpacingProperty, 8d),
                new Setter(Layoutable.MarginProperty, new Thickness(24, 22, 24, 12)),
            },
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("merge-card"))
        {
            Setters =
            {
                new Setter(Decorator.PaddingProperty, new Thickness(16, 12, 16, 12)),
            },
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("merge-card").Class(":pointerover"))
        {
            Setters =
            {
                new Setter(Border.BoxShadowProperty, new DynamicResourceExtension("Solnolio.Shadow.Card")),
            },
        });
        Styles.Add(new Style(x => x.OfType<StackPanel>().Class("merge-rows"))
        {
            Setters =
            {
                new Setter(StackPanel.SpacingProperty, 10d),
            },
        });
        Styles.Add(new Style(x => x.OfType<Grid>().Class("merge-row"))
        {
            Setters =
            {
                new Setter(Grid.ColumnSpacingProperty, 16d),
                new Setter(Grid.RowSpacingProperty, 6d),
            },
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("merge-footer"))
        {
            Setters =
            {
                new Setter(Decorator.PaddingProperty, new Thickness(24, 12, 24, 12)),
                new Setter(Border.BorderThicknessProperty, new Thickness(0, 1, 0, 0)),
                new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("Solnolio.Brush.Border")),
                new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Solnolio.Brush.Background")),
            },
        });
        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("merge-warning"))
        {
            Setters =
            {
                new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Solnolio.Brush.Warning")),
            },
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("chip").Class("badge").Class("warning").Class("merge-differs").Child().OfType<TextBlock>())
        {
            Setters =
            {
                new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("Solnolio.Brush.Warning")),
            },
        });

        var root = new Grid { RowDefinitions = new RowDefinitions("Auto,*,Auto") };
        Content = root;

        // Header: title, swap action, help and warning lines.
        var header = new StackPanel { Classes = { "merge-header" } };
        root.Children.Add(header);

        var titleRow = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto"), ColumnSpacing = 12 };
        header.Children.Add(titleRow);

        var titlePanel = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 10 };
        titleRow.Children.Add(titlePanel);

        var icon = new Icon { Size = 22, VerticalAlignment = VerticalAlignment.Center };
        icon.SetValue(Icon.DataProperty, Avalonia.Application.Current?.FindResource("Solnolio.Icon.Duplicates"));
        titlePanel.Children.Add(icon);

        var title = new TextBlock { Classes = { "h1" }, VerticalAlignment = VerticalAlignment.Center };
        title.Bind(TextBlock.TextProperty, new Binding("Heading"));
        titlePanel.Children.Add(title);

        var keepOther = new Button
        {
            Classes = { "outlined" },
            VerticalAlignment = VerticalAlignment.Center,
            Content = new TextBlock { Text = Texts.Merge.KeepOther },
        };
        Grid.SetColumn(keepOther, 1);
        keepOther.Bind(Button.CommandProperty, new Binding("SwapKeptCommand"));
        ToolTip.SetTip(keepOther, Texts.Merge.KeepOtherTip);
        AutomationProperties.SetName(keepOther, Texts.Merge.KeepOther);
        titleRow.Children.Add(keepOther);

        var subtitle = new TextBlock { Classes = { "small-help", "muted" }, TextWrapping = TextWrapping.Wrap };
        subtitle.Bind(TextBlock.TextProperty, new Binding("Help"));
        header.Children.Add(subtitle);

        var warning = new TextBlock { Classes = { "small-help", "merge-warning" }, TextWrapping = TextWrapping.Wrap };
        warning.Bind(TextBlock.TextProperty, new Binding("Notice"));
        warning.Bind(IsVisibleProperty, new Binding("HasNotice"));
        header.Children.Add(warning);

        var loading = new TextBlock { Classes = { "muted" }, Text = Texts.Merge.ReadingBoth };
        loading.Bind(IsVisibleProperty, new Binding("IsLoading"));
        header.Children.Add(loading);

        // Body: side-by-side persons and the conflict cards.
        var scroller = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled };
        Grid.SetRow(scroller, 1);
        root.Children.Add(scroller);

        var body = new StackPanel { Margin = new Thickness(24, 0, 24, 20), Spacing = 12 };
        body.Bind(IsVisibleProperty, new Binding("!IsLoading"));
        scroller.Content = body;

        var persons = new Grid { Classes = { "merge-row" }, ColumnDefinitions = new ColumnDefinitions("140,*,*") };
        body.Children.Add(persons);

        var keptColumn = new StackPanel { Spacing = 2 };
        Grid.SetColumn(keptColumn, 1);
        persons.Children.Add(keptColumn);
        keptColumn.Children.Add(new TextBlock { Classes = { "eyebrow" }, Text = Texts.Merge.KeptColumn });
        var keepName = new NameBlock { Text = Texts.Common.UnknownLower };
        keepName.Bind(NameBlock.PersonNameProperty, new Binding("KeptName"));
        keptColumn.Children.Add(keepName);
        var keepDetails = new TextBlock { Classes = { "small", "muted" } };
        keepDetails.Bind(TextBlock.TextProperty, new Binding("KeptLife"));
        keptColumn.Children.Add(keepDetails);

        var mergedColumn = new StackPanel { Spacing = 2 };
        Grid.SetColumn(mergedColumn, 2);
        persons.Children.Add(mergedColumn);
        mergedColumn.Children.Add(new TextBlock { Classes = { "eyebrow" }, Text = Texts.Merge.MergedColumn });
        var otherName = new NameBlock { Text = Texts.Common.UnknownLower };
        otherName.Bind(NameBlock.PersonNameProperty, new Binding("OtherName"));
        mergedColumn.Children.Add(otherName);
        var otherDetails = new TextBlock { Classes = { "small", "muted" } };
        otherDetails.Bind(TextBlock.TextProperty, new Binding("OtherLife"));
        mergedColumn.Children.Add(otherDetails);

        // Person card.
        var personRows = new StackPanel { Classes = { "merge-rows" } };
        personRows.Children.Add(new TextBlock { Classes = { "h2" }, Text = Texts.Common.Person });
        var identityRows = new ItemsControl { ItemTemplate = new FuncDataTemplate<MergeChoiceRow>((_, _) => BuildFieldRow()) };
        identityRows.Bind(ItemsControl.ItemsSourceProperty, new Binding("FieldRows"));
        identityRows.Bind(IsVisibleProperty, new Binding("HasFieldRows"));
        personRows.Children.Add(identityRows);
        personRows.Children.Add(new TextBlock { Classes = { "small-help", "muted" }, TextWrapping = TextWrapping.Wrap, Text = Texts.Merge.NamesHelp });
        var nameRows = new ItemsControl { ItemTemplate = new FuncDataTemplate<MergeNameRow>((_, _) => BuildNameRow()) };
        nameRows.Bind(ItemsControl.ItemsSourceProperty, new Binding("Names"));
        personRows.Children.Add(nameRows);
        body.Children.Add(new Border { Classes = { "card", "merge-card" }, Child = personRows });

        // Events card.
        var eventsCard = new Border { Classes = { "card", "merge-card" } };
        eventsCard.Bind(IsVisibleProperty, new Binding("HasEvents"));
        var eventPanel = new StackPanel { Classes = { "merge-rows" } };
        eventPanel.Children.Add(new TextBlock { Classes = { "h2" }, Text = Texts.Common.Events });
        var eventRows = new ItemsControl { ItemTemplate = new FuncDataTemplate<MergeEventRowViewModel>((_, _) => BuildEventRow()) };
        eventRows.Bind(ItemsControl.ItemsSourceProperty, new Binding("Events"));
        eventPanel.Children.Add(eventRows);
        eventsCard.Child = eventPanel;
        body.Children.Add(eventsCard);

        // Family card.
        var familyCard = new Border { Classes = { "card", "merge-card" } };
        familyCard.Bind(IsVisibleProperty, new Binding("HasFamily"));
        var familyPanel = new StackPanel { Classes = { "merge-rows" } };
        familyPanel.Children.Add(new TextBlock { Classes = { "h2" }, Text = Texts.Common.Family });
        var parentConflicts = new ItemsControl { ItemTemplate = new FuncDataTemplate<MergeParentConflictRow>((_, _) => BuildMergeRow()) };
        parentConflicts.Bind(ItemsControl.ItemsSourceProperty, new Binding("ParentConflicts"));
        familyPanel.Children.Add(parentConflicts);
        var familyRows = new ItemsControl { ItemTemplate = new FuncDataTemplate<MergeChoiceRow>((_, _) => BuildFieldRow()) };
        familyRows.Bind(ItemsControl.ItemsSourceProperty, new Binding("LinkRows"));
        familyPanel.Children.Add(familyRows);
        var familyNotes = new ItemsControl { ItemTemplate = new FuncDataTemplate<string>((_, _) => BuildNoteLine()) };
        familyNotes.Bind(ItemsControl.ItemsSourceProperty, new Binding("FamilyLines"));
        familyPanel.Children.Add(familyNotes);
        familyCard.Child = familyPanel;
        body.Children.Add(familyCard);

        // Relatives card.
        var relativesCard = new Border { Classes = { "card", "merge-card" } };
        relativesCard.Bind(IsVisibleProperty, new Binding("HasRelatives"));
        var relativesPanel = new StackPanel { Classes = { "merge-rows" } };
        relativesPanel.Children.Add(new TextBlock { Classes = { "h2" }, Text = Texts.Merge.RelativesHeading });
        relativesPanel.Children.Add(new TextBlock { Classes = { "small-help", "muted" }, TextWrapping = TextWrapping.Wrap, Text = Texts.Merge.RelativesHelp });
        var relativeRows = new ItemsControl { ItemTemplate = new FuncDataTemplate<MergeRelativeRow>((_, _) => BuildRelativeRow()) };
        relativeRows.Bind(ItemsControl.ItemsSourceProperty, new Binding("Relatives"));
        relativesPanel.Children.Add(relativeRows);
        relativesCard.Child = relativesPanel;
        body.Children.Add(relativesCard);

        var summary = new TextBlock { Classes = { "small-help", "muted" }, TextWrapping = TextWrapping.Wrap };
        summary.Bind(TextBlock.TextProperty, new Binding("MovesText"));
        summary.Bind(IsVisibleProperty, new Binding("HasMoves"));
        body.Children.Add(summary);

        // Footer actions.
        var footer = new Border { Classes = { "merge-footer" } };
        Grid.SetRow(footer, 2);
        root.Children.Add(footer);

        var actions = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8, HorizontalAlignment = HorizontalAlignment.Right };
        footer.Child = actions;

        var cancel = new Button { Classes = { "outlined" }, Content = new TextBlock { Text = Texts.Common.Cancel } };
        cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        AutomationProperties.SetName(cancel, Texts.Common.Cancel);
        actions.Children.Add(cancel);

        var skip = new Button { Classes = { "outlined" }, Content = new TextBlock { Text = Texts.Common.Skip } };
        skip.Bind(Button.CommandProperty, new Binding("SkipCommand"));
        skip.Bind(IsVisibleProperty, new Binding("HasMoreWaiting"));
        ToolTip.SetTip(skip, Texts.Merge.SkipTip);
        AutomationProperties.SetName(skip, Texts.Common.Skip);
        actions.Children.Add(skip);

        var merge = new Button { Classes = { "primary" }, Content = new TextBlock { Text = Texts.Common.Merge } };
        merge.Bind(Button.CommandProperty, new Binding("MergeCommand"));
        merge.Bind(IsEnabledProperty, new Binding("CanMerge"));
        AutomationProperties.SetName(merge, Texts.Common.Merge);
        actions.Children.Add(merge);
    }
}
