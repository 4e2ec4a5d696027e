/*
 * Builds one person row in code: a Border with the "person-row" class holds a Grid, which holds a
 * vertical StackPanel with three parts. The parts are a header line, a wrapped selectable text and
 * a small muted line. Build_35 gets a context from the service provider and walks the tree depth
 * first. It pushes each element onto the context's parent stack before setting its properties and
 * pops it once its children are done, so each binding made in between sees the right ancestors.
 * Most values are compiled bindings against the row's data context; only the edit command is read
 * from the DataContext of the nearest UserControl ancestor.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    private partial class XamlClosure_44
    {
        /// <summary>
        /// Each call creates a new Border and its whole subtree and keeps no reference to them, so
        /// every call returns a separate row that shares no controls with earlier results.
        /// </summary>
        public static object Build_35(global::System.IServiceProvider serviceProvider)
        {
            // The context from CreateContext holds the parent stack and the ProvideTargetProperty
            // slot that every PushParent, PopParent and ProvideValue call below uses.
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context = CreateContext(serviceProvider);
            // The root is stored as IntermediateRoot before any child exists, so the context
            // already holds it while the descendants are built and bound.
            context.IntermediateRoot = new global::Avalonia.Controls.Border();
            // @object keeps the root typed as object; the final EndInit and the return both use
            // it, after every descendant has been closed.
            global::System.Object @object = context.IntermediateRoot;
            ((global::System.ComponentModel.ISupportInitialize)@object).BeginInit();
            {
                // Many locals from here on are plain aliases of an instance that already has a
                // name; they add no state, so reading any alias is the same as reading the
                // original.
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> xamlIlContext = context;
                global::Avalonia.Controls.Border border = (global::Avalonia.Controls.Border)@object;
                // The root is the first element pushed and the last one popped, at the end of the
                // method, so it stays at the bottom of the parent stack for the whole build.
                xamlIlContext.PushParent(border);
                global::System.Object object2 = @object;
                // The root gets only the "person-row" style class; it has no size, padding or
                // background set directly here.
                global::Avalonia.Controls.Border border2 = border;
                ((global::Avalonia.StyledElement)border2).Classes.Add("person-row");
                global::Avalonia.Controls.Border border3 = border2;
                // The Grid is created and put into BeginInit before it becomes the Border's Child,
                // so it joins the tree while still in its init phase; EndInit comes only after all
                // its descendants are closed.
                global::Avalonia.Controls.Grid grid = new global::Avalonia.Controls.Grid();
                global::Avalonia.Controls.Grid object3 = grid;
                ((global::System.ComponentModel.ISupportInitialize)grid).BeginInit();
                ((global::Avalonia.Controls.Decorator)border3).Child = (global::Avalonia.Controls.Control)grid;
                global::Avalonia.Controls.Grid object4 = object3;
                global::Avalonia.Controls.Grid grid2 = object4;
                xamlIlContext.PushParent(grid2);
                global::Avalonia.Controls.Grid grid3 = grid2;
                // The Grid gets a single child and no row or column definitions, so the StackPanel
                // fills the Grid's one default cell.
                global::Avalonia.Controls.Controls children = ((global::Avalonia.Controls.Panel)grid2).Children;
                global::Avalonia.Controls.StackPanel stackPanel = new global::Avalonia.Controls.StackPanel();
                global::Avalonia.Controls.StackPanel object5 = stackPanel;
                ((global::System.ComponentModel.ISupportInitialize)stackPanel).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children).Add((global::Avalonia.Controls.Control)stackPanel);
                global::Avalonia.Controls.StackPanel object6 = object5;
                global::Avalonia.Controls.StackPanel stackPanel2 = object6;
                xamlIlContext.PushParent(stackPanel2);
                // A spacing of 3 separates the three stacked parts: the header line, the
                // selectable text and the muted line.
                stackPanel2.Spacing = 3.0;
                global::Avalonia.Controls.StackPanel stackPanel3 = object6;
                global::Avalonia.Controls.StackPanel stackPanel4 = stackPanel2;
                global::Avalonia.Controls.Controls children2 = ((global::Avalonia.Controls.Panel)stackPanel2).Children;
                global::Avalonia.Controls.StackPanel stackPanel5 = new global::Avalonia.Controls.StackPanel();
                global::Avalonia.Controls.StackPanel object7 = stackPanel5;
                ((global::System.ComponentModel.ISupportInitialize)stackPanel5).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children2).Add((global::Avalonia.Controls.Control)stackPanel5);
                global::Avalonia.Controls.StackPanel object8 = object7;
                // stackPanel2 now points to the inner header panel. The outer vertical panel stays
                // reachable through stackPanel4 (set just before), which is why later children are
                // added through stackPanel4.Children.
                stackPanel2 = object8;
                xamlIlContext.PushParent(stackPanel2);
                // The header runs left to right with 8 units between its Panel of titles and the
                // chip that follows it.
                stackPanel2.Orientation = global::Avalonia.Layout.Orientation.Horizontal;
                stackPanel2.Spacing = 8.0;
                global::Avalonia.Controls.StackPanel stackPanel6 = object8;
                global::Avalonia.Controls.StackPanel stackPanel7 = stackPanel2;
                global::Avalonia.Controls.Controls children3 = ((global::Avalonia.Controls.Panel)stackPanel2).Children;
                // A plain Panel lays its children on top of each other. The title button and the
                // plain title text below both bind IsVisible to the same property, one directly
                // and one through Not(), so one of them shows in the same spot, depending on that
                // value.
                global::Avalonia.Controls.Panel panel = new global::Avalonia.Controls.Panel();
                global::Avalonia.Controls.Panel object9 = panel;
                ((global::System.ComponentModel.ISupportInitialize)panel).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children3).Add((global::Avalonia.Controls.Control)panel);
                global::Avalonia.Controls.Panel object10 = object9;
                global::Avalonia.Controls.Panel panel2 = object10;
                xamlIlContext.PushParent(panel2);
                global::Avalonia.Controls.Panel panel3 = panel2;
                // panel4 keeps a handle on this Panel, so the second title can be added to it
                // after the button's subtree has pushed and popped its own parents.
                global::Avalonia.Controls.Panel panel4 = panel2;
                global::Avalonia.Controls.Controls children4 = panel2.Children;
                global::Avalonia.Controls.Button button = new global::Avalonia.Controls.Button();
                global::Avalonia.Controls.Button object11 = button;
                ((global::System.ComponentModel.ISupportInitialize)button).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children4).Add((global::Avalonia.Controls.Control)button);
                global::Avalonia.Controls.Button object12 = object11;
                global::Avalonia.Controls.Button button2 = object12;
                xamlIlContext.PushParent(button2);
                global::Avalonia.Controls.Button button3 = button2;
                ((global::Avalonia.StyledElement)button3).Classes.Add("title-link");
                global::Avalonia.Controls.Button button4 = button3;
                global::Avalonia.StyledProperty<bool> isVisibleProperty = Visual.IsVisibleProperty;
                // IsVisible reads the INPC property from XamlIlHelpers.trj() on the row's data
                // context. The TextBlock added later reads the same property through Not(), so a
                // true value shows this button and false shows the plain text.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.trj(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context2 = xamlIlContext;
                // ProvideTargetProperty is set just for the ProvideValue call and cleared right
                // after, so each binding sees only its own target property and no later binding
                // gets one that is left over.
                xamlIlContext.ProvideTargetProperty = Visual.IsVisibleProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding = compiledBindingExtension.ProvideValue(context2);
                xamlIlContext.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)button4).Bind(isVisibleProperty, compiledBinding);
                global::Avalonia.Controls.Button button5 = button3;
                global::Avalonia.StyledProperty<global::System.Windows.Input.ICommand> commandProperty = global::Avalonia.Controls.Button.CommandProperty;
                // The command path climbs to the nearest UserControl ancestor (level 0), reads its
                // DataContext, casts it to PersonViewModel and reads xmy(). Rows under the same
                // UserControl therefore read their command from the same view model, and the row's
                // own data goes in as the parameter below. Until the button sits under a
                // UserControl, the path has no value.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension2 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Ancestor(typeof(global::Avalonia.Controls.UserControl), 0).Property(StyledElement.DataContextProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).TypeCast<PersonViewModel>().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.xmy(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context3 = xamlIlContext;
                xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.Button.CommandProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding2 = compiledBindingExtension2.ProvideValue(context3);
                xamlIlContext.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)button5).Bind(commandProperty, compiledBinding2);
                global::Avalonia.Controls.Button button6 = button3;
                // This binding has no path, so the command parameter is the button's whole data
                // context, the row item itself, and not one of its properties.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension3 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension();
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context4 = xamlIlContext;
                xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.Button.CommandParameterProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding3 = compiledBindingExtension3.ProvideValue(context4);
                xamlIlContext.ProvideTargetProperty = null;
                // The button and the parameter binding go to XamlDynamicSetters.acgp; the target
                // recorded just before ProvideValue was CommandParameterProperty.
                global::CompiledAvaloniaXaml.XamlDynamicSetters.acgp(button6, compiledBinding3);
                // The tooltip is the fixed Texts.Common.Edit string, read once while the row is
                // built, not bound, so it does not update afterwards the way the bound values do.
                global::Avalonia.Controls.ToolTip.SetTip((global::Avalonia.Controls.Control)button3, (object)global::Solnolio.Core.Localization.Texts.Common.Edit);
                global::Avalonia.Controls.Button button7 = button3;
                global::Avalonia.AttachedProperty<string> nameProperty = global::Avalonia.Automation.AutomationProperties.NameProperty;
                // The accessible name binds to the same trn() property as the visible title, but
                // passes through PersonViewTexts.EditNote as its converter. A screen reader then
                // gets that converter's output, not the raw title.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension4 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.trn(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension5 = compiledBindingExtension4;
                compiledBindingExtension5.Converter = (global::Avalonia.Data.Converters.IValueConverter)PersonViewTexts.EditNote;
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context5 = xamlIlContext;
                xamlIlContext.ProvideTargetProperty = global::Avalonia.Automation.AutomationProperties.NameProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding4 = compiledBindingExtension4.ProvideValue(context5);
                xamlIlContext.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)button7).Bind(nameProperty, compiledBinding4);
                global::Avalonia.Controls.Button button8 = button3;
                // The button's content is a TextBlock, not a string, so it can carry its own class
                // and a bound Text.
                global::Avalonia.Controls.TextBlock textBlock = new global::Avalonia.Controls.TextBlock();
                global::Avalonia.Controls.TextBlock object13 = textBlock;
                ((global::System.ComponentModel.ISupportInitialize)textBlock).BeginInit();
                ((global::Avalonia.Controls.ContentControl)button8).Content = (object)textBlock;
                global::Avalonia.Controls.TextBlock object14 = object13;
                global::Avalonia.Controls.TextBlock textBlock2 = object14;
                xamlIlContext.PushParent(textBlock2);
                global::Avalonia.Controls.TextBlock textBlock3 = textBlock2;
                ((global::Avalonia.StyledElement)textBlock3).Classes.Add("row-title");
                global::Avalonia.Controls.TextBlock textBlock4 = textBlock3;
                // The button's text and the plain title further down both bind Text to trn(), so
                // the row shows the same title whether or not it is clickable.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension6 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.trn(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context6 = xamlIlContext;
                xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding5 = compiledBindingExtension6.ProvideValue(context6);
                xamlIlContext.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)textBlock4).Bind(global::Avalonia.Controls.TextBlock.TextProperty, compiledBinding5);
                // Each PopParent is paired with a PushParent and runs in reverse order (text, then
                // button). A push left unpopped would make every later binding resolve against the
                // wrong parent.
                xamlIlContext.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)textBlock).EndInit();
                xamlIlContext.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)button).EndInit();
                // The second Panel child is added through panel4 because the button's subtree has
                // already been closed; in the shared Panel it sits after the button.
                global::Avalonia.Controls.Controls children5 = panel4.Children;
                global::Avalonia.Controls.TextBlock textBlock5 = new global::Avalonia.Controls.TextBlock();
                global::Avalonia.Controls.TextBlock object15 = textBlock5;
                ((global::System.ComponentModel.ISupportInitialize)textBlock5).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children5).Add((global::Avalonia.Controls.Control)textBlock5);
                global::Avalonia.Controls.TextBlock object16 = object15;
                // textBlock2 is reused for the new TextBlock; the old title TextBlock is fully
                // closed, so nothing else still needs this local to point to it.
                textBlock2 = object16;
                xamlIlContext.PushParent(textBlock2);
                global::Avalonia.Controls.TextBlock textBlock6 = textBlock2;
                ((global::Avalonia.StyledElement)textBlock6).Classes.Add("row-title");
                global::Avalonia.Controls.TextBlock textBlock7 = textBlock6;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension7 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.trn(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context7 = xamlIlContext;
                xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding6 = compiledBindingExtension7.ProvideValue(context7);
                xamlIlContext.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)textBlock7).Bind(global::Avalonia.Controls.TextBlock.TextProperty, compiledBinding6);
                global::Avalonia.StyledProperty<bool> isVisibleProperty2 = Visual.IsVisibleProperty;
                // Not() inverts trj(), which makes this plain title the counterpart of the button.
                // With trj() true, this text hides and the button shows; with false, the reverse.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension8 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Not().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.trj(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context8 = xamlIlContext;
                xamlIlContext.ProvideTargetProperty = Visual.IsVisibleProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding7 = compiledBindingExtension8.ProvideValue(context8);
                xamlIlContext.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)textBlock7).Bind(isVisibleProperty2, compiledBinding7);
                xamlIlContext.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)textBlock5).EndInit();
                // The Panel is closed once both titles are finished; the header StackPanel is the
                // next element down the parent stack.
                xamlIlContext.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)panel).EndInit();
                // stackPanel7 aliases the horizontal header panel, so the chip is placed to the
                // right of the titles, 8 units away.
                global::Avalonia.Controls.Controls children6 = stackPanel7.Children;
                global::Avalonia.Controls.Border border4 = new global::Avalonia.Controls.Border();
                global::Avalonia.Controls.Border object17 = border4;
                ((global::System.ComponentModel.ISupportInitialize)border4).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children6).Add((global::Avalonia.Controls.Control)border4);
                global::Avalonia.Controls.Border object18 = object17;
                border = object18;
                xamlIlContext.PushParent(border);
                global::Avalonia.Controls.Border border5 = border;
                // The chip gets the "chip" and "badge" classes and is centered vertically, so it
                // lines up with the title text even when the two differ in height.
                global::Avalonia.Controls.Border border6 = border;
                ((global::Avalonia.StyledElement)border6).Classes.Add("chip");
                ((global::Avalonia.StyledElement)border6).Classes.Add("badge");
                ((global::Avalonia.Layout.Layoutable)border5).VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                global::Avalonia.Controls.Border border7 = border5;
                global::Avalonia.StyledProperty<bool> isVisibleProperty3 = Visual.IsVisibleProperty;
                // IsVisible goes through ObjectConverters.IsNotNull on trq(). A null value gives
                // false and hides the chip; any non-null value, whatever its content, shows it.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension9 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.trq(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                ((global::Avalonia.Data.CompiledBinding)compiledBindingExtension9).Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull;
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context9 = xamlIlContext;
                xamlIlContext.ProvideTargetProperty = Visual.IsVisibleProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding8 = compiledBindingExtension9.ProvideValue(context9);
                xamlIlContext.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)border7).Bind(isVisibleProperty3, compiledBinding8);
                global::Avalonia.Controls.Border border8 = border5;
                // The chip's tooltip binds to the same trq() value that its visibility tests, so
                // whenever the chip is visible its tooltip has a value.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension10 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.trq(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context10 = xamlIlContext;
                xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.ToolTip.TipProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding9 = compiledBindingExtension10.ProvideValue(context10);
                xamlIlContext.ProvideTargetProperty = null;
                // The border and the tooltip binding go to XamlDynamicSetters.acgn; the target
                // recorded just before ProvideValue was ToolTip.TipProperty.
                global::CompiledAvaloniaXaml.XamlDynamicSetters.acgn(border8, compiledBinding9);
                global::Avalonia.Controls.Border border9 = border5;
                global::Avalonia.Controls.TextBlock textBlock8 = new global::Avalonia.Controls.TextBlock();
                global::Avalonia.Controls.TextBlock object19 = textBlock8;
                ((global::System.ComponentModel.ISupportInitialize)textBlock8).BeginInit();
                ((global::Avalonia.Controls.Decorator)border9).Child = (global::Avalonia.Controls.Control)textBlock8;
                global::Avalonia.Controls.TextBlock object20 = object19;
                // The chip label is never pushed onto the parent stack. It has no binding that
                // would need an ancestor, so EndInit follows right after its Text is set.
                global::Avalonia.Controls.TextBlock textBlock9 = object20;
                // The label is the fixed Texts.Person.Shared string; only the chip's visibility
                // and tooltip depend on the row's data.
                textBlock9.Text = global::Solnolio.Core.Localization.Texts.Person.Shared;
                ((global::System.ComponentModel.ISupportInitialize)textBlock9).EndInit();
                // These two pops close the chip and then the header StackPanel, matching their
                // pushes in reverse order.
                xamlIlContext.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)border4).EndInit();
                xamlIlContext.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)stackPanel5).EndInit();
                // stackPanel4 is the outer vertical panel, so the selectable text goes directly
                // below the header line.
                global::Avalonia.Controls.Controls children7 = stackPanel4.Children;
                // A SelectableTextBlock, not a plain TextBlock, lets the user select and copy this
                // part of the row.
                global::Avalonia.Controls.SelectableTextBlock selectableTextBlock = new global::Avalonia.Controls.SelectableTextBlock();
                global::Avalonia.Controls.SelectableTextBlock object21 = selectableTextBlock;
                ((global::System.ComponentModel.ISupportInitialize)selectableTextBlock).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children7).Add((global::Avalonia.Controls.Control)selectableTextBlock);
                global::Avalonia.Controls.SelectableTextBlock object22 = object21;
                global::Avalonia.Controls.SelectableTextBlock selectableTextBlock2 = object22;
                xamlIlContext.PushParent(selectableTextBlock2);
                global::Avalonia.Controls.SelectableTextBlock selectableTextBlock3 = selectableTextBlock2;
                global::Avalonia.Controls.SelectableTextBlock selectableTextBlock4 = selectableTextBlock2;
                global::Avalonia.StyledProperty<string> textProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                // Text reads trt() with Mode set to OneWay, so the control only shows the value
                // and never writes a selection or edit back to the data context.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension11 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.trt(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                ((global::Avalonia.Data.CompiledBinding)compiledBindingExtension11).Mode = global::Avalonia.Data.BindingMode.OneWay;
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context11 = xamlIlContext;
                xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding10 = compiledBindingExtension11.ProvideValue(context11);
                xamlIlContext.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)selectableTextBlock4).Bind(textProperty, compiledBinding10);
                ((global::Avalonia.Controls.TextBlock)selectableTextBlock3).TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
                // Text wrapping was set after the binding, so long values break across lines
                // within the panel's width. The element is then popped and closed.
                xamlIlContext.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)selectableTextBlock).EndInit();
                // The third and last child of the vertical panel goes below the selectable text.
                global::Avalonia.Controls.Controls children8 = stackPanel4.Children;
                global::Avalonia.Controls.TextBlock textBlock10 = new global::Avalonia.Controls.TextBlock();
                global::Avalonia.Controls.TextBlock object23 = textBlock10;
                ((global::System.ComponentModel.ISupportInitialize)textBlock10).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children8).Add((global::Avalonia.Controls.Control)textBlock10);
                global::Avalonia.Controls.TextBlock object24 = object23;
                textBlock2 = object24;
                xamlIlContext.PushParent(textBlock2);
                global::Avalonia.Controls.TextBlock textBlock11 = textBlock2;
                // The "muted" and "small" classes mark this line as secondary to the title and the
                // main text.
                global::Avalonia.Controls.TextBlock textBlock12 = textBlock2;
                ((global::Avalonia.StyledElement)textBlock12).Classes.Add("muted");
                ((global::Avalonia.StyledElement)textBlock12).Classes.Add("small");
                global::Avalonia.Controls.TextBlock textBlock13 = textBlock11;
                global::Avalonia.StyledProperty<string> textProperty2 = global::Avalonia.Controls.TextBlock.TextProperty;
                // Its text comes from xnb() on the row's data context through an INPC accessor, so
                // it updates when that property raises a change.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension12 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.xnb(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context12 = xamlIlContext;
                xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding11 = compiledBindingExtension12.ProvideValue(context12);
                xamlIlContext.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)textBlock13).Bind(textProperty2, compiledBinding11);
                // Wrapping is on here too, so a long secondary line breaks inside the panel and
                // does not overflow it.
                textBlock11.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
                global::Avalonia.StyledProperty<bool> isVisibleProperty4 = Visual.IsVisibleProperty;
                // IsVisible binds straight to xnd() with no converter, so that property supplies
                // the bool for whether this line shows. Its visibility is thus separate from the
                // text source xnb().
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension13 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.xnd(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.PersonView> context13 = xamlIlContext;
                xamlIlContext.ProvideTargetProperty = Visual.IsVisibleProperty;
                global::Avalonia.Data.CompiledBinding compiledBinding12 = compiledBindingExtension13.ProvideValue(context13);
                xamlIlContext.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)textBlock13).Bind(isVisibleProperty4, compiledBinding12);
                xamlIlContext.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)textBlock10).EndInit();
                // The pops and EndInit calls close the muted text, the vertical panel, the Grid
                // and finally the root, innermost first. Each EndInit runs only after that
                // element's children are finished.
                xamlIlContext.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)stackPanel).EndInit();
                xamlIlContext.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)grid).EndInit();
                // This last PopParent matches the first push of the root, so every push made by
                // this method has been matched before the root's EndInit.
                xamlIlContext.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)@object).EndInit();
                // The finished root Border is returned typed as object; anyone who needs it as a
                // Border or Control must cast it.
                return @object;
            }
        }
    }
}
