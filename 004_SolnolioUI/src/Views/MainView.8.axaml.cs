/*
 * Builds the dialog content for MainView. The constructor first fills three TreeOption entries and
 * then loads the markup. Build_22 in XamlClosure_33 assembles a three-row Grid by hand: it creates
 * each control, adds it to its parent, sets style classes and literal localized texts, and wires
 * compiled bindings that read properties from the data context. All of Build_22 shares one
 * xamlIlContext, whose parent stack is pushed before and popped after each control that gets
 * bindings, templates or children. The segmented list's items panel and item template are built
 * later, through Build_23 and Build_24.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;
using Avalonia.Controls;
using System;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Fills CompactTreeOption and TreeOptions before InitializeComponent runs, so both already
    /// hold values when the markup is loaded. Moving these assignments after InitializeComponent
    /// would leave them unset while the markup loads.
    /// </summary>
    public MainView()
    {
        // The compact option is kept in its own property and then reused as the first list entry,
        // so CompactTreeOption and the first element of TreeOptions are the same instance. A
        // reference comparison against CompactTreeOption therefore matches that first entry.
        CompactTreeOption = new TreeOption(Texts.MainWindow.TreeOptionCompact);
        // There are three entries in a fixed order: compact, then the two medium variants, each
        // labelled from the localized Texts.MainWindow strings.
        TreeOptions = [
            CompactTreeOption,
            new TreeOption(Texts.MainWindow.TreeOptionMedium1),
            new TreeOption(Texts.MainWindow.TreeOptionMedium2)
        ];
        InitializeComponent();
    }

    private partial class XamlClosure_33
    {
        /// <summary>
        /// Builds and returns the root Grid of the dialog. CreateContext turns the given service
        /// provider into the xamlIlContext that every later step uses. The method is unsafe because
        /// it takes function pointers to Build_23 and Build_24 for the deferred list templates. The
        /// returned object is the same Grid that obj, result, grid2 and grid3 refer to.
        /// </summary>
        public static unsafe object Build_22(IServiceProvider serviceProvider)
        {
            // Every later PushParent, PopParent and ProvideValue call goes through this one
            // context. Its parent stack and its ProvideTargetProperty are therefore state shared
            // by the whole build, and each push has to be matched by a pop in nesting order.
            CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> xamlIlContext = CreateContext(serviceProvider);
            // The root Grid is recorded as the intermediate root before any child exists, so work
            // done while children are being built can reach the root through the context.
            xamlIlContext.IntermediateRoot = new global::Avalonia.Controls.Grid();
            object obj = xamlIlContext.IntermediateRoot;
            ((global::System.ComponentModel.ISupportInitialize)obj).BeginInit();
            // obj, grid, result, grid2 and grid3 all refer to the same Grid. Later, grid is
            // reassigned to an inner summary grid, which is why the final EndInit reaches the root
            // through result and not through grid.
            global::Avalonia.Controls.Grid grid = (global::Avalonia.Controls.Grid)obj;
            // The root is the first entry on the parent stack. It stays there for the whole method
            // and is popped only just before its own EndInit at the end.
            xamlIlContext.PushParent(grid);
            global::Avalonia.Controls.Grid result = (global::Avalonia.Controls.Grid)obj;
            global::Avalonia.Controls.Grid grid2 = grid;
            ((global::Avalonia.StyledElement)grid2).Classes.Add("dialog");
            global::Avalonia.Controls.Grid grid3 = grid2;
            // The grid has three rows: Auto for the heading, Star for the scrollable fields and
            // Auto for the button row. For example, in a dialog 600 high where the heading
            // measures 40 and the buttons 50, the field area gets 600 - 40 - 50 = 510 and scrolls
            // when the fields need more. The capacity of 3 matches the three rows added.
            global::Avalonia.Controls.RowDefinitions rowDefinitions = new global::Avalonia.Controls.RowDefinitions();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.RowDefinition>)rowDefinitions).Capacity = 3;
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.RowDefinition>)rowDefinitions).Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(0.0, global::Avalonia.Controls.GridUnitType.Auto)));
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.RowDefinition>)rowDefinitions).Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1.0, global::Avalonia.Controls.GridUnitType.Star)));
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.RowDefinition>)rowDefinitions).Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(0.0, global::Avalonia.Controls.GridUnitType.Auto)));
            grid3.RowDefinitions = rowDefinitions;
            // The heading is added as the first child. No SetRow call is made for it, so it stays
            // in the default row 0, the first Auto row.
            global::Avalonia.Controls.Controls children = ((global::Avalonia.Controls.Panel)grid2).Children;
            // Each control is created, put into BeginInit, and only then added to its parent and
            // configured. EndInit follows once all its properties and children are set, so the
            // control is already attached but still marked as initializing while it is being
            // configured.
            global::Avalonia.Controls.TextBlock textBlock = new global::Avalonia.Controls.TextBlock();
            global::Avalonia.Controls.TextBlock textBlock2 = textBlock;
            ((global::System.ComponentModel.ISupportInitialize)textBlock).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children).Add((global::Avalonia.Controls.Control)textBlock);
            // textBlock2 through textBlock5 all refer to this one heading; the extra names are
            // only aliases.
            global::Avalonia.Controls.TextBlock textBlock3 = textBlock2;
            global::Avalonia.Controls.TextBlock textBlock4 = textBlock3;
            // The heading is pushed because it receives a binding. In this method, controls that
            // only get literal values, such as the plain labels further down, are never pushed.
            xamlIlContext.PushParent(textBlock4);
            global::Avalonia.Controls.TextBlock textBlock5 = textBlock4;
            ((global::Avalonia.StyledElement)textBlock5).Classes.Add("h2");
            global::Avalonia.StyledProperty<string> textProperty = global::Avalonia.Controls.TextBlock.TextProperty;
            // The path has a single property step, seg(), read from the heading's data context.
            // The accessor from CreateInpcPropertyAccessor reads it through property-change
            // notification, so the heading updates whenever that property raises a change.
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.seg(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context = xamlIlContext;
            // ProvideValue reads the target property from the context, so it is set for this one
            // call only. It is cleared right after, so that no later markup extension sees the
            // heading's TextProperty as its target. The same set, provide and clear sequence
            // surrounds every binding below.
            xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
            global::Avalonia.Data.CompiledBinding value = compiledBindingExtension.ProvideValue(context);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)textBlock5).Bind(textProperty, value);
            // The pop comes before EndInit, so the parent stack is back at the root Grid when the
            // next child of the root is created.
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)textBlock3).EndInit();
            global::Avalonia.Controls.Controls children2 = ((global::Avalonia.Controls.Panel)grid2).Children;
            // The ScrollViewer holds every field group. Because of that, only the middle row
            // scrolls, while the heading and the button row keep their own Auto rows.
            global::Avalonia.Controls.ScrollViewer scrollViewer = new global::Avalonia.Controls.ScrollViewer();
            global::Avalonia.Controls.ScrollViewer scrollViewer2 = scrollViewer;
            ((global::System.ComponentModel.ISupportInitialize)scrollViewer).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children2).Add((global::Avalonia.Controls.Control)scrollViewer);
            global::Avalonia.Controls.ScrollViewer scrollViewer3 = scrollViewer2;
            global::Avalonia.Controls.ScrollViewer scrollViewer4 = scrollViewer3;
            xamlIlContext.PushParent(scrollViewer4);
            // Row 1 is the Star row, so the field area takes whatever height the heading and
            // button rows leave.
            global::Avalonia.Controls.Grid.SetRow((global::Avalonia.Controls.Control)scrollViewer4, 1);
            global::Avalonia.Controls.ScrollViewer scrollViewer5 = scrollViewer4;
            ((global::Avalonia.StyledElement)scrollViewer5).Classes.Add("dialog-fields");
            // Horizontal scrolling is turned off, so the content is measured at the viewer's
            // width. This is what lets the wrapping help texts below wrap, instead of growing into
            // one wide line with a horizontal scroll bar.
            scrollViewer5.HorizontalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled;
            global::Avalonia.Controls.ScrollViewer scrollViewer6 = scrollViewer5;
            // A single StackPanel with the class fields is the scroll content. Each field group
            // below is added to its Children through stackPanel5.
            global::Avalonia.Controls.StackPanel stackPanel = new global::Avalonia.Controls.StackPanel();
            global::Avalonia.Controls.StackPanel stackPanel2 = stackPanel;
            ((global::System.ComponentModel.ISupportInitialize)stackPanel).BeginInit();
            ((global::Avalonia.Controls.ContentControl)scrollViewer6).Content = stackPanel;
            global::Avalonia.Controls.StackPanel stackPanel3 = stackPanel2;
            global::Avalonia.Controls.StackPanel stackPanel4 = stackPanel3;
            xamlIlContext.PushParent(stackPanel4);
            global::Avalonia.Controls.StackPanel stackPanel5 = stackPanel4;
            ((global::Avalonia.StyledElement)stackPanel5).Classes.Add("fields");
            global::Avalonia.Controls.Controls children3 = ((global::Avalonia.Controls.Panel)stackPanel5).Children;
            // This is the introductory help text, with a literal localized string. It is
            // configured without a push because nothing on it is bound.
            global::Avalonia.Controls.TextBlock textBlock6 = new global::Avalonia.Controls.TextBlock();
            global::Avalonia.Controls.TextBlock textBlock7 = textBlock6;
            ((global::System.ComponentModel.ISupportInitialize)textBlock6).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children3).Add((global::Avalonia.Controls.Control)textBlock6);
            global::Avalonia.Controls.TextBlock textBlock8 = textBlock7;
            global::Avalonia.Controls.TextBlock textBlock9 = textBlock7;
            global::Avalonia.Controls.TextBlock textBlock10 = textBlock9;
            ((global::Avalonia.StyledElement)textBlock10).Classes.Add("small-help");
            ((global::Avalonia.StyledElement)textBlock10).Classes.Add("muted");
            // Wrap only takes effect because the width is bounded, and that bound comes from the
            // disabled horizontal scrolling above.
            textBlock9.Text = global::Solnolio.Core.Localization.Texts.Website.ExportHelp;
            textBlock9.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
            ((global::System.ComponentModel.ISupportInitialize)textBlock8).EndInit();
            global::Avalonia.Controls.Controls children4 = ((global::Avalonia.Controls.Panel)stackPanel5).Children;
            // This is the first field group, holding a label and the site name box. From here on,
            // stackPanel3 is reused as a cursor for each new group, while each EndInit uses that
            // group's own variable, such as stackPanel8. Reassigning stackPanel3 later therefore
            // never changes which panel a given EndInit completes.
            global::Avalonia.Controls.StackPanel stackPanel6 = new global::Avalonia.Controls.StackPanel();
            global::Avalonia.Controls.StackPanel stackPanel7 = stackPanel6;
            ((global::System.ComponentModel.ISupportInitialize)stackPanel6).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children4).Add((global::Avalonia.Controls.Control)stackPanel6);
            global::Avalonia.Controls.StackPanel stackPanel8 = stackPanel7;
            stackPanel3 = stackPanel8;
            xamlIlContext.PushParent(stackPanel3);
            global::Avalonia.Controls.StackPanel stackPanel9 = stackPanel3;
            ((global::Avalonia.StyledElement)stackPanel9).Classes.Add("field");
            global::Avalonia.Controls.Controls children5 = ((global::Avalonia.Controls.Panel)stackPanel9).Children;
            // The label is a separate TextBlock with no link to the box. That is why the box is
            // given the same text as its automation name below.
            global::Avalonia.Controls.TextBlock textBlock11 = new global::Avalonia.Controls.TextBlock();
            global::Avalonia.Controls.TextBlock textBlock12 = textBlock11;
            ((global::System.ComponentModel.ISupportInitialize)textBlock11).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children5).Add((global::Avalonia.Controls.Control)textBlock11);
            global::Avalonia.Controls.TextBlock textBlock13 = textBlock12;
            global::Avalonia.Controls.TextBlock textBlock14 = textBlock12;
            ((global::Avalonia.StyledElement)textBlock14).Classes.Add("setting-name");
            textBlock14.Text = global::Solnolio.Core.Localization.Texts.Website.SiteName;
            ((global::System.ComponentModel.ISupportInitialize)textBlock13).EndInit();
            global::Avalonia.Controls.Controls children6 = ((global::Avalonia.Controls.Panel)stackPanel9).Children;
            // The text box is pushed because its Text is bound, here through ujx() on the data
            // context, and it also receives two attached properties.
            global::Avalonia.Controls.TextBox textBox = new global::Avalonia.Controls.TextBox();
            global::Avalonia.Controls.TextBox textBox2 = textBox;
            ((global::System.ComponentModel.ISupportInitialize)textBox).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children6).Add((global::Avalonia.Controls.Control)textBox);
            global::Avalonia.Controls.TextBox textBox3 = textBox2;
            global::Avalonia.Controls.TextBox textBox4 = textBox3;
            xamlIlContext.PushParent(textBox4);
            global::Avalonia.Controls.TextBox control = textBox4;
            global::Avalonia.Controls.TextBox textBox5 = textBox4;
            global::Avalonia.StyledProperty<string> textProperty2 = global::Avalonia.Controls.TextBox.TextProperty;
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension2 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.ujx(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context2 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.TextBox.TextProperty;
            global::Avalonia.Data.CompiledBinding value2 = compiledBindingExtension2.ProvideValue(context2);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)textBox5).Bind(textProperty2, value2);
            // This sets the FocusOnShow attached IsEnabled flag on the site name box. It is the
            // only control built in this method that gets the flag.
            global::Solnolio.UI.Controls.FocusOnShow.SetIsEnabled(control, true);
            // Assistive tools get the same localized site name string that the visible label
            // shows, because nothing else ties the label to the box.
            global::Avalonia.Automation.AutomationProperties.SetName((global::Avalonia.StyledElement)(object)control, global::Solnolio.Core.Localization.Texts.Website.SiteName);
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)textBox3).EndInit();
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)stackPanel8).EndInit();
            global::Avalonia.Controls.Controls children7 = ((global::Avalonia.Controls.Panel)stackPanel5).Children;
            // This is the second field group: a label, a segmented ListBox of options, and a bound
            // help line under it.
            global::Avalonia.Controls.StackPanel stackPanel10 = new global::Avalonia.Controls.StackPanel();
            global::Avalonia.Controls.StackPanel stackPanel11 = stackPanel10;
            ((global::System.ComponentModel.ISupportInitialize)stackPanel10).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children7).Add((global::Avalonia.Controls.Control)stackPanel10);
            global::Avalonia.Controls.StackPanel stackPanel12 = stackPanel11;
            stackPanel3 = stackPanel12;
            xamlIlContext.PushParent(stackPanel3);
            global::Avalonia.Controls.StackPanel stackPanel13 = stackPanel3;
            ((global::Avalonia.StyledElement)stackPanel13).Classes.Add("field");
            global::Avalonia.Controls.Controls children8 = ((global::Avalonia.Controls.Panel)stackPanel13).Children;
            global::Avalonia.Controls.TextBlock textBlock15 = new global::Avalonia.Controls.TextBlock();
            global::Avalonia.Controls.TextBlock textBlock16 = textBlock15;
            ((global::System.ComponentModel.ISupportInitialize)textBlock15).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children8).Add((global::Avalonia.Controls.Control)textBlock15);
            global::Avalonia.Controls.TextBlock textBlock17 = textBlock16;
            global::Avalonia.Controls.TextBlock textBlock18 = textBlock16;
            ((global::Avalonia.StyledElement)textBlock18).Classes.Add("setting-name");
            textBlock18.Text = global::Solnolio.Core.Localization.Texts.Website.Contents;
            ((global::System.ComponentModel.ISupportInitialize)textBlock17).EndInit();
            global::Avalonia.Controls.Controls children9 = ((global::Avalonia.Controls.Panel)stackPanel13).Children;
            // The ListBox is pushed because it carries two bindings and two templates. It is
            // popped only after the item template has been attached.
            global::Avalonia.Controls.ListBox listBox = new global::Avalonia.Controls.ListBox();
            global::Avalonia.Controls.ListBox listBox2 = listBox;
            ((global::System.ComponentModel.ISupportInitialize)listBox).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children9).Add((global::Avalonia.Controls.Control)listBox);
            global::Avalonia.Controls.ListBox listBox3 = listBox2;
            global::Avalonia.Controls.ListBox listBox4 = listBox3;
            xamlIlContext.PushParent(listBox4);
            global::Avalonia.Controls.ListBox listBox5 = listBox4;
            ((global::Avalonia.StyledElement)listBox5).Classes.Add("segmented");
            global::Avalonia.Controls.ListBox listBox6 = listBox5;
            // ItemsSource comes from ujz() on the data context. The item template below is typed
            // for TreeOption, so it expects the source to yield TreeOption items.
            global::Avalonia.StyledProperty<global::System.Collections.IEnumerable> itemsSourceProperty = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension3 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.ujz(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context3 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
            global::Avalonia.Data.CompiledBinding value3 = compiledBindingExtension3.ProvideValue(context3);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)listBox6).Bind(itemsSourceProperty, value3);
            global::Avalonia.Controls.ListBox listBox7 = listBox5;
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension4 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.ukc(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context4 = xamlIlContext;
            // The selection binding is produced with SelectedItemProperty as its target. It is
            // then passed, together with the list box, to XamlDynamicSetters.acgr, instead of the
            // direct Bind call used for the other bindings in this method.
            xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.Primitives.SelectingItemsControl.SelectedItemProperty;
            global::Avalonia.Data.CompiledBinding binding = compiledBindingExtension4.ProvideValue(context4);
            xamlIlContext.ProvideTargetProperty = null;
            global::CompiledAvaloniaXaml.XamlDynamicSetters.acgr(listBox7, binding);
            ((global::Avalonia.Layout.Layoutable)listBox5).HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left;
            // The automation name mirrors the Contents label, in the same way as for the site name
            // box.
            global::Avalonia.Automation.AutomationProperties.SetName((global::Avalonia.StyledElement)(object)listBox5, global::Solnolio.Core.Localization.Texts.Website.Contents);
            ((global::Avalonia.Controls.ItemsControl)listBox5).ItemsPanel = new global::Avalonia.Markup.Xaml.Templates.ItemsPanelTemplate
            {
                // The items panel is not built here. DeferredTransformationFactoryV3 keeps a
                // pointer to Build_23 along with the current context, and the panel is created
                // from them when the list needs one.
                Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<IServiceProvider, object>)&Build_23, xamlIlContext)
            };
            global::Avalonia.Controls.ListBox listBox8 = listBox5;
            // The data template is pushed while its own properties are set, and popped before it
            // is assigned to the list as ItemTemplate.
            global::Avalonia.Markup.Xaml.Templates.DataTemplate dataTemplate = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
            global::Avalonia.Markup.Xaml.Templates.DataTemplate dataTemplate2 = dataTemplate;
            xamlIlContext.PushParent(dataTemplate2);
            // DataType ties the template to TreeOption items. Each item's visual comes from
            // Build_24, which is deferred in the same way as the items panel.
            dataTemplate2.DataType = typeof(global::Solnolio.UI.ViewModels.TreeOption);
            dataTemplate2.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<IServiceProvider, object>)&Build_24, xamlIlContext);
            xamlIlContext.PopParent();
            ((global::Avalonia.Controls.ItemsControl)listBox8).ItemTemplate = (global::Avalonia.Controls.Templates.IDataTemplate)dataTemplate;
            // This pops the list box. The template was already popped, so the stack is back at the
            // group panel stackPanel13.
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)listBox4).EndInit();
            global::Avalonia.Controls.Controls children10 = ((global::Avalonia.Controls.Panel)stackPanel13).Children;
            // The help line under the list takes its text from uke() through a binding, so it
            // follows the data context rather than being a fixed string.
            global::Avalonia.Controls.TextBlock textBlock19 = new global::Avalonia.Controls.TextBlock();
            global::Avalonia.Controls.TextBlock textBlock20 = textBlock19;
            ((global::System.ComponentModel.ISupportInitialize)textBlock19).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children10).Add((global::Avalonia.Controls.Control)textBlock19);
            global::Avalonia.Controls.TextBlock textBlock21 = textBlock20;
            // textBlock3 is reused here as a cursor and no longer refers to the heading built at
            // the top. The EndInit for this line uses textBlock21.
            textBlock3 = textBlock21;
            xamlIlContext.PushParent(textBlock3);
            global::Avalonia.Controls.TextBlock textBlock22 = textBlock3;
            global::Avalonia.Controls.TextBlock textBlock23 = textBlock3;
            ((global::Avalonia.StyledElement)textBlock23).Classes.Add("small-help");
            ((global::Avalonia.StyledElement)textBlock23).Classes.Add("muted");
            global::Avalonia.Controls.TextBlock textBlock24 = textBlock22;
            global::Avalonia.StyledProperty<string> textProperty3 = global::Avalonia.Controls.TextBlock.TextProperty;
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension5 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uke(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context5 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
            global::Avalonia.Data.CompiledBinding value4 = compiledBindingExtension5.ProvideValue(context5);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)textBlock24).Bind(textProperty3, value4);
            textBlock22.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)textBlock21).EndInit();
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)stackPanel12).EndInit();
            global::Avalonia.Controls.Controls children11 = ((global::Avalonia.Controls.Panel)stackPanel5).Children;
            // This is the third field group. Its IsVisible is bound through ukg(), so a false
            // value hides the label, the picker and the summary row together.
            global::Avalonia.Controls.StackPanel stackPanel14 = new global::Avalonia.Controls.StackPanel();
            global::Avalonia.Controls.StackPanel stackPanel15 = stackPanel14;
            ((global::System.ComponentModel.ISupportInitialize)stackPanel14).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children11).Add((global::Avalonia.Controls.Control)stackPanel14);
            global::Avalonia.Controls.StackPanel stackPanel16 = stackPanel15;
            stackPanel3 = stackPanel16;
            xamlIlContext.PushParent(stackPanel3);
            global::Avalonia.Controls.StackPanel stackPanel17 = stackPanel3;
            ((global::Avalonia.StyledElement)stackPanel17).Classes.Add("field");
            global::Avalonia.Controls.StackPanel stackPanel18 = stackPanel17;
            global::Avalonia.StyledProperty<bool> isVisibleProperty = global::Avalonia.Visual.IsVisibleProperty;
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension6 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.ukg(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context6 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
            global::Avalonia.Data.CompiledBinding value5 = compiledBindingExtension6.ProvideValue(context6);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)stackPanel18).Bind(isVisibleProperty, value5);
            global::Avalonia.Controls.Controls children12 = ((global::Avalonia.Controls.Panel)stackPanel17).Children;
            // This label has only a literal class and text, so it is added without a push.
            global::Avalonia.Controls.TextBlock textBlock25 = new global::Avalonia.Controls.TextBlock();
            global::Avalonia.Controls.TextBlock textBlock26 = textBlock25;
            ((global::System.ComponentModel.ISupportInitialize)textBlock25).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children12).Add((global::Avalonia.Controls.Control)textBlock25);
            global::Avalonia.Controls.TextBlock textBlock27 = textBlock26;
            global::Avalonia.Controls.TextBlock textBlock28 = textBlock26;
            ((global::Avalonia.StyledElement)textBlock28).Classes.Add("setting-name");
            textBlock28.Text = global::Solnolio.Core.Localization.Texts.Website.BranchPerson;
            ((global::System.ComponentModel.ISupportInitialize)textBlock27).EndInit();
            global::Avalonia.Controls.Controls children13 = ((global::Avalonia.Controls.Panel)stackPanel17).Children;
            // The PersonPicker is pushed for its two bindings. Its own DataContext is rebound to
            // uki() below, so any binding on it that must reach the dialog's view model has to go
            // around that replaced context.
            global::Solnolio.UI.Views.PersonPicker personPicker = new global::Solnolio.UI.Views.PersonPicker();
            global::Solnolio.UI.Views.PersonPicker personPicker2 = personPicker;
            ((global::System.ComponentModel.ISupportInitialize)personPicker).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children13).Add((global::Avalonia.Controls.Control)personPicker);
            global::Solnolio.UI.Views.PersonPicker personPicker3 = personPicker2;
            global::Solnolio.UI.Views.PersonPicker personPicker4 = personPicker3;
            xamlIlContext.PushParent(personPicker4);
            global::Solnolio.UI.Views.PersonPicker obj2 = personPicker4;
            global::Solnolio.UI.Views.PersonPicker personPicker5 = personPicker4;
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension7 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uki(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context7 = xamlIlContext;
            // The target is DataContextProperty, and the resulting binding is handed to
            // XamlDynamicSetters.acgq together with the picker.
            xamlIlContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<object>)global::Avalonia.StyledElement.DataContextProperty;
            global::Avalonia.Data.CompiledBinding binding2 = compiledBindingExtension7.ProvideValue(context7);
            xamlIlContext.ProvideTargetProperty = null;
            global::CompiledAvaloniaXaml.XamlDynamicSetters.acgq(personPicker5, binding2);
            global::Avalonia.StyledProperty<bool> isVisibleProperty2 = global::Avalonia.Visual.IsVisibleProperty;
            // The picker's visibility is the negation of ukk(), read from the DataContext of a
            // StackPanel ancestor at level 0 and cast to WebsiteExportDialogViewModel. Going
            // through the ancestor avoids the picker's own DataContext, which was just rebound to
            // uki(). The summary grid below binds IsVisible to ukk() without Not. So when ukk() is
            // true the grid shows and the picker hides, and when it is false the reverse happens.
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension8 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Not().Ancestor(typeof(global::Avalonia.Controls.StackPanel), 0).Property(global::Avalonia.StyledElement.DataContextProperty, (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor(o, i)).TypeCast<global::Solnolio.UI.ViewModels.WebsiteExportDialogViewModel>()
                .Property(global::CompiledAvaloniaXaml.XamlIlHelpers.ukk(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i))
                .Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context8 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
            global::Avalonia.Data.CompiledBinding value6 = compiledBindingExtension8.ProvideValue(context8);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)obj2).Bind(isVisibleProperty2, value6);
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)personPicker3).EndInit();
            global::Avalonia.Controls.Controls children14 = ((global::Avalonia.Controls.Panel)stackPanel17).Children;
            // This is the summary row shown in place of the picker: a two-column grid with text on
            // the left and a Change link on the right.
            global::Avalonia.Controls.Grid grid4 = new global::Avalonia.Controls.Grid();
            global::Avalonia.Controls.Grid grid5 = grid4;
            ((global::System.ComponentModel.ISupportInitialize)grid4).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children14).Add((global::Avalonia.Controls.Control)grid4);
            global::Avalonia.Controls.Grid grid6 = grid5;
            // grid is reassigned here to the inner grid and stops meaning the root. Its EndInit
            // later goes through grid6.
            grid = grid6;
            xamlIlContext.PushParent(grid);
            global::Avalonia.Controls.Grid grid7 = grid;
            global::Avalonia.Controls.Grid grid8 = grid;
            // The columns are Star and then Auto, with 10 of spacing. For example, in a row 400
            // wide where the button measures 70, the text column gets 400 - 70 - 10 = 320 and
            // wraps within it.
            global::Avalonia.Controls.ColumnDefinitions columnDefinitions = new global::Avalonia.Controls.ColumnDefinitions();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)columnDefinitions).Capacity = 2;
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)columnDefinitions).Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1.0, global::Avalonia.Controls.GridUnitType.Star)));
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)columnDefinitions).Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0.0, global::Avalonia.Controls.GridUnitType.Auto)));
            grid8.ColumnDefinitions = columnDefinitions;
            grid7.ColumnSpacing = 10.0;
            global::Avalonia.Controls.Grid grid9 = grid7;
            global::Avalonia.StyledProperty<bool> isVisibleProperty3 = global::Avalonia.Visual.IsVisibleProperty;
            // The path is plain ukk() on the grid's data context, which the grid inherits without
            // change from the group panel. This is the same source that the picker reaches through
            // its ancestor, which keeps the two visibilities opposite.
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension9 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.ukk(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context9 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
            global::Avalonia.Data.CompiledBinding value7 = compiledBindingExtension9.ProvideValue(context9);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)grid9).Bind(isVisibleProperty3, value7);
            global::Avalonia.Controls.Controls children15 = ((global::Avalonia.Controls.Panel)grid7).Children;
            // The left column holds a bound title and a literal help line. This panel is pushed
            // because it has children.
            global::Avalonia.Controls.StackPanel stackPanel19 = new global::Avalonia.Controls.StackPanel();
            global::Avalonia.Controls.StackPanel stackPanel20 = stackPanel19;
            ((global::System.ComponentModel.ISupportInitialize)stackPanel19).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children15).Add((global::Avalonia.Controls.Control)stackPanel19);
            global::Avalonia.Controls.StackPanel stackPanel21 = stackPanel20;
            stackPanel3 = stackPanel21;
            xamlIlContext.PushParent(stackPanel3);
            // A spacing of 1 keeps the title and its help text visually close together.
            stackPanel3.Spacing = 1.0;
            global::Avalonia.Controls.StackPanel stackPanel22 = stackPanel3;
            global::Avalonia.Controls.StackPanel stackPanel23 = stackPanel3;
            global::Avalonia.Controls.Controls children16 = ((global::Avalonia.Controls.Panel)stackPanel3).Children;
            global::Avalonia.Controls.TextBlock textBlock29 = new global::Avalonia.Controls.TextBlock();
            global::Avalonia.Controls.TextBlock textBlock30 = textBlock29;
            ((global::System.ComponentModel.ISupportInitialize)textBlock29).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children16).Add((global::Avalonia.Controls.Control)textBlock29);
            global::Avalonia.Controls.TextBlock textBlock31 = textBlock30;
            textBlock3 = textBlock31;
            xamlIlContext.PushParent(textBlock3);
            global::Avalonia.Controls.TextBlock textBlock32 = textBlock3;
            global::Avalonia.Controls.TextBlock textBlock33 = textBlock32;
            ((global::Avalonia.StyledElement)textBlock33).Classes.Add("row-title");
            global::Avalonia.Controls.TextBlock textBlock34 = textBlock33;
            global::Avalonia.StyledProperty<string> textProperty4 = global::Avalonia.Controls.TextBlock.TextProperty;
            // The path has two steps: ukn() on the data context, then shf() on the result of that
            // step. If the first step yields null, the path cannot finish, and the FallbackValue
            // set on the next line is shown instead.
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension10 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.ukn(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i))
                .Property(global::CompiledAvaloniaXaml.XamlIlHelpers.shf(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i))
                .Build());
            compiledBindingExtension10.FallbackValue = "";
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension11 = compiledBindingExtension10;
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context10 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
            global::Avalonia.Data.CompiledBinding value8 = compiledBindingExtension11.ProvideValue(context10);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)textBlock34).Bind(textProperty4, value8);
            textBlock32.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)textBlock31).EndInit();
            global::Avalonia.Controls.Controls children17 = ((global::Avalonia.Controls.Panel)stackPanel22).Children;
            // The help line is literal and styled muted and small, so it is added without a push.
            global::Avalonia.Controls.TextBlock textBlock35 = new global::Avalonia.Controls.TextBlock();
            global::Avalonia.Controls.TextBlock textBlock36 = textBlock35;
            ((global::System.ComponentModel.ISupportInitialize)textBlock35).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children17).Add((global::Avalonia.Controls.Control)textBlock35);
            global::Avalonia.Controls.TextBlock textBlock37 = textBlock36;
            global::Avalonia.Controls.TextBlock textBlock38 = textBlock36;
            global::Avalonia.Controls.TextBlock textBlock39 = textBlock38;
            ((global::Avalonia.StyledElement)textBlock39).Classes.Add("muted");
            ((global::Avalonia.StyledElement)textBlock39).Classes.Add("small");
            textBlock38.Text = global::Solnolio.Core.Localization.Texts.Website.BranchHelp;
            textBlock38.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
            ((global::System.ComponentModel.ISupportInitialize)textBlock37).EndInit();
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)stackPanel21).EndInit();
            global::Avalonia.Controls.Controls children18 = ((global::Avalonia.Controls.Panel)grid7).Children;
            // The Change link sits in the right column. It is pushed for its command binding.
            global::Avalonia.Controls.Button button = new global::Avalonia.Controls.Button();
            global::Avalonia.Controls.Button button2 = button;
            ((global::System.ComponentModel.ISupportInitialize)button).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children18).Add((global::Avalonia.Controls.Control)button);
            global::Avalonia.Controls.Button button3 = button2;
            global::Avalonia.Controls.Button button4 = button3;
            xamlIlContext.PushParent(button4);
            // Column 1 is the Auto column, so the button takes its own width and the text column
            // gets the rest.
            global::Avalonia.Controls.Grid.SetColumn((global::Avalonia.Controls.Control)button4, 1);
            global::Avalonia.Controls.Button button5 = button4;
            ((global::Avalonia.StyledElement)button5).Classes.Add("link");
            global::Avalonia.Controls.Button button6 = button5;
            global::Avalonia.StyledProperty<global::System.Windows.Input.ICommand> commandProperty = global::Avalonia.Controls.Button.CommandProperty;
            // The command is bound through ukp(). The button's content is a TextBlock with the
            // literal localized Change text, and that TextBlock is not pushed because nothing on
            // it is bound.
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension12 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.ukp(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context11 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<global::System.Windows.Input.ICommand>)global::Avalonia.Controls.Button.CommandProperty;
            global::Avalonia.Data.CompiledBinding value9 = compiledBindingExtension12.ProvideValue(context11);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)button6).Bind(commandProperty, value9);
            ((global::Avalonia.Layout.Layoutable)button5).VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Top;
            global::Avalonia.Controls.Button button7 = button5;
            global::Avalonia.Controls.TextBlock textBlock40 = new global::Avalonia.Controls.TextBlock();
            global::Avalonia.Controls.TextBlock textBlock41 = textBlock40;
            ((global::System.ComponentModel.ISupportInitialize)textBlock40).BeginInit();
            ((global::Avalonia.Controls.ContentControl)button7).Content = textBlock40;
            textBlock41.Text = global::Solnolio.Core.Localization.Texts.Common.Change;
            ((global::System.ComponentModel.ISupportInitialize)textBlock41).EndInit();
            // The pops unwind in nesting order: button, summary grid, then the group panel. The
            // EndInit calls use button3, grid6 and stackPanel18, because the cursors grid and
            // stackPanel3 have been reassigned.
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)button3).EndInit();
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)grid6).EndInit();
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)stackPanel18).EndInit();
            global::Avalonia.Controls.Controls children19 = ((global::Avalonia.Controls.Panel)stackPanel5).Children;
            // This is the fourth field group: a checkbox followed by a bound help line.
            global::Avalonia.Controls.StackPanel stackPanel24 = new global::Avalonia.Controls.StackPanel();
            global::Avalonia.Controls.StackPanel stackPanel25 = stackPanel24;
            ((global::System.ComponentModel.ISupportInitialize)stackPanel24).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children19).Add((global::Avalonia.Controls.Control)stackPanel24);
            global::Avalonia.Controls.StackPanel stackPanel26 = stackPanel25;
            stackPanel3 = stackPanel26;
            xamlIlContext.PushParent(stackPanel3);
            global::Avalonia.Controls.StackPanel stackPanel27 = stackPanel3;
            ((global::Avalonia.StyledElement)stackPanel27).Classes.Add("field");
            global::Avalonia.Controls.Controls children20 = ((global::Avalonia.Controls.Panel)stackPanel27).Children;
            global::Avalonia.Controls.CheckBox checkBox = new global::Avalonia.Controls.CheckBox();
            global::Avalonia.Controls.CheckBox checkBox2 = checkBox;
            ((global::System.ComponentModel.ISupportInitialize)checkBox).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children20).Add((global::Avalonia.Controls.Control)checkBox);
            global::Avalonia.Controls.CheckBox checkBox3 = checkBox2;
            global::Avalonia.Controls.CheckBox checkBox4 = checkBox3;
            xamlIlContext.PushParent(checkBox4);
            global::Avalonia.Controls.CheckBox checkBox5 = checkBox4;
            global::Avalonia.Controls.CheckBox checkBox6 = checkBox4;
            global::Avalonia.StyledProperty<bool?> isCheckedProperty = global::Avalonia.Controls.Primitives.ToggleButton.IsCheckedProperty;
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension13 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uks(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context12 = xamlIlContext;
            // IsChecked is a bool? property, so the target is cast to that nullable type. Its
            // value comes from uks(), and the checkbox label is a literal localized string set as
            // its Content.
            xamlIlContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<global::System.Nullable<bool>>)global::Avalonia.Controls.Primitives.ToggleButton.IsCheckedProperty;
            global::Avalonia.Data.CompiledBinding value10 = compiledBindingExtension13.ProvideValue(context12);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)checkBox6).Bind(isCheckedProperty, value10);
            ((global::Avalonia.Controls.ContentControl)checkBox5).Content = global::Solnolio.Core.Localization.Texts.Website.ProtectLiving;
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)checkBox3).EndInit();
            global::Avalonia.Controls.Controls children21 = ((global::Avalonia.Controls.Panel)stackPanel27).Children;
            global::Avalonia.Controls.TextBlock textBlock42 = new global::Avalonia.Controls.TextBlock();
            global::Avalonia.Controls.TextBlock textBlock43 = textBlock42;
            ((global::System.ComponentModel.ISupportInitialize)textBlock42).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children21).Add((global::Avalonia.Controls.Control)textBlock42);
            global::Avalonia.Controls.TextBlock textBlock44 = textBlock43;
            textBlock3 = textBlock44;
            xamlIlContext.PushParent(textBlock3);
            global::Avalonia.Controls.TextBlock textBlock45 = textBlock3;
            global::Avalonia.Controls.TextBlock textBlock46 = textBlock3;
            ((global::Avalonia.StyledElement)textBlock46).Classes.Add("small-help");
            ((global::Avalonia.StyledElement)textBlock46).Classes.Add("muted");
            global::Avalonia.Controls.TextBlock textBlock47 = textBlock45;
            global::Avalonia.StyledProperty<string> textProperty5 = global::Avalonia.Controls.TextBlock.TextProperty;
            // The help line under the checkbox is bound through uku() and wraps within the scroll
            // width.
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension14 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.uku(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context13 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
            global::Avalonia.Data.CompiledBinding value11 = compiledBindingExtension14.ProvideValue(context13);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)textBlock47).Bind(textProperty5, value11);
            textBlock45.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)textBlock44).EndInit();
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)stackPanel26).EndInit();
            // These pops close the fields StackPanel and then the ScrollViewer, unwinding the
            // stack back to the root Grid before the button row is built.
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)stackPanel4).EndInit();
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)scrollViewer3).EndInit();
            global::Avalonia.Controls.Controls children22 = ((global::Avalonia.Controls.Panel)grid2).Children;
            global::Avalonia.Controls.StackPanel stackPanel28 = new global::Avalonia.Controls.StackPanel();
            global::Avalonia.Controls.StackPanel stackPanel29 = stackPanel28;
            ((global::System.ComponentModel.ISupportInitialize)stackPanel28).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children22).Add((global::Avalonia.Controls.Control)stackPanel28);
            global::Avalonia.Controls.StackPanel stackPanel30 = stackPanel29;
            stackPanel3 = stackPanel30;
            xamlIlContext.PushParent(stackPanel3);
            // The button row goes in row 2, the last Auto row, so it stays below the scroll area
            // and never scrolls with the fields.
            global::Avalonia.Controls.Grid.SetRow((global::Avalonia.Controls.Control)stackPanel3, 2);
            global::Avalonia.Controls.StackPanel stackPanel31 = stackPanel3;
            ((global::Avalonia.StyledElement)stackPanel31).Classes.Add("dialog-buttons");
            global::Avalonia.Controls.Controls children23 = ((global::Avalonia.Controls.Panel)stackPanel31).Children;
            // The left button has the class outlined. Its caption and command both come from
            // bindings, sjq() and sjs(), so no caption is fixed here.
            global::Avalonia.Controls.Button button8 = new global::Avalonia.Controls.Button();
            global::Avalonia.Controls.Button button9 = button8;
            ((global::System.ComponentModel.ISupportInitialize)button8).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children23).Add((global::Avalonia.Controls.Control)button8);
            global::Avalonia.Controls.Button button10 = button9;
            button3 = button10;
            xamlIlContext.PushParent(button3);
            global::Avalonia.Controls.Button button11 = button3;
            ((global::Avalonia.StyledElement)button11).Classes.Add("outlined");
            global::Avalonia.Controls.Button button12 = button11;
            // The Content binding is produced with ContentProperty as its target and applied
            // through XamlDynamicSetters.acgs, while the command on the next lines uses a direct
            // Bind call.
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension15 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.sjq(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context14 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<object>)global::Avalonia.Controls.ContentControl.ContentProperty;
            global::Avalonia.Data.CompiledBinding value12 = compiledBindingExtension15.ProvideValue(context14);
            xamlIlContext.ProvideTargetProperty = null;
            global::CompiledAvaloniaXaml.XamlDynamicSetters.acgs(button12, value12);
            global::Avalonia.StyledProperty<global::System.Windows.Input.ICommand> commandProperty2 = global::Avalonia.Controls.Button.CommandProperty;
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension16 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.sjs(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context15 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<global::System.Windows.Input.ICommand>)global::Avalonia.Controls.Button.CommandProperty;
            global::Avalonia.Data.CompiledBinding value13 = compiledBindingExtension16.ProvideValue(context15);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)button12).Bind(commandProperty2, value13);
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)button10).EndInit();
            global::Avalonia.Controls.Controls children24 = ((global::Avalonia.Controls.Panel)stackPanel31).Children;
            // The right button has the class primary and is wired the same way: sjv() gives its
            // content through acgs, and sfr() gives its command.
            global::Avalonia.Controls.Button button13 = new global::Avalonia.Controls.Button();
            global::Avalonia.Controls.Button button14 = button13;
            ((global::System.ComponentModel.ISupportInitialize)button13).BeginInit();
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)children24).Add((global::Avalonia.Controls.Control)button13);
            global::Avalonia.Controls.Button button15 = button14;
            button3 = button15;
            xamlIlContext.PushParent(button3);
            global::Avalonia.Controls.Button button16 = button3;
            ((global::Avalonia.StyledElement)button16).Classes.Add("primary");
            global::Avalonia.Controls.Button button17 = button16;
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension17 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.sjv(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context16 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<object>)global::Avalonia.Controls.ContentControl.ContentProperty;
            global::Avalonia.Data.CompiledBinding value14 = compiledBindingExtension17.ProvideValue(context16);
            xamlIlContext.ProvideTargetProperty = null;
            global::CompiledAvaloniaXaml.XamlDynamicSetters.acgs(button17, value14);
            global::Avalonia.StyledProperty<global::System.Windows.Input.ICommand> commandProperty3 = global::Avalonia.Controls.Button.CommandProperty;
            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension18 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.sfr(), (global::System.WeakReference<object> o, global::Avalonia.Data.Core.IPropertyInfo i) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(o, i)).Build());
            global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.MainView> context17 = xamlIlContext;
            xamlIlContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<global::System.Windows.Input.ICommand>)global::Avalonia.Controls.Button.CommandProperty;
            global::Avalonia.Data.CompiledBinding value15 = compiledBindingExtension18.ProvideValue(context17);
            xamlIlContext.ProvideTargetProperty = null;
            ((global::Avalonia.AvaloniaObject)button17).Bind(commandProperty3, value15);
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)button15).EndInit();
            // These pops remove the button row and then the root. The root's EndInit runs last,
            // after every descendant has already finished its own EndInit.
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)stackPanel30).EndInit();
            xamlIlContext.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)result).EndInit();
            // The method returns the root Grid itself, typed as object, and the caller casts it as
            // needed.
            return obj;
        }
    }
}
