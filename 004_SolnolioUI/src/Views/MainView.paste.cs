/*
 * Builds MainView's welcome form as a three-row Grid. The top row holds a title and intro text,
 * the middle row is a vertically scrolling form for the starting person and the new family tree,
 * and the bottom row holds a secondary and a primary button. Build_15 creates each control,
 * usually adds it to its parent right after BeginInit, sets its properties, and ends with EndInit,
 * so every child's EndInit runs before its parent's. One context object carries a stack of parent
 * elements for markup extensions. Pushes and pops pair up in nesting order, and
 * ProvideTargetProperty is set only around each ProvideValue call. Values that change come from
 * compiled bindings that watch INotifyPropertyChanged, while fixed labels, tooltips and
 * accessibility names are read once from Texts.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.Rendering.Composition;
using Avalonia.Styling;

namespace Solnolio.UI.Views
{
    public partial class MainView : UserControl
    {
        private partial class XamlClosure_33
        {
            /// <summary>
            /// Returns the finished root Grid typed as object, so a caller has to cast it. The
            /// method is unsafe because it takes the addresses of Build_16 and Build_17 as function
            /// pointers for the sex list's deferred items panel and item template. Every control
            /// here is built during this one call, except the contents of those two templates.
            /// </summary>
            public unsafe static global::System.Object Build_15(global::System.IServiceProvider serviceProvider)
            {
                // ctx is the single context for the whole build. It is cast to IServiceProvider
                // for each ProvideValue call below, so every binding and resource lookup sees the
                // same parent stack and target-property slot. IntermediateRoot exposes the Grid
                // under construction as the root before it is returned.
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> ctx = global::Solnolio.UI.Views.MainView.XamlClosure_33.CreateContext(serviceProvider);
                ctx.IntermediateRoot = new global::Avalonia.Controls.Grid();
                global::System.Object item = ctx.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)item).BeginInit();
                // item2 and item are the same Grid. item2 is the typed alias used for
                // configuration. grid, set below, keeps an untyped reference that is used only for
                // the root's final EndInit after the whole tree is built.
                global::Avalonia.Controls.Grid item2 = (global::Avalonia.Controls.Grid)item;
                // The root Grid is the bottom of the parent stack. It is popped only after the
                // footer is finished, so it stays on the stack for every markup extension resolved
                // in this method.
                ctx.PushParent(item2);
                object grid = item;
                // Adds the "dialog" style class. The style takes effect through whatever selectors
                // target that class once styling runs for the tree.
                item2.Classes.Add("dialog");
                // Capacity 3 matches the three definitions added next, so the collection does not
                // grow while they are added.
                Avalonia.Controls.RowDefinitions rowDefinitions = new Avalonia.Controls.RowDefinitions();
                rowDefinitions.Capacity = 3;
                // Rows run Auto, Star, Auto. Header and footer take their natural height, and the
                // middle row gets whatever is left. Example: with 600 pixels of height, a header
                // measuring 80 and a footer measuring 40, the scrolling form in row 1 gets 480.
                rowDefinitions.Add(new Avalonia.Controls.RowDefinition(new Avalonia.Controls.GridLength(0d, Avalonia.Controls.GridUnitType.Auto)));
                rowDefinitions.Add(new Avalonia.Controls.RowDefinition(new Avalonia.Controls.GridLength(1d, Avalonia.Controls.GridUnitType.Star)));
                rowDefinitions.Add(new Avalonia.Controls.RowDefinition(new Avalonia.Controls.GridLength(0d, Avalonia.Controls.GridUnitType.Auto)));
                item2.RowDefinitions = rowDefinitions;
                // children first names the root Grid's child list. The same variable is later
                // re-pointed at the two-column name grid's children and then back at the root's
                // children before the footer is added, so check which panel it refers to before
                // inserting anything.
                Avalonia.Controls.Controls children = ((Panel)item2).Children;
                Avalonia.Controls.StackPanel item3 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item3).BeginInit();
                // The header StackPanel never gets Grid.Row set, so it takes the default row 0,
                // the top Auto row.
                children.Add(item3);
                global::Avalonia.Controls.StackPanel item4 = item3;
                global::Avalonia.Controls.StackPanel item5 = item4;
                ctx.PushParent(item5);
                // Puts 4 pixels between the title and the intro text.
                item5.Spacing = 4d;
                global::Avalonia.Controls.StackPanel item6 = item5;
                global::Avalonia.Controls.Controls children2 = ((Panel)item5).Children;
                Avalonia.Controls.TextBlock item7 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item7).BeginInit();
                children2.Add(item7);
                global::Avalonia.Controls.TextBlock item8 = item7;
                global::Avalonia.Controls.TextBlock item9 = item8;
                // The title is pushed as current parent because its Text is a binding. The plain
                // intro TextBlock below is never pushed, since nothing in it consults the parent
                // stack.
                ctx.PushParent(item9);
                global::Avalonia.Controls.TextBlock item10 = item9;
                item10.Classes.Add("welcome-title");
                Avalonia.Controls.TextBlock textBlock = item10;
                StyledProperty<string> property = global::Avalonia.Controls.TextBlock.TextProperty;
                // The path comes from XamlIlHelpers.seg(). The INPC accessor re-reads the value
                // whenever the source raises PropertyChanged for it, so the title can change while
                // the view is shown. The intro underneath is a one-time assignment.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item11 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.seg(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context = ctx;
                // ProvideTargetProperty tells the extension which property its value is for. It is
                // cleared right after ProvideValue so the next extension never sees a stale
                // target. The same set, provide, clear pattern repeats for every binding and
                // resource below.
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                Avalonia.Data.CompiledBinding value = item11.ProvideValue((global::System.IServiceProvider)context);
                ctx.ProvideTargetProperty = null;
                // The IDisposable returned by Bind is discarded. The binding stays attached to the
                // control for its lifetime, and nothing in this method can detach it.
                _ = textBlock.Bind(property, value);
                item10.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item8).EndInit();
                // children2 is re-read from item6, which is the same header panel, so the intro
                // text goes directly below the title.
                children2 = ((Panel)item6).Children;
                Avalonia.Controls.TextBlock item12 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item12).BeginInit();
                children2.Add(item12);
                global::Avalonia.Controls.TextBlock item13 = item12;
                global::Avalonia.Controls.TextBlock item14 = item13;
                item14.Classes.Add("muted");
                item14.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
                // The intro is a fixed localized string read once. Unlike the title, it does not
                // follow later changes.
                item14.Text = global::Solnolio.Core.Localization.Texts.Welcome.Intro;
                ((global::System.ComponentModel.ISupportInitialize)item13).EndInit();
                // Pops the header StackPanel pushed earlier. The next element pushed is the
                // ScrollViewer.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item5).EndInit();
                children = ((Panel)item2).Children;
                Avalonia.Controls.ScrollViewer item15 = (ScrollViewer)new ScrollViewer();
                ((global::System.ComponentModel.ISupportInitialize)item15).BeginInit();
                // The ScrollViewer joins the root Grid's children, and the SetRow call below moves
                // it into row 1, the Star row that fills the remaining height.
                children.Add(item15);
                global::Avalonia.Controls.ScrollViewer item16 = item15;
                global::Avalonia.Controls.ScrollViewer item17 = item16;
                ctx.PushParent(item17);
                global::Avalonia.Controls.Grid.SetRow(item17, 1);
                global::Avalonia.Controls.ScrollViewer item18 = item17;
                item18.Classes.Add("dialog-fields");
                // With horizontal scrolling disabled, the content is measured at the viewport's
                // width instead of an unbounded one. That is what lets the wrapping help texts
                // inside break into lines instead of widening the form.
                item18.HorizontalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled;
                global::Avalonia.Controls.ScrollViewer item19 = item18;
                Avalonia.Controls.StackPanel item20 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item20).BeginInit();
                // The ScrollViewer has exactly one Content, the form StackPanel. Every field
                // section below is a child of that panel, which is then named item22.
                item19.Content = item20;
                global::Avalonia.Controls.StackPanel item21 = item20;
                // item5 is re-pointed here and again for each field panel below. After this point
                // it no longer refers to the header, and at any given moment it names the panel
                // most recently pushed.
                item5 = item21;
                ctx.PushParent(item5);
                global::Avalonia.Controls.StackPanel item22 = item5;
                // The "fields" class is set on the form panel. Spacing between sections is left to
                // styles rather than set here, unlike the header and the "other ways" panel.
                item22.Classes.Add("fields");
                Avalonia.Controls.Controls children3 = ((Panel)item22).Children;
                Avalonia.Controls.TextBlock item23 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item23).BeginInit();
                children3.Add(item23);
                global::Avalonia.Controls.TextBlock item24 = item23;
                global::Avalonia.Controls.TextBlock item25 = item24;
                item25.Classes.Add("field-group");
                // Section heading for the starting person. It is a plain TextBlock with the
                // "field-group" class and fixed text, so it is never pushed.
                item25.Text = global::Solnolio.Core.Localization.Texts.Welcome.StartPerson;
                ((global::System.ComponentModel.ISupportInitialize)item24).EndInit();
                children3 = ((Panel)item22).Children;
                Avalonia.Controls.TextBlock item26 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item26).BeginInit();
                children3.Add(item26);
                global::Avalonia.Controls.TextBlock item27 = item26;
                global::Avalonia.Controls.TextBlock item28 = item27;
                global::Avalonia.Controls.TextBlock item29 = item28;
                // Two classes are stacked on this help text. A style matching either "small-help"
                // or "muted" applies to it.
                item29.Classes.Add("small-help");
                item29.Classes.Add("muted");
                item28.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
                item28.Text = global::Solnolio.Core.Localization.Texts.Welcome.StartPersonHelp;
                ((global::System.ComponentModel.ISupportInitialize)item27).EndInit();
                children3 = ((Panel)item22).Children;
                Avalonia.Controls.Grid item30 = (Grid)new Grid();
                ((global::System.ComponentModel.ISupportInitialize)item30).BeginInit();
                children3.Add(item30);
                global::Avalonia.Controls.Grid item31 = item30;
                global::Avalonia.Controls.Grid item32 = item31;
                // The name grid is pushed because descendants inside it resolve bindings. item30
                // through item34 all name this same Grid object.
                ctx.PushParent(item32);
                global::Avalonia.Controls.Grid item33 = item32;
                global::Avalonia.Controls.Grid item34 = item32;
                Avalonia.Controls.ColumnDefinitions columnDefinitions = new Avalonia.Controls.ColumnDefinitions();
                columnDefinitions.Capacity = 2;
                // Two equal star columns share the width after ColumnSpacing. Example: a
                // 412-pixel-wide grid minus 12 pixels of spacing leaves 400, so given names and
                // surname each get 200.
                columnDefinitions.Add(new Avalonia.Controls.ColumnDefinition(new Avalonia.Controls.GridLength(1d, Avalonia.Controls.GridUnitType.Star)));
                columnDefinitions.Add(new Avalonia.Controls.ColumnDefinition(new Avalonia.Controls.GridLength(1d, Avalonia.Controls.GridUnitType.Star)));
                item34.ColumnDefinitions = columnDefinitions;
                item33.ColumnSpacing = 12d;
                // From here children holds the name grid's children, not the root's. It stays that
                // way until it is re-pointed at the root just before the footer grid is added.
                children = ((Panel)item33).Children;
                Avalonia.Controls.StackPanel item35 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item35).BeginInit();
                children.Add(item35);
                global::Avalonia.Controls.StackPanel item36 = item35;
                item5 = item36;
                // The given-names panel gets no Grid.SetColumn, so it stays in column 0, the left
                // half.
                ctx.PushParent(item5);
                global::Avalonia.Controls.StackPanel item37 = item5;
                item37.Classes.Add("field");
                Avalonia.Controls.Controls children4 = ((Panel)item37).Children;
                Avalonia.Controls.TextBlock item38 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item38).BeginInit();
                children4.Add(item38);
                global::Avalonia.Controls.TextBlock item39 = item38;
                global::Avalonia.Controls.TextBlock item40 = item39;
                item40.Classes.Add("setting-name");
                // Visible label only. The TextBox below gets its own accessibility name
                // separately, because this TextBlock is not linked to it.
                item40.Text = global::Solnolio.Core.Localization.Texts.Common.GivenNames;
                ((global::System.ComponentModel.ISupportInitialize)item39).EndInit();
                children4 = ((Panel)item37).Children;
                Avalonia.Controls.TextBox item41 = (TextBox)new TextBox();
                ((global::System.ComponentModel.ISupportInitialize)item41).BeginInit();
                children4.Add(item41);
                global::Avalonia.Controls.TextBox item42 = item41;
                global::Avalonia.Controls.TextBox item43 = item42;
                ctx.PushParent(item43);
                global::Avalonia.Controls.TextBox item44 = item43;
                global::Avalonia.Controls.TextBox item45 = item44;
                StyledProperty<string> property2 = global::Avalonia.Controls.TextBox.TextProperty;
                // The TextBox.Text binding uses the path from uha(). TextBox.Text binds two-way by
                // default in Avalonia, so typing writes back through this path and source changes
                // show up in the box.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item46 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uha(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context2 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBox.TextProperty;
                Avalonia.Data.CompiledBinding value2 = item46.ProvideValue((global::System.IServiceProvider)context2);
                ctx.ProvideTargetProperty = null;
                _ = item45.Bind(property2, value2);
                // Only the given-names box sets the FocusOnShow attached flag. Surname and tree
                // name do not.
                global::Solnolio.UI.Controls.FocusOnShow.SetIsEnabled(item44, true);
                // Gives assistive technology a name for the TextBox, using the same localized
                // string as the visible label above it.
                global::Avalonia.Automation.AutomationProperties.SetName(item44, global::Solnolio.Core.Localization.Texts.Common.GivenNames);
                // KeyBindings is a plain list on the TextBox. The new KeyBinding is configured
                // first and appended to this list only after its command binding is in place.
                System.Collections.Generic.List<Avalonia.Input.KeyBinding> keyBindings = item44.KeyBindings;
                Avalonia.Input.KeyBinding item47 = new Avalonia.Input.KeyBinding();
                Avalonia.Input.KeyBinding item48 = item47;
                // The KeyBinding is pushed while its Command binding is provided, then popped
                // again before it is added to the list.
                ctx.PushParent(item48);
                // "Enter" is parsed into a KeyGesture. Pressing Enter while this box has focus
                // invokes the bound command.
                item48.Gesture = Avalonia.Input.KeyGesture.Parse("Enter");
                Avalonia.Input.KeyBinding item49 = item48;
                StyledProperty<global::System.Windows.Input.ICommand> property3 = Avalonia.Input.KeyBinding.CommandProperty;
                // The command path comes from sfr(). The surname and tree-name Enter bindings and
                // the footer's primary button use the same path, so Enter in any of these boxes
                // triggers the same command as that button.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item50 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.sfr(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context3 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Input.KeyBinding.CommandProperty;
                Avalonia.Data.CompiledBinding value3 = item50.ProvideValue((global::System.IServiceProvider)context3);
                ctx.ProvideTargetProperty = null;
                _ = item49.Bind(property3, value3);
                ctx.PopParent();
                keyBindings.Add(item47);
                // Pops the TextBox, and the pop after its EndInit removes the given-names field
                // panel. The stack is now back at the name grid.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item42).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item36).EndInit();
                children = ((Panel)item33).Children;
                Avalonia.Controls.StackPanel item51 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item51).BeginInit();
                children.Add(item51);
                global::Avalonia.Controls.StackPanel item52 = item51;
                item5 = item52;
                ctx.PushParent(item5);
                // Column 1 places the surname field in the right half of the name grid.
                global::Avalonia.Controls.Grid.SetColumn(item5, 1);
                global::Avalonia.Controls.StackPanel item53 = item5;
                item53.Classes.Add("field");
                Avalonia.Controls.Controls children5 = ((Panel)item53).Children;
                Avalonia.Controls.TextBlock item54 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item54).BeginInit();
                children5.Add(item54);
                global::Avalonia.Controls.TextBlock item55 = item54;
                global::Avalonia.Controls.TextBlock item56 = item55;
                item56.Classes.Add("setting-name");
                item56.Text = global::Solnolio.Core.Localization.Texts.Common.Surname;
                ((global::System.ComponentModel.ISupportInitialize)item55).EndInit();
                children5 = ((Panel)item53).Children;
                Avalonia.Controls.TextBox item57 = (TextBox)new TextBox();
                ((global::System.ComponentModel.ISupportInitialize)item57).BeginInit();
                children5.Add(item57);
                global::Avalonia.Controls.TextBox item58 = item57;
                // item42 is reused to name the surname TextBox. It no longer refers to the
                // given-names box.
                item42 = item58;
                ctx.PushParent(item42);
                global::Avalonia.Controls.TextBox item59 = item42;
                global::Avalonia.Controls.TextBox item60 = item59;
                StyledProperty<string> property4 = global::Avalonia.Controls.TextBox.TextProperty;
                // The surname text binds through uhd(), two-way by default like the other
                // TextBox.Text bindings.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item61 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhd(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context4 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBox.TextProperty;
                Avalonia.Data.CompiledBinding value4 = item61.ProvideValue((global::System.IServiceProvider)context4);
                ctx.ProvideTargetProperty = null;
                _ = item60.Bind(property4, value4);
                // Accessibility name for the surname box. This box does not set FocusOnShow.
                global::Avalonia.Automation.AutomationProperties.SetName(item59, global::Solnolio.Core.Localization.Texts.Common.Surname);
                System.Collections.Generic.List<Avalonia.Input.KeyBinding> keyBindings2 = item59.KeyBindings;
                Avalonia.Input.KeyBinding item62 = new Avalonia.Input.KeyBinding();
                item48 = item62;
                ctx.PushParent(item48);
                item48.Gesture = Avalonia.Input.KeyGesture.Parse("Enter");
                Avalonia.Input.KeyBinding item63 = item48;
                StyledProperty<global::System.Windows.Input.ICommand> property5 = Avalonia.Input.KeyBinding.CommandProperty;
                // Same sfr() command path as the given-names Enter binding, so Enter here does the
                // same thing.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item64 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.sfr(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context5 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Input.KeyBinding.CommandProperty;
                Avalonia.Data.CompiledBinding value5 = item64.ProvideValue((global::System.IServiceProvider)context5);
                ctx.ProvideTargetProperty = null;
                _ = item63.Bind(property5, value5);
                ctx.PopParent();
                keyBindings2.Add(item62);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item58).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item52).EndInit();
                // Pops the name grid and then ends its initialization. item34 is the same Grid
                // that was created as item30.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item34).EndInit();
                // children4 previously held the given-names field's children. It now names the
                // form panel's children again, so the following sections stack below the name
                // grid.
                children4 = ((Panel)item22).Children;
                Avalonia.Controls.StackPanel item65 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item65).BeginInit();
                children4.Add(item65);
                global::Avalonia.Controls.StackPanel item66 = item65;
                item5 = item66;
                ctx.PushParent(item5);
                global::Avalonia.Controls.StackPanel item67 = item5;
                item67.Classes.Add("field");
                global::Avalonia.Controls.StackPanel item68 = item67;
                StyledProperty<bool> property6 = global::Avalonia.Visual.IsVisibleProperty;
                // Visibility of the sex field comes from uhf(). The "this is me" field below binds
                // to the same path, so both fields appear and disappear together.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item69 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhf(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context6 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                Avalonia.Data.CompiledBinding value6 = item69.ProvideValue((global::System.IServiceProvider)context6);
                ctx.ProvideTargetProperty = null;
                _ = item68.Bind(property6, value6);
                children5 = ((Panel)item67).Children;
                Avalonia.Controls.TextBlock item70 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item70).BeginInit();
                children5.Add(item70);
                global::Avalonia.Controls.TextBlock item71 = item70;
                global::Avalonia.Controls.TextBlock item72 = item71;
                item72.Classes.Add("setting-name");
                item72.Text = global::Solnolio.Core.Localization.Texts.Common.Sex;
                ((global::System.ComponentModel.ISupportInitialize)item71).EndInit();
                children5 = ((Panel)item67).Children;
                Avalonia.Controls.ListBox item73 = (ListBox)new ListBox();
                ((global::System.ComponentModel.ISupportInitialize)item73).BeginInit();
                children5.Add(item73);
                global::Avalonia.Controls.ListBox item74 = item73;
                global::Avalonia.Controls.ListBox item75 = item74;
                ctx.PushParent(item75);
                global::Avalonia.Controls.ListBox item76 = item75;
                // The "segmented" class is set on the ListBox. Its look comes from styles
                // selecting that class.
                item76.Classes.Add("segmented");
                global::Avalonia.Controls.ListBox item77 = item76;
                StyledProperty<global::System.Collections.IEnumerable> property7 = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
                // ItemsSource comes from uhh(). Replacing the collection at the source swaps the
                // listed options.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item78 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhh(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context7 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
                Avalonia.Data.CompiledBinding value7 = item78.ProvideValue((global::System.IServiceProvider)context7);
                ctx.ProvideTargetProperty = null;
                _ = item77.Bind(property7, value7);
                global::Avalonia.Controls.ListBox item79 = item76;
                // SelectedItem binds through uhk(). In Avalonia, SelectedItem binds two-way by
                // default, so picking an option writes the selected item back to the source.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item80 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhk(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context8 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Primitives.SelectingItemsControl.SelectedItemProperty;
                Avalonia.Data.CompiledBinding value8 = item80.ProvideValue((global::System.IServiceProvider)context8);
                ctx.ProvideTargetProperty = null;
                _ = item79.Bind(global::Avalonia.Controls.Primitives.SelectingItemsControl.SelectedItemProperty, value8);
                // Left alignment lets the list take only its desired width instead of stretching
                // across the field.
                item76.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left;
                // Accessibility name for the list, reusing the label text shown above it.
                global::Avalonia.Automation.AutomationProperties.SetName(item76, global::Solnolio.Core.Localization.Texts.Common.Sex);
                item76.ItemsPanel = new global::Avalonia.Markup.Xaml.Templates.ItemsPanelTemplate()
                {
                    // The items panel template holds a deferred factory over Build_16 rather than
                    // a built panel, so the panel is created only when the template is applied.
                    Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&Build_16), ctx)
                };
                global::Avalonia.Controls.ListBox item81 = item76;
                global::Avalonia.Markup.Xaml.Templates.DataTemplate item82 = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                global::Avalonia.Markup.Xaml.Templates.DataTemplate item83 = item82;
                // The DataTemplate is pushed while it is configured and popped before it is
                // assigned to the ListBox.
                ctx.PushParent(item83);
                // DataType restricts this template to TreeOption instances. Items of any other
                // type do not match it.
                item83.DataType = typeof(global::Solnolio.UI.ViewModels.TreeOption);
                // Each item's visual tree comes from Build_17 through a deferred factory, so it is
                // built per item when the template is used rather than here.
                item83.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&Build_17), ctx);
                ctx.PopParent();
                item81.ItemTemplate = item82;
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item75).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item66).EndInit();
                children4 = ((Panel)item22).Children;
                Avalonia.Controls.StackPanel item84 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item84).BeginInit();
                children4.Add(item84);
                global::Avalonia.Controls.StackPanel item85 = item84;
                item5 = item85;
                ctx.PushParent(item5);
                global::Avalonia.Controls.StackPanel item86 = item5;
                item86.Classes.Add("field");
                global::Avalonia.Controls.StackPanel item87 = item86;
                StyledProperty<bool> property8 = global::Avalonia.Visual.IsVisibleProperty;
                // Uses the same uhf() path as the sex field's visibility, so this field hides
                // whenever that one does.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item88 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhf(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context9 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                Avalonia.Data.CompiledBinding value9 = item88.ProvideValue((global::System.IServiceProvider)context9);
                ctx.ProvideTargetProperty = null;
                _ = item87.Bind(property8, value9);
                children5 = ((Panel)item86).Children;
                Avalonia.Controls.CheckBox item89 = (CheckBox)new CheckBox();
                ((global::System.ComponentModel.ISupportInitialize)item89).BeginInit();
                children5.Add(item89);
                global::Avalonia.Controls.CheckBox item90 = item89;
                global::Avalonia.Controls.CheckBox item91 = item90;
                ctx.PushParent(item91);
                global::Avalonia.Controls.CheckBox item92 = item91;
                global::Avalonia.Controls.CheckBox item93 = item92;
                StyledProperty<global::System.Nullable<bool>> property9 = global::Avalonia.Controls.Primitives.ToggleButton.IsCheckedProperty;
                // IsChecked is a nullable bool bound through uhn(). The binding is two-way by
                // default, so ticking the box writes back to the source.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item94 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhn(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context10 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Primitives.ToggleButton.IsCheckedProperty;
                Avalonia.Data.CompiledBinding value10 = item94.ProvideValue((global::System.IServiceProvider)context10);
                ctx.ProvideTargetProperty = null;
                _ = item93.Bind(property9, value10);
                // The check box label is fixed text assigned once as Content.
                item92.Content = global::Solnolio.Core.Localization.Texts.Welcome.ThisIsMe;
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item90).EndInit();
                children5 = ((Panel)item87).Children;
                Avalonia.Controls.TextBlock item95 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item95).BeginInit();
                children5.Add(item95);
                global::Avalonia.Controls.TextBlock item96 = item95;
                item9 = item96;
                ctx.PushParent(item9);
                global::Avalonia.Controls.TextBlock item97 = item9;
                global::Avalonia.Controls.TextBlock item98 = item97;
                item98.Classes.Add("small-help");
                item98.Classes.Add("muted");
                global::Avalonia.Controls.TextBlock item99 = item97;
                StyledProperty<string> property10 = global::Avalonia.Controls.TextBlock.TextProperty;
                // This help text is bound through uhp(), so it can change at runtime. The other
                // help texts in the form are fixed strings.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item100 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhp(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context11 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                Avalonia.Data.CompiledBinding value11 = item100.ProvideValue((global::System.IServiceProvider)context11);
                ctx.ProvideTargetProperty = null;
                _ = item99.Bind(property10, value11);
                // TextWrapping is set after the binding, so long help text wraps within the
                // field's width, which the disabled horizontal scroll keeps bounded.
                item97.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item96).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item85).EndInit();
                children4 = ((Panel)item22).Children;
                Avalonia.Controls.TextBlock item101 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item101).BeginInit();
                children4.Add(item101);
                global::Avalonia.Controls.TextBlock item102 = item101;
                global::Avalonia.Controls.TextBlock item103 = item102;
                item103.Classes.Add("field-group");
                // Heading that starts the tree section. The fields after it describe the tree
                // being created.
                item103.Text = global::Solnolio.Core.Localization.Texts.Welcome.YourFamilyTree;
                ((global::System.ComponentModel.ISupportInitialize)item102).EndInit();
                children4 = ((Panel)item22).Children;
                Avalonia.Controls.StackPanel item104 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item104).BeginInit();
                children4.Add(item104);
                global::Avalonia.Controls.StackPanel item105 = item104;
                item5 = item105;
                ctx.PushParent(item5);
                global::Avalonia.Controls.StackPanel item106 = item5;
                item106.Classes.Add("field");
                Avalonia.Controls.Controls children6 = ((Panel)item106).Children;
                Avalonia.Controls.TextBlock item107 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item107).BeginInit();
                children6.Add(item107);
                global::Avalonia.Controls.TextBlock item108 = item107;
                global::Avalonia.Controls.TextBlock item109 = item108;
                item109.Classes.Add("setting-name");
                item109.Text = global::Solnolio.Core.Localization.Texts.Common.Name;
                ((global::System.ComponentModel.ISupportInitialize)item108).EndInit();
                children6 = ((Panel)item106).Children;
                Avalonia.Controls.TextBox item110 = (TextBox)new TextBox();
                ((global::System.ComponentModel.ISupportInitialize)item110).BeginInit();
                children6.Add(item110);
                global::Avalonia.Controls.TextBox item111 = item110;
                item42 = item111;
                ctx.PushParent(item42);
                global::Avalonia.Controls.TextBox item112 = item42;
                global::Avalonia.Controls.TextBox item113 = item112;
                StyledProperty<string> property11 = global::Avalonia.Controls.TextBox.TextProperty;
                // The tree name text binds through uhs(), two-way by default like the other
                // TextBox.Text bindings.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item114 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhs(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context12 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBox.TextProperty;
                Avalonia.Data.CompiledBinding value12 = item114.ProvideValue((global::System.IServiceProvider)context12);
                ctx.ProvideTargetProperty = null;
                _ = item113.Bind(property11, value12);
                // The accessibility name is Welcome.TreeNameField, while the visible label above
                // reads Common.Name. The two strings are separate entries in Texts.
                global::Avalonia.Automation.AutomationProperties.SetName(item112, global::Solnolio.Core.Localization.Texts.Welcome.TreeNameField);
                System.Collections.Generic.List<Avalonia.Input.KeyBinding> keyBindings3 = item112.KeyBindings;
                Avalonia.Input.KeyBinding item115 = new Avalonia.Input.KeyBinding();
                item48 = item115;
                ctx.PushParent(item48);
                item48.Gesture = Avalonia.Input.KeyGesture.Parse("Enter");
                Avalonia.Input.KeyBinding item116 = item48;
                StyledProperty<global::System.Windows.Input.ICommand> property12 = Avalonia.Input.KeyBinding.CommandProperty;
                // Third Enter binding on the sfr() path, so Enter in the tree-name box triggers
                // the same command as the primary button.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item117 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.sfr(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context13 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Input.KeyBinding.CommandProperty;
                Avalonia.Data.CompiledBinding value13 = item117.ProvideValue((global::System.IServiceProvider)context13);
                ctx.ProvideTargetProperty = null;
                _ = item116.Bind(property12, value13);
                ctx.PopParent();
                keyBindings3.Add(item115);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item111).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item105).EndInit();
                children4 = ((Panel)item22).Children;
                Avalonia.Controls.StackPanel item118 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item118).BeginInit();
                children4.Add(item118);
                global::Avalonia.Controls.StackPanel item119 = item118;
                item5 = item119;
                ctx.PushParent(item5);
                global::Avalonia.Controls.StackPanel item120 = item5;
                item120.Classes.Add("field");
                Avalonia.Controls.Controls children7 = ((Panel)item120).Children;
                Avalonia.Controls.TextBlock item121 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item121).BeginInit();
                children7.Add(item121);
                global::Avalonia.Controls.TextBlock item122 = item121;
                global::Avalonia.Controls.TextBlock item123 = item122;
                item123.Classes.Add("setting-name");
                item123.Text = global::Solnolio.Core.Localization.Texts.Welcome.DefaultCountry;
                ((global::System.ComponentModel.ISupportInitialize)item122).EndInit();
                children7 = ((Panel)item120).Children;
                // A CountryPicker is created and added like the built-in controls, with the same
                // BeginInit and EndInit bracket around its setup.
                CountryPicker countryPicker = new CountryPicker();
                ((global::System.ComponentModel.ISupportInitialize)countryPicker).BeginInit();
                children7.Add(countryPicker);
                CountryPicker countryPicker2 = countryPicker;
                CountryPicker countryPicker3 = countryPicker2;
                ctx.PushParent(countryPicker3);
                CountryPicker countryPicker4 = countryPicker3;
                CountryPicker countryPicker5 = countryPicker3;
                // DataContext is bound through uhu(). In Avalonia a binding on DataContext itself
                // is read from the parent's data context, and everything inside the picker then
                // binds against the value it yields instead of the view's own data context.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item124 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhu(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context14 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.StyledElement.DataContextProperty;
                Avalonia.Data.CompiledBinding value14 = item124.ProvideValue((global::System.IServiceProvider)context14);
                ctx.ProvideTargetProperty = null;
                _ = countryPicker5.Bind(global::Avalonia.StyledElement.DataContextProperty, value14);
                // Fixed width of 260 with left alignment, so the picker does not stretch to the
                // field's width.
                countryPicker4.Width = 260d;
                countryPicker4.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left;
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)countryPicker2).EndInit();
                children7 = ((Panel)item120).Children;
                Avalonia.Controls.TextBlock item125 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item125).BeginInit();
                children7.Add(item125);
                global::Avalonia.Controls.TextBlock item126 = item125;
                global::Avalonia.Controls.TextBlock item127 = item126;
                global::Avalonia.Controls.TextBlock item128 = item127;
                item128.Classes.Add("small-help");
                item128.Classes.Add("muted");
                item127.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
                // Fixed help text for the country setting, wrapped and styled like the other small
                // help lines.
                item127.Text = global::Solnolio.Core.Localization.Texts.Welcome.DefaultCountryHelp;
                ((global::System.ComponentModel.ISupportInitialize)item126).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item119).EndInit();
                children4 = ((Panel)item22).Children;
                Avalonia.Controls.StackPanel item129 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item129).BeginInit();
                children4.Add(item129);
                global::Avalonia.Controls.StackPanel item130 = item129;
                item5 = item130;
                ctx.PushParent(item5);
                global::Avalonia.Controls.StackPanel item131 = item5;
                item131.Classes.Add("field");
                global::Avalonia.Controls.StackPanel item132 = item131;
                StyledProperty<bool> property13 = global::Avalonia.Visual.IsVisibleProperty;
                // The whole folder field, label and chooser, is shown only while the uhw() value
                // is true.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item133 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhw(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context15 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                Avalonia.Data.CompiledBinding value15 = item133.ProvideValue((global::System.IServiceProvider)context15);
                ctx.ProvideTargetProperty = null;
                _ = item132.Bind(property13, value15);
                children5 = ((Panel)item131).Children;
                Avalonia.Controls.TextBlock item134 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item134).BeginInit();
                children5.Add(item134);
                global::Avalonia.Controls.TextBlock item135 = item134;
                global::Avalonia.Controls.TextBlock item136 = item135;
                item136.Classes.Add("setting-name");
                item136.Text = global::Solnolio.Core.Localization.Texts.Welcome.Folder;
                ((global::System.ComponentModel.ISupportInitialize)item135).EndInit();
                children5 = ((Panel)item131).Children;
                Avalonia.Controls.Grid item137 = (Grid)new Grid();
                ((global::System.ComponentModel.ISupportInitialize)item137).BeginInit();
                children5.Add(item137);
                global::Avalonia.Controls.Grid item138 = item137;
                global::Avalonia.Controls.Grid item139 = item138;
                ctx.PushParent(item139);
                global::Avalonia.Controls.Grid item140 = item139;
                global::Avalonia.Controls.Grid item141 = item139;
                Avalonia.Controls.ColumnDefinitions columnDefinitions2 = new Avalonia.Controls.ColumnDefinitions();
                columnDefinitions2.Capacity = 2;
                // The folder row uses columns 1*, Auto and 8 pixels of spacing. The Choose button
                // keeps its natural width and the path text gets the rest. Example: 400 wide with
                // an 80-pixel button gives the text 400 − 8 − 80 = 312.
                columnDefinitions2.Add(new Avalonia.Controls.ColumnDefinition(new Avalonia.Controls.GridLength(1d, Avalonia.Controls.GridUnitType.Star)));
                columnDefinitions2.Add(new Avalonia.Controls.ColumnDefinition(new Avalonia.Controls.GridLength(0d, Avalonia.Controls.GridUnitType.Auto)));
                item141.ColumnDefinitions = columnDefinitions2;
                item140.ColumnSpacing = 8d;
                children6 = ((Panel)item140).Children;
                Avalonia.Controls.TextBlock item142 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item142).BeginInit();
                children6.Add(item142);
                global::Avalonia.Controls.TextBlock item143 = item142;
                item9 = item143;
                ctx.PushParent(item9);
                global::Avalonia.Controls.TextBlock item144 = item9;
                item144.Classes.Add("muted");
                global::Avalonia.Controls.TextBlock item145 = item144;
                StyledProperty<string> property14 = global::Avalonia.Controls.TextBlock.TextProperty;
                // The folder path text is bound through uhz().
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item146 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhz(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context16 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                Avalonia.Data.CompiledBinding value16 = item146.ProvideValue((global::System.IServiceProvider)context16);
                ctx.ProvideTargetProperty = null;
                _ = item145.Bind(property14, value16);
                // PathSegmentEllipsis trims the middle segments of a long path with an ellipsis,
                // so both ends stay readable in the narrow column.
                item144.TextTrimming = global::Avalonia.Media.TextTrimming.PathSegmentEllipsis;
                item144.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                // The tooltip binds to the same uhz() path as the text. Trimming only affects what
                // is drawn, so hovering shows the full value.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item147 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uhz(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context17 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.ToolTip.TipProperty;
                Avalonia.Data.CompiledBinding value17 = item147.ProvideValue((global::System.IServiceProvider)context17);
                ctx.ProvideTargetProperty = null;
                _ = item144.Bind(global::Avalonia.Controls.ToolTip.TipProperty, value17);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item143).EndInit();
                children6 = ((Panel)item140).Children;
                Avalonia.Controls.Button item148 = (Button)new Button();
                ((global::System.ComponentModel.ISupportInitialize)item148).BeginInit();
                children6.Add(item148);
                global::Avalonia.Controls.Button item149 = item148;
                global::Avalonia.Controls.Button item150 = item149;
                ctx.PushParent(item150);
                // Column 1 is the Auto column, which puts the button to the right of the path
                // text.
                global::Avalonia.Controls.Grid.SetColumn(item150, 1);
                global::Avalonia.Controls.Button item151 = item150;
                item151.Classes.Add("outlined");
                item151.Content = global::Solnolio.Core.Localization.Texts.Common.Choose;
                global::Avalonia.Controls.Button item152 = item151;
                StyledProperty<global::System.Windows.Input.ICommand> property15 = global::Avalonia.Controls.Button.CommandProperty;
                // Choose runs the command from uib().
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item153 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uib(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context18 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Button.CommandProperty;
                Avalonia.Data.CompiledBinding value18 = item153.ProvideValue((global::System.IServiceProvider)context18);
                ctx.ProvideTargetProperty = null;
                _ = item152.Bind(property15, value18);
                StyledProperty<bool> property16 = global::Avalonia.Visual.IsVisibleProperty;
                // The button has its own visibility path, uid(), on top of the field's uhw(). A
                // hidden parent hides its children, so the button shows only when both are true.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item154 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uid(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context19 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                Avalonia.Data.CompiledBinding value19 = item154.ProvideValue((global::System.IServiceProvider)context19);
                ctx.ProvideTargetProperty = null;
                _ = item151.Bind(property16, value19);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item150).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item140).EndInit();
                // Pops the folder grid, then the folder field panel, each followed by its EndInit.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item130).EndInit();
                children4 = ((Panel)item22).Children;
                Avalonia.Controls.Border item155 = (Border)new Border();
                ((global::System.ComponentModel.ISupportInitialize)item155).BeginInit();
                children4.Add(item155);
                global::Avalonia.Controls.Border item156 = item155;
                global::Avalonia.Controls.Border item157 = item156;
                ctx.PushParent(item157);
                global::Avalonia.Controls.Border item158 = item157;
                // Border with the "welcome-others" class around the alternative actions. The
                // WrapPanel inside carries the same class name.
                item158.Classes.Add("welcome-others");
                global::Avalonia.Controls.Border item159 = item158;
                Avalonia.Controls.StackPanel item160 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item160).BeginInit();
                // A Border has a single Child, the StackPanel holding the heading and the button
                // row.
                item159.Child = item160;
                global::Avalonia.Controls.StackPanel item161 = item160;
                item5 = item161;
                ctx.PushParent(item5);
                // Puts 8 pixels between the "other ways" heading and the button row.
                item5.Spacing = 8d;
                global::Avalonia.Controls.StackPanel item162 = item5;
                global::Avalonia.Controls.StackPanel item163 = item5;
                global::Avalonia.Controls.Controls children8 = ((Panel)item5).Children;
                Avalonia.Controls.TextBlock item164 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item164).BeginInit();
                children8.Add(item164);
                global::Avalonia.Controls.TextBlock item165 = item164;
                global::Avalonia.Controls.TextBlock item166 = item165;
                item166.Classes.Add("setting-name");
                item166.Text = global::Solnolio.Core.Localization.Texts.Welcome.OtherWays;
                ((global::System.ComponentModel.ISupportInitialize)item165).EndInit();
                // item162 is the same StackPanel as the current item5, so the WrapPanel is added
                // below the heading.
                children8 = ((Panel)item162).Children;
                Avalonia.Controls.WrapPanel item167 = (WrapPanel)new WrapPanel();
                ((global::System.ComponentModel.ISupportInitialize)item167).BeginInit();
                // The WrapPanel moves buttons onto a new line when the width cannot fit all three
                // side by side.
                children8.Add(item167);
                global::Avalonia.Controls.WrapPanel item168 = item167;
                global::Avalonia.Controls.WrapPanel item169 = item168;
                ctx.PushParent(item169);
                global::Avalonia.Controls.WrapPanel item170 = item169;
                item170.Classes.Add("welcome-others");
                global::Avalonia.Controls.Controls children9 = ((Panel)item170).Children;
                Avalonia.Controls.Button item171 = (Button)new Button();
                ((global::System.ComponentModel.ISupportInitialize)item171).BeginInit();
                children9.Add(item171);
                global::Avalonia.Controls.Button item172 = item171;
                item150 = item172;
                ctx.PushParent(item150);
                global::Avalonia.Controls.Button item173 = item150;
                item173.Classes.Add("outlined");
                global::Avalonia.Controls.Button item174 = item173;
                StyledProperty<global::System.Windows.Input.ICommand> property17 = global::Avalonia.Controls.Button.CommandProperty;
                // The import button runs the command from uif().
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item175 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uif(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context20 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Button.CommandProperty;
                Avalonia.Data.CompiledBinding value20 = item175.ProvideValue((global::System.IServiceProvider)context20);
                ctx.ProvideTargetProperty = null;
                _ = item174.Bind(property17, value20);
                global::Avalonia.Controls.Button item176 = item173;
                StyledProperty<bool> property18 = global::Avalonia.Visual.IsVisibleProperty;
                // Visibility comes from uii(). The open-database and open-package buttons bind the
                // same path, so all three buttons show or hide together.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item177 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uii(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context21 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                Avalonia.Data.CompiledBinding value21 = item177.ProvideValue((global::System.IServiceProvider)context21);
                ctx.ProvideTargetProperty = null;
                _ = item176.Bind(property18, value21);
                // The tooltip is a fixed localized string set directly, not a binding.
                global::Avalonia.Controls.ToolTip.SetTip(item173, global::Solnolio.Core.Localization.Texts.Welcome.ImportGedcomTip);
                global::Avalonia.Controls.Button item178 = item173;
                Avalonia.Controls.StackPanel item179 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item179).BeginInit();
                // The button's content is a horizontal "navitem" StackPanel holding an icon and a
                // label instead of plain text.
                item178.Content = item179;
                global::Avalonia.Controls.StackPanel item180 = item179;
                item5 = item180;
                ctx.PushParent(item5);
                global::Avalonia.Controls.StackPanel item181 = item5;
                item181.Classes.Add("navitem");
                global::Avalonia.Controls.Controls children10 = ((Panel)item181).Children;
                Solnolio.UI.Controls.Icon icon = new Solnolio.UI.Controls.Icon();
                ((global::System.ComponentModel.ISupportInitialize)icon).BeginInit();
                children10.Add(icon);
                Solnolio.UI.Controls.Icon icon2 = icon;
                Solnolio.UI.Controls.Icon icon3 = icon2;
                // The Icon is pushed before its resource is resolved, because the static resource
                // lookup walks the parent stack to find a dictionary holding the key.
                ctx.PushParent(icon3);
                Solnolio.UI.Controls.Icon icon4 = icon3;
                // A static resource is looked up once, here. If the resource is replaced later,
                // this icon keeps the value it got during the build.
                StaticResourceExtension staticResourceExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("Solnolio.Icon.Import");
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context22 = ctx;
                ctx.ProvideTargetProperty = Solnolio.UI.Controls.Icon.DataProperty;
                object obj2 = staticResourceExtension.ProvideValue((global::System.IServiceProvider)context22);
                ctx.ProvideTargetProperty = null;
                icon4.SetValue(Solnolio.UI.Controls.Icon.DataProperty, obj2);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)icon2).EndInit();
                children10 = ((Panel)item181).Children;
                Avalonia.Controls.TextBlock item182 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item182).BeginInit();
                children10.Add(item182);
                global::Avalonia.Controls.TextBlock item183 = item182;
                global::Avalonia.Controls.TextBlock item184 = item183;
                item184.Text = global::Solnolio.Core.Localization.Texts.Welcome.ImportGedcom;
                // A 7-pixel left margin separates the label from the icon. The same gap is used in
                // the other two buttons.
                item184.Margin = new global::Avalonia.Thickness(7d, 0d, 0d, 0d);
                ((global::System.ComponentModel.ISupportInitialize)item183).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item180).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item172).EndInit();
                children9 = ((Panel)item170).Children;
                Avalonia.Controls.Button item185 = (Button)new Button();
                ((global::System.ComponentModel.ISupportInitialize)item185).BeginInit();
                children9.Add(item185);
                global::Avalonia.Controls.Button item186 = item185;
                item150 = item186;
                ctx.PushParent(item150);
                global::Avalonia.Controls.Button item187 = item150;
                item187.Classes.Add("outlined");
                global::Avalonia.Controls.Button item188 = item187;
                StyledProperty<global::System.Windows.Input.ICommand> property19 = global::Avalonia.Controls.Button.CommandProperty;
                // The open-database button runs the command from uik().
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item189 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uik(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context23 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Button.CommandProperty;
                Avalonia.Data.CompiledBinding value22 = item189.ProvideValue((global::System.IServiceProvider)context23);
                ctx.ProvideTargetProperty = null;
                _ = item188.Bind(property19, value22);
                global::Avalonia.Controls.Button item190 = item187;
                StyledProperty<bool> property20 = global::Avalonia.Visual.IsVisibleProperty;
                // Same uii() visibility path as the import button.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item191 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uii(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context24 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                Avalonia.Data.CompiledBinding value23 = item191.ProvideValue((global::System.IServiceProvider)context24);
                ctx.ProvideTargetProperty = null;
                _ = item190.Bind(property20, value23);
                global::Avalonia.Controls.ToolTip.SetTip(item187, global::Solnolio.Core.Localization.Texts.Welcome.OpenDatabaseTip);
                global::Avalonia.Controls.Button item192 = item187;
                Avalonia.Controls.StackPanel item193 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item193).BeginInit();
                item192.Content = item193;
                global::Avalonia.Controls.StackPanel item194 = item193;
                item5 = item194;
                ctx.PushParent(item5);
                global::Avalonia.Controls.StackPanel item195 = item5;
                item195.Classes.Add("navitem");
                global::Avalonia.Controls.Controls children11 = ((Panel)item195).Children;
                Solnolio.UI.Controls.Icon icon5 = new Solnolio.UI.Controls.Icon();
                ((global::System.ComponentModel.ISupportInitialize)icon5).BeginInit();
                children11.Add(icon5);
                Solnolio.UI.Controls.Icon icon6 = icon5;
                Solnolio.UI.Controls.Icon icon7 = icon6;
                ctx.PushParent(icon7);
                Solnolio.UI.Controls.Icon icon8 = icon7;
                // Icon key for the open-database button, resolved the same way as the import icon.
                StaticResourceExtension staticResourceExtension2 = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("Solnolio.Icon.Open");
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context25 = ctx;
                ctx.ProvideTargetProperty = Solnolio.UI.Controls.Icon.DataProperty;
                object obj3 = staticResourceExtension2.ProvideValue((global::System.IServiceProvider)context25);
                ctx.ProvideTargetProperty = null;
                icon8.SetValue(Solnolio.UI.Controls.Icon.DataProperty, obj3);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)icon6).EndInit();
                children11 = ((Panel)item195).Children;
                Avalonia.Controls.TextBlock item196 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item196).BeginInit();
                children11.Add(item196);
                global::Avalonia.Controls.TextBlock item197 = item196;
                global::Avalonia.Controls.TextBlock item198 = item197;
                item198.Text = global::Solnolio.Core.Localization.Texts.Welcome.OpenDatabase;
                item198.Margin = new global::Avalonia.Thickness(7d, 0d, 0d, 0d);
                ((global::System.ComponentModel.ISupportInitialize)item197).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item194).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item186).EndInit();
                children9 = ((Panel)item170).Children;
                Avalonia.Controls.Button item199 = (Button)new Button();
                ((global::System.ComponentModel.ISupportInitialize)item199).BeginInit();
                children9.Add(item199);
                global::Avalonia.Controls.Button item200 = item199;
                item150 = item200;
                ctx.PushParent(item150);
                global::Avalonia.Controls.Button item201 = item150;
                item201.Classes.Add("outlined");
                global::Avalonia.Controls.Button item202 = item201;
                StyledProperty<global::System.Windows.Input.ICommand> property21 = global::Avalonia.Controls.Button.CommandProperty;
                // The open-tree-package button runs the command from uim().
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item203 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uim(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context26 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Button.CommandProperty;
                Avalonia.Data.CompiledBinding value24 = item203.ProvideValue((global::System.IServiceProvider)context26);
                ctx.ProvideTargetProperty = null;
                _ = item202.Bind(property21, value24);
                global::Avalonia.Controls.Button item204 = item201;
                StyledProperty<bool> property22 = global::Avalonia.Visual.IsVisibleProperty;
                // Third use of uii(), which keeps this button in step with the other two.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item205 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uii(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context27 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                Avalonia.Data.CompiledBinding value25 = item205.ProvideValue((global::System.IServiceProvider)context27);
                ctx.ProvideTargetProperty = null;
                _ = item204.Bind(property22, value25);
                global::Avalonia.Controls.ToolTip.SetTip(item201, global::Solnolio.Core.Localization.Texts.Welcome.OpenTreePackageTip);
                global::Avalonia.Controls.Button item206 = item201;
                Avalonia.Controls.StackPanel item207 = (StackPanel)new StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)item207).BeginInit();
                item206.Content = item207;
                global::Avalonia.Controls.StackPanel item208 = item207;
                item5 = item208;
                ctx.PushParent(item5);
                global::Avalonia.Controls.StackPanel item209 = item5;
                item209.Classes.Add("navitem");
                global::Avalonia.Controls.Controls children12 = ((Panel)item209).Children;
                Solnolio.UI.Controls.Icon icon9 = new Solnolio.UI.Controls.Icon();
                ((global::System.ComponentModel.ISupportInitialize)icon9).BeginInit();
                children12.Add(icon9);
                Solnolio.UI.Controls.Icon icon10 = icon9;
                Solnolio.UI.Controls.Icon icon11 = icon10;
                ctx.PushParent(icon11);
                Solnolio.UI.Controls.Icon icon12 = icon11;
                // Icon key for the tree-package button.
                StaticResourceExtension staticResourceExtension3 = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("Solnolio.Icon.Tree");
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context28 = ctx;
                ctx.ProvideTargetProperty = Solnolio.UI.Controls.Icon.DataProperty;
                object obj4 = staticResourceExtension3.ProvideValue((global::System.IServiceProvider)context28);
                ctx.ProvideTargetProperty = null;
                icon12.SetValue(Solnolio.UI.Controls.Icon.DataProperty, obj4);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)icon10).EndInit();
                children12 = ((Panel)item209).Children;
                Avalonia.Controls.TextBlock item210 = (TextBlock)new TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)item210).BeginInit();
                children12.Add(item210);
                global::Avalonia.Controls.TextBlock item211 = item210;
                global::Avalonia.Controls.TextBlock item212 = item211;
                item212.Text = global::Solnolio.Core.Localization.Texts.Welcome.OpenTreePackage;
                item212.Margin = new global::Avalonia.Thickness(7d, 0d, 0d, 0d);
                ((global::System.ComponentModel.ISupportInitialize)item211).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item208).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item200).EndInit();
                // The pops from here close, in order, the WrapPanel, the Border's StackPanel, the
                // Border, the form panel and the ScrollViewer, the reverse of how they were
                // pushed. Each pop is followed by that element's EndInit.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item170).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item163).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item158).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item21).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item17).EndInit();
                // children is back on the root Grid, so the footer grid becomes a direct child of
                // the root rather than part of the scrolled form.
                children = ((Panel)item2).Children;
                Avalonia.Controls.Grid item213 = (Grid)new Grid();
                ((global::System.ComponentModel.ISupportInitialize)item213).BeginInit();
                children.Add(item213);
                global::Avalonia.Controls.Grid item214 = item213;
                item32 = item214;
                ctx.PushParent(item32);
                // Row 2 is the bottom Auto row, so the footer stays in place while the form above
                // it scrolls.
                global::Avalonia.Controls.Grid.SetRow(item32, 2);
                global::Avalonia.Controls.Grid item215 = item32;
                global::Avalonia.Controls.Grid item216 = item32;
                Avalonia.Controls.ColumnDefinitions columnDefinitions3 = new Avalonia.Controls.ColumnDefinitions();
                columnDefinitions3.Capacity = 2;
                // Footer columns are 1* and Auto. The secondary button sits on the left in the
                // stretching column, and the primary button keeps its natural width at the right
                // edge.
                columnDefinitions3.Add(new Avalonia.Controls.ColumnDefinition(new Avalonia.Controls.GridLength(1d, Avalonia.Controls.GridUnitType.Star)));
                columnDefinitions3.Add(new Avalonia.Controls.ColumnDefinition(new Avalonia.Controls.GridLength(0d, Avalonia.Controls.GridUnitType.Auto)));
                item216.ColumnDefinitions = columnDefinitions3;
                // A 6-pixel top margin separates the footer from the scrolling area.
                item215.Margin = new Avalonia.Thickness(0d, 6d, 0d, 0d);
                // children12 earlier named the tree-package button's content children. It is
                // re-pointed here to the footer grid's children.
                children12 = ((Panel)item215).Children;
                Avalonia.Controls.Button item217 = (Button)new Button();
                ((global::System.ComponentModel.ISupportInitialize)item217).BeginInit();
                children12.Add(item217);
                global::Avalonia.Controls.Button item218 = item217;
                item150 = item218;
                ctx.PushParent(item150);
                global::Avalonia.Controls.Button item219 = item150;
                item219.Classes.Add("flat");
                global::Avalonia.Controls.Button item220 = item219;
                // The flat button's Content is bound through sjq(), so its caption can change at
                // runtime.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item221 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.sjq(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context29 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.ContentControl.ContentProperty;
                Avalonia.Data.CompiledBinding value26 = item221.ProvideValue((global::System.IServiceProvider)context29);
                ctx.ProvideTargetProperty = null;
                _ = item220.Bind(global::Avalonia.Controls.ContentControl.ContentProperty, value26);
                global::Avalonia.Controls.Button item222 = item219;
                StyledProperty<global::System.Windows.Input.ICommand> property23 = global::Avalonia.Controls.Button.CommandProperty;
                // The flat button runs the command from sjs(), which differs from the primary
                // command.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item223 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.sjs(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context30 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Button.CommandProperty;
                Avalonia.Data.CompiledBinding value27 = item223.ProvideValue((global::System.IServiceProvider)context30);
                ctx.ProvideTargetProperty = null;
                _ = item222.Bind(property23, value27);
                // Left alignment keeps the flat button at its natural width, even though its
                // column stretches.
                item219.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left;
                global::Avalonia.Controls.ToolTip.SetTip(item219, global::Solnolio.Core.Localization.Texts.Welcome.SkipTip);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item218).EndInit();
                children12 = ((Panel)item215).Children;
                Avalonia.Controls.Button item224 = (Button)new Button();
                ((global::System.ComponentModel.ISupportInitialize)item224).BeginInit();
                children12.Add(item224);
                global::Avalonia.Controls.Button item225 = item224;
                item150 = item225;
                ctx.PushParent(item150);
                global::Avalonia.Controls.Grid.SetColumn(item150, 1);
                global::Avalonia.Controls.Button item226 = item150;
                item226.Classes.Add("primary");
                global::Avalonia.Controls.Button item227 = item226;
                // The primary button's Content is also bound, through sjv(), so its caption can
                // change at runtime.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item228 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.sjv(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context31 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.ContentControl.ContentProperty;
                Avalonia.Data.CompiledBinding value28 = item228.ProvideValue((global::System.IServiceProvider)context31);
                ctx.ProvideTargetProperty = null;
                _ = item227.Bind(global::Avalonia.Controls.ContentControl.ContentProperty, value28);
                StyledProperty<global::System.Windows.Input.ICommand> property24 = global::Avalonia.Controls.Button.CommandProperty;
                // The primary button binds the same sfr() command path as the three Enter key
                // bindings, so clicking it and pressing Enter in those boxes do the same thing.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension item229 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.sfr(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context32 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Button.CommandProperty;
                Avalonia.Data.CompiledBinding value29 = item229.ProvideValue((global::System.IServiceProvider)context32);
                ctx.ProvideTargetProperty = null;
                _ = item227.Bind(property24, value29);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item225).EndInit();
                // Pops the footer grid and ends its initialization, then pops the root Grid, which
                // is the last element on the stack.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)item214).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)grid).EndInit();
                // The root Grid's EndInit runs only after every descendant's, and the same Grid is
                // returned as object.
                return item;
            }
        }
    }
}
