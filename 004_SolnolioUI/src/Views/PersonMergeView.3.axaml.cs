/*
 * Builds the row layouts of a person-merge view in Avalonia, each as a fresh control tree returned
 * from a static method that takes a service provider. Build_1 lays out a label and two radio
 * options that share one group name. Build_2 lays out a single radio option beside a stack holding
 * a NameBlock and a note line. Both builders start from CreateContext and route every data-bound
 * property through BindTo. Every BeginInit has a matching EndInit, and every PushParent a matching
 * PopParent, in nested order.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using CompiledAvaloniaXaml;

namespace Solnolio.UI.Views;

public partial class PersonMergeView : UserControl
{
    /// <summary>
    /// When this delegate is assigned, bis passes the view to it and returns, so bir is not called
    /// at all.
    /// </summary>
    private static Action<object> biq;

    /// <summary>
    /// Calls biq with the view if it is set. Otherwise it calls bir with a new root service
    /// provider built from a null parent provider.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.Compiler.AvaloniaXamlIlCompiler", "12.0.2.0")]
    private static void bis(PersonMergeView view)
    {
        if (biq is not null)
        {
            biq(view);
            return;
        }
        bir(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(null), view);
    }

    /// <summary>
    /// Holds static builders that share nothing between calls, apart from what the passed provider
    /// supplies to CreateContext.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.Compiler.AvaloniaXamlIlCompiler", "12.0.2.0")]
    private class XamlClosure_42
    {
        /// <summary>
        /// Builds a one-step compiled binding path that reads source through an
        /// INotifyPropertyChanged accessor, so the target follows change notifications.
        /// ProvideTargetProperty is set only around ProvideValue, which lets the extension see the
        /// property it serves. It is then cleared so the next BindTo call does not start from a
        /// stale target.
        /// </summary>
        private static void BindTo(XamlIlContext.Context<PersonMergeView> context, AvaloniaObject target, AvaloniaProperty property, IPropertyInfo source)
        {
            var extension = new CompiledBindingExtension(new CompiledBindingPathBuilder()
                .Property(source, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                .Build());
            context.ProvideTargetProperty = property;
            var binding = extension.ProvideValue(context);
            context.ProvideTargetProperty = null;
            target.Bind(property, binding);
        }

        /// <summary>
        /// Returns a three-column grid with a fixed 140-pixel column and two equal star columns.
        /// For example, at 540 pixels wide each option column gets (540 − 140) / 2 = 200 pixels.
        /// </summary>
        public static object Build_1(IServiceProvider provider)
        {
            var context = CreateContext(provider);
            var row = new Grid();
            context.IntermediateRoot = row;
            ((ISupportInitialize)row).BeginInit();
            // The row stays on the context's parent stack until the matching PopParent near the
            // end, so each nested element is built while the row is its parent.
            context.PushParent(row);
            row.Classes.Add("merge-row");
            var columns = new ColumnDefinitions();
            columns.Capacity = 3;
            columns.Add(new ColumnDefinition(new GridLength(140, GridUnitType.Pixel)));
            columns.Add(new ColumnDefinition(new GridLength(1, GridUnitType.Star)));
            columns.Add(new ColumnDefinition(new GridLength(1, GridUnitType.Star)));
            row.ColumnDefinitions = columns;
            row.Margin = new Thickness(0, 0, 0, 6);

            // The label sets no Grid.Column, so it falls in column 0, the 140-pixel column.
            var label = new TextBlock();
            ((ISupportInitialize)label).BeginInit();
            row.Children.Add(label);
            context.PushParent(label);
            label.Classes.Add("muted");
            BindTo(context, label, TextBlock.TextProperty, XamlIlHelpers.wrh());
            label.VerticalAlignment = VerticalAlignment.Center;
            context.PopParent();
            ((ISupportInitialize)label).EndInit();

            var firstOption = new RadioButton();
            ((ISupportInitialize)firstOption).BeginInit();
            row.Children.Add(firstOption);
            context.PushParent(firstOption);
            Grid.SetColumn(firstOption, 1);
            // Both options take their group name from the same wrj accessor, so they share one
            // radio group and checking one unchecks the other.
            BindTo(context, firstOption, RadioButton.GroupNameProperty, XamlIlHelpers.wrj());
            BindTo(context, firstOption, ToggleButton.IsCheckedProperty, XamlIlHelpers.wrm());
            var firstText = new TextBlock();
            ((ISupportInitialize)firstText).BeginInit();
            // With a wrapping TextBlock as content, long text breaks within its star column
            // instead of widening the row.
            firstOption.Content = firstText;
            context.PushParent(firstText);
            BindTo(context, firstText, TextBlock.TextProperty, XamlIlHelpers.wro());
            firstText.TextWrapping = TextWrapping.Wrap;
            context.PopParent();
            ((ISupportInitialize)firstText).EndInit();
            context.PopParent();
            ((ISupportInitialize)firstOption).EndInit();

            var secondOption = new RadioButton();
            ((ISupportInitialize)secondOption).BeginInit();
            row.Children.Add(secondOption);
            context.PushParent(secondOption);
            Grid.SetColumn(secondOption, 2);
            BindTo(context, secondOption, RadioButton.GroupNameProperty, XamlIlHelpers.wrj());
            BindTo(context, secondOption, ToggleButton.IsCheckedProperty, XamlIlHelpers.wrr());
            var secondText = new TextBlock();
            ((ISupportInitialize)secondText).BeginInit();
            secondOption.Content = secondText;
            context.PushParent(secondText);
            BindTo(context, secondText, TextBlock.TextProperty, XamlIlHelpers.wrt());
            secondText.TextWrapping = TextWrapping.Wrap;
            context.PopParent();
            ((ISupportInitialize)secondText).EndInit();
            context.PopParent();
            ((ISupportInitialize)secondOption).EndInit();

            context.PopParent();
            ((ISupportInitialize)row).EndInit();
            return row;
        }

        /// <summary>
        /// Creates the context with the view's resource URI and the awe.axw.Singleton object.
        /// RootObject is set only when the provider offers an IRootObjectProvider. With a null
        /// provider, the ?. check fails and RootObject is left unset.
        /// </summary>
        public static XamlIlContext.Context<PersonMergeView> CreateContext(IServiceProvider provider)
        {
            var context = new XamlIlContext.Context<PersonMergeView>(provider, new object[] { awe.axw.Singleton }, "avares://Solnolio.UI/Views/PersonMergeView.axaml");
            if (provider?.GetService(typeof(IRootObjectProvider)) is IRootObjectProvider rootProvider)
            {
                context.RootObject = (PersonMergeView)rootProvider.RootObject;
            }
            return context;
        }

        /// <summary>
        /// Returns a two-column row: a 140-pixel column for the option and one star column for the
        /// details. Its bottom margin of 4 is smaller than Build_1's margin of 6.
        /// </summary>
        public static object Build_2(IServiceProvider provider)
        {
            var context = CreateContext(provider);
            var row = new Grid();
            context.IntermediateRoot = row;
            ((ISupportInitialize)row).BeginInit();
            context.PushParent(row);
            row.Classes.Add("merge-row");
            var columns = new ColumnDefinitions();
            columns.Capacity = 2;
            columns.Add(new ColumnDefinition(new GridLength(140, GridUnitType.Pixel)));
            columns.Add(new ColumnDefinition(new GridLength(1, GridUnitType.Star)));
            row.ColumnDefinitions = columns;
            row.Margin = new Thickness(0, 0, 0, 4);

            var option = new RadioButton();
            ((ISupportInitialize)option).BeginInit();
            row.Children.Add(option);
            context.PushParent(option);
            BindTo(context, option, RadioButton.GroupNameProperty, XamlIlHelpers.wry());
            BindTo(context, option, ToggleButton.IsCheckedProperty, XamlIlHelpers.wsb());
            // Sets the accessible name from Texts.Merge.PreferredName, separately from the visible
            // label text Texts.Merge.Preferred assigned below.
            AutomationProperties.SetName(option, Texts.Merge.PreferredName);
            var optionText = new TextBlock();
            ((ISupportInitialize)optionText).BeginInit();
            option.Content = optionText;
            optionText.Classes.Add("small");
            // This text is assigned once and not bound, so it does not follow the data context.
            optionText.Text = Texts.Merge.Preferred;
            ((ISupportInitialize)optionText).EndInit();
            context.PopParent();
            ((ISupportInitialize)option).EndInit();

            var details = new StackPanel();
            ((ISupportInitialize)details).BeginInit();
            row.Children.Add(details);
            context.PushParent(details);
            // The details stack goes in column 1, while the option keeps the default column 0.
            Grid.SetColumn(details, 1);
            details.VerticalAlignment = VerticalAlignment.Center;

            var name = new NameBlock();
            ((ISupportInitialize)name).BeginInit();
            details.Children.Add(name);
            context.PushParent(name);
            BindTo(context, name, NameBlock.PersonNameProperty, XamlIlHelpers.wsd());
            // The fixed NoName string is assigned to Text, alongside the PersonNameProperty
            // binding set just above.
            name.Text = Texts.Common.NoName;
            context.PopParent();
            ((ISupportInitialize)name).EndInit();

            var note = new TextBlock();
            ((ISupportInitialize)note).BeginInit();
            details.Children.Add(note);
            context.PushParent(note);
            note.Classes.Add("small");
            note.Classes.Add("muted");
            BindTo(context, note, TextBlock.TextProperty, XamlIlHelpers.wsf());
            context.PopParent();
            ((ISupportInitialize)note).EndInit();

            context.PopParent();
            ((ISupportInitialize)details).EndInit();

            // This closes the row's PushParent, leaving the context's parent stack as it was
            // before the row was pushed.
            context.PopParent();
            ((ISupportInitialize)row).EndInit();
            return row;
        }
    }
}
