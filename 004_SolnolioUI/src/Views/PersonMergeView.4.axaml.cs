/*
 * Builds one row of a merge comparison as a grid: a label column with a title, a chip and a small
 * note, two value columns side by side, and an action combo box beneath the values. Each bound
 * property goes through the local CreateBinding helper, which reads one property from the data
 * context. Every control is set up between BeginInit and EndInit, and each PushParent on the
 * shared context is matched by a PopParent so the context's parent stack mirrors the control
 * nesting.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using CompiledAvaloniaXaml;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonMergeView : UserControl
{
    private partial class XamlClosure_42
    {
        public static object Build_3(IServiceProvider serviceProvider)
        {
            // The context is shared by CreateBinding and every PushParent/PopParent call below, so
            // it must exist before any control is built.
            XamlIlContext.Context<PersonMergeView> context = CreateContext(serviceProvider);

            // Builds a single-step path that reads one property through a change-notifying
            // accessor. The target property is set on the context only for the ProvideValue call
            // and is cleared afterwards, so a later binding never sees a stale target.
            CompiledBinding CreateBinding(IPropertyInfo property, object targetProperty)
            {
                var extension = new CompiledBindingExtension(new CompiledBindingPathBuilder()
                    .Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                context.ProvideTargetProperty = targetProperty;
                CompiledBinding binding = extension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                return binding;
            }

            var grid = new Grid();
            // The grid is registered as the intermediate root before any child is added, so it can
            // be resolved as the root while the children are being built.
            context.IntermediateRoot = grid;
            ((ISupportInitialize)grid).BeginInit();
            context.PushParent(grid);
            grid.Classes.Add("merge-row");
            // The first column is fixed at 140 pixels and the other two split the remaining width
            // equally. For example, a 740-pixel row leaves 600 pixels, so each value column gets
            // 300.
            grid.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(140d, GridUnitType.Pixel)),
                new ColumnDefinition(new GridLength(1d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1d, GridUnitType.Star))
            };
            // Row 0 holds the two values and row 1 holds the combo box. Both rows size to their
            // content.
            grid.RowDefinitions = new RowDefinitions
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            };
            grid.Margin = new Thickness(0d, 0d, 0d, 12d);

            var labelPanel = new StackPanel();
            ((ISupportInitialize)labelPanel).BeginInit();
            grid.Children.Add(labelPanel);
            context.PushParent(labelPanel);
            // With RowSpan 2 and the default column 0, the label stack sits beside both the values
            // and the combo box.
            Grid.SetRowSpan(labelPanel, 2);
            labelPanel.Spacing = 4d;

            var label = new TextBlock();
            ((ISupportInitialize)label).BeginInit();
            labelPanel.Children.Add(label);
            context.PushParent(label);
            label.Bind(TextBlock.TextProperty, CreateBinding(XamlIlHelpers.wsm(), TextBlock.TextProperty));
            label.FontWeight = FontWeight.Medium;
            label.TextWrapping = TextWrapping.Wrap;
            context.PopParent();
            ((ISupportInitialize)label).EndInit();

            var badge = new Border();
            ((ISupportInitialize)badge).BeginInit();
            labelPanel.Children.Add(badge);
            context.PushParent(badge);
            badge.Classes.Add("chip");
            badge.Classes.Add("merge-differs");
            // The badge and warning classes are both driven by the same bound property, so they
            // switch on and off together. Passing a "class:" string as the target marks these as
            // class bindings.
            badge.BindClass("badge", CreateBinding(XamlIlHelpers.wso(), "class:badge"), null);
            badge.BindClass("warning", CreateBinding(XamlIlHelpers.wso(), "class:warning"), null);
            badge.HorizontalAlignment = HorizontalAlignment.Left;
            // Visibility uses the same bound property as the combo box's visibility, so the chip
            // and the action selector appear and disappear together.
            badge.Bind(Visual.IsVisibleProperty, CreateBinding(XamlIlHelpers.wsq(), Visual.IsVisibleProperty));

            var badgeText = new TextBlock();
            ((ISupportInitialize)badgeText).BeginInit();
            // A Border holds a single Child, so the text is assigned to it directly and is not
            // added to a collection.
            badge.Child = badgeText;
            context.PushParent(badgeText);
            badgeText.Bind(TextBlock.TextProperty, CreateBinding(XamlIlHelpers.wss(), TextBlock.TextProperty));
            context.PopParent();
            ((ISupportInitialize)badgeText).EndInit();
            context.PopParent();
            ((ISupportInitialize)badge).EndInit();

            var note = new TextBlock();
            ((ISupportInitialize)note).BeginInit();
            labelPanel.Children.Add(note);
            context.PushParent(note);
            note.Classes.Add("small");
            note.Classes.Add("muted");
            note.Bind(TextBlock.TextProperty, CreateBinding(XamlIlHelpers.wsu(), TextBlock.TextProperty));
            note.Bind(Visual.IsVisibleProperty, CreateBinding(XamlIlHelpers.wsw(), Visual.IsVisibleProperty));
            context.PopParent();
            ((ISupportInitialize)note).EndInit();
            context.PopParent();
            ((ISupportInitialize)labelPanel).EndInit();

            var leftValue = new TextBlock();
            ((ISupportInitialize)leftValue).BeginInit();
            grid.Children.Add(leftValue);
            context.PushParent(leftValue);
            // The row is left at its default of 0, so this value sits on the first row beside the
            // label.
            Grid.SetColumn(leftValue, 1);
            leftValue.Bind(TextBlock.TextProperty, CreateBinding(XamlIlHelpers.wsy(), TextBlock.TextProperty));
            leftValue.TextWrapping = TextWrapping.Wrap;
            context.PopParent();
            ((ISupportInitialize)leftValue).EndInit();

            var rightValue = new TextBlock();
            ((ISupportInitialize)rightValue).BeginInit();
            grid.Children.Add(rightValue);
            context.PushParent(rightValue);
            Grid.SetColumn(rightValue, 2);
            rightValue.Bind(TextBlock.TextProperty, CreateBinding(XamlIlHelpers.wta(), TextBlock.TextProperty));
            rightValue.TextWrapping = TextWrapping.Wrap;
            context.PopParent();
            ((ISupportInitialize)rightValue).EndInit();

            var actionBox = new ComboBox();
            ((ISupportInitialize)actionBox).BeginInit();
            grid.Children.Add(actionBox);
            context.PushParent(actionBox);
            Grid.SetRow(actionBox, 1);
            Grid.SetColumn(actionBox, 1);
            // Row 1 with a span of two columns places the selector under both value columns.
            Grid.SetColumnSpan(actionBox, 2);
            actionBox.Bind(Visual.IsVisibleProperty, CreateBinding(XamlIlHelpers.wsq(), Visual.IsVisibleProperty));
            actionBox.MinWidth = 240d;
            // The items come from a static list, so the bound SelectedIndex is a position in
            // ActionNames. For example, index 1 selects its second entry.
            actionBox.ItemsSource = MergeEventRowViewModel.ActionNames;
            actionBox.Bind(Avalonia.Controls.Primitives.SelectingItemsControl.SelectedIndexProperty,
                CreateBinding(XamlIlHelpers.wtd(), Avalonia.Controls.Primitives.SelectingItemsControl.SelectedIndexProperty));
            // The combo box has no visible label of its own, so its accessible name comes from
            // localized text.
            AutomationProperties.SetName(actionBox, Texts.Merge.EventsActionName);
            context.PopParent();
            ((ISupportInitialize)actionBox).EndInit();

            context.PopParent();
            ((ISupportInitialize)grid).EndInit();
            // The grid is returned only after its EndInit, once all the children are attached and
            // initialized.
            return grid;
        }
    }
}
