/*
 * Builds, in code, the visual for one source row: a title and optional subline stacked on the
 * left, with a citation count on the right, all bound by property name to the row's data context.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class SourcesView : UserControl
{
    private static class SourceRowTemplate
    {
        public static object Build(IServiceProvider serviceProvider)
        {
            // The star column gives the text every width left after the fixed 64-unit badge column
            // and the 10-unit gap, so long titles trim rather than push the badge out.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,64"),
                ColumnSpacing = 10
            };

            var textPanel = new StackPanel { Spacing = 1 };
            grid.Children.Add(textPanel);

            var title = new TextBlock();
            textPanel.Children.Add(title);
            title.Classes.Add("row-title");
            title.Bind(TextBlock.TextProperty, new Binding("Title"));
            title.TextTrimming = TextTrimming.CharacterEllipsis;

            var detail = new TextBlock();
            textPanel.Children.Add(detail);
            detail.Classes.Add("people-life");
            detail.Bind(TextBlock.TextProperty, new Binding("Subline"));
            // When HasSubline is false the subline is hidden and takes no space, leaving the title
            // alone in the stack.
            detail.Bind(Visual.IsVisibleProperty, new Binding("HasSubline"));
            detail.TextTrimming = TextTrimming.CharacterEllipsis;

            var badge = new TextBlock();
            grid.Children.Add(badge);
            // Only the badge is moved to column 1; the text panel stays in the default column 0.
            Grid.SetColumn(badge, 1);
            badge.Classes.Add("small");
            badge.Bind(TextBlock.TextProperty, new Binding("Citations"));
            badge.VerticalAlignment = VerticalAlignment.Center;

            // The returned grid has no data context of its own, so its bindings resolve against
            // whatever item the hosting control assigns.
            return grid;
        }
    }
}
