/*
 * Builds Avalonia style and resource objects in code from two theme resources named by their
 * avares URIs. achh fills a Styles collection for WindowChrome.axaml. It stores one resource
 * value, adds two styles that hide parts of a WindowDrawnDecorations template, and then completes
 * the name scope held in a XamlIlContext. achg and achi each create an empty Styles, pass it to a
 * populating method and return that same instance. The nested XamlClosure_3 holds static factories
 * for Icons.axaml: each Build method first builds a context through CreateContext, then parses one
 * fixed path-data string into a StreamGeometry.
 */
using System;
using System.ComponentModel;
using Avalonia;

#pragma warning disable 1591, 169, 414, 219
namespace CompiledAvaloniaXaml
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class awe
    {
        
        
        /// <summary>
        /// Creates a new Styles, lets achf run on it, and returns that same instance.
        /// </summary>
        public static Avalonia.Styling.Styles achg(System.IServiceProvider a)
        {
             Avalonia.Styling.Styles b = new Avalonia.Styling.Styles(); achf(a, b); return b;
        }
        
        /// <summary>
        /// Fills b in place, and the caller keeps ownership of it. The object array gives the
        /// context its namespace info provider, and the URI string is passed to the context as its
        /// base URI.
        /// </summary>
        public static void achh(System.IServiceProvider a, Avalonia.Styling.Styles b)
        {
            XamlIlContext.Context<Avalonia.Styling.Styles> c = new XamlIlContext.Context<Avalonia.Styling.Styles>(a, new object[] {
                        ((object)(awe.aws.Singleton))
                    }, "avares://Solnolio.UI/Themes/WindowChrome.axaml");
            // Both root slots point at b, so any part of the context that asks for the root or the
            // object under construction gets this collection.
            c.RootObject = b;
            c.IntermediateRoot = b;
            // e, f and g are all aliases of b, so every Add below goes into the same collection in
            // the order written.
            Avalonia.Styling.Styles e = b;
            Avalonia.Styling.Styles f = b;
            ((System.Collections.Generic.IDictionary<object, object>)f.Resources).Add((object)("CaptionButtonHeight"), (object)(47d));
            Avalonia.Styling.Styles g = f;
            // Read the selector from the inside out: start at a WindowDrawnDecorations, cross into
            // its template, match any Control (Is also accepts subclasses) named
            // PART_TitleTextPanel, then take its direct TextBlock children. Only TextBlocks
            // exactly one level under that panel are hidden, because Child does not reach deeper
            // descendants.
            Avalonia.Styling.Style h = new Avalonia.Styling.Style() {
                        Selector = Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Name(Avalonia.Styling.Selectors.Is(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.OfType(default(Avalonia.Styling.Selector), typeof(Avalonia.Controls.Chrome.WindowDrawnDecorations))), typeof(Avalonia.Controls.Control)), "PART_TitleTextPanel")), typeof(Avalonia.Controls.TextBlock))
                    };
            ((Avalonia.Styling.StyleBase)(h)).Add((Avalonia.Styling.SetterBase)(new Avalonia.Styling.Setter() {
                        Property = Avalonia.Visual.IsVisibleProperty,
                        Value = ((object)(false))
                    }));
            g.Add((Avalonia.Styling.IStyle)(h));
            // Matches a Button named PART_FullScreenButton inside the same template. OfType
            // matches the exact type only, so a Button subclass with that name stays visible,
            // unlike the Is match above.
            Avalonia.Styling.Style i = new Avalonia.Styling.Style() {
                        Selector = Avalonia.Styling.Selectors.Name(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.OfType(default(Avalonia.Styling.Selector), typeof(Avalonia.Controls.Chrome.WindowDrawnDecorations))), typeof(Avalonia.Controls.Button)), "PART_FullScreenButton")
                    };
            ((Avalonia.Styling.StyleBase)(i)).Add((Avalonia.Styling.SetterBase)(new Avalonia.Styling.Setter() {
                        Property = Avalonia.Visual.IsVisibleProperty,
                        Value = ((object)(false))
                    }));
            f.Add((Avalonia.Styling.IStyle)(i));
            // The name scope is attached only when the root is a StyledElement. A root that is not
            // one skips this step but still has its scope completed below.
            Avalonia.StyledElement d;
            if ((((object)(d = (e as Avalonia.StyledElement))) != null)) {
                Avalonia.Controls.NameScope.SetNameScope(d, c.AvaloniaNameScope);
            }
            // Completing the scope ends name registration in it, so this has to run after every
            // element that could register a name has been added.
            c.AvaloniaNameScope.Complete();
        }
        
        /// <summary>
        /// Works like achg but fills the collection with achh, so the result holds the
        /// CaptionButtonHeight resource and the two hiding styles.
        /// </summary>
        public static Avalonia.Styling.Styles achi(System.IServiceProvider a)
        {
             Avalonia.Styling.Styles b = new Avalonia.Styling.Styles(); achh(a, b); return b;
        }

        /// <summary>
        /// Each of these nested types implements the XAML namespace info interface and exposes one
        /// shared instance through a static Singleton field set by its static initializer.
        /// awl.Singleton is the instance passed into the Icons.axaml context below.
        /// </summary>
        internal class awf : Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {public static Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton = new awf(); }
        internal class awg : Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {public static Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton = new awg(); }
        internal class awh : Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {public static Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton = new awh(); }
        internal class awi : Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {public static Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton = new awi(); }
        internal class awj : Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {public static Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton = new awj(); }
        internal class awk : Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {public static Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton = new awk(); }
        internal class awl : Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {public static Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton = new awl(); }

        private partial class XamlClosure_3
        {
            /// <summary>
            /// Every Build_N has the same shape: it builds a context from the provider, then
            /// returns a newly parsed StreamGeometry for one constant string, typed as object.
            /// Parse runs on every call, so two calls give two separate geometries. Build_1 draws
            /// two open polylines from (12,3) that mirror each other about x = 12: (7,9) and (17,9)
            /// are each 5 from that axis, and (17.5,21.6) and (6.5,21.6) are each 5.5 from it.
            /// </summary>
            public static object Build_1(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M12,3 L7,9 L17.5,21.6 M12,3 L17,9 L6.5,21.6")));
            }
            /// <summary>
            /// Creates the Icons.axaml context with awl.Singleton as its provider. RootObject is
            /// set only when a is non-null and returns an IRootObjectProvider; otherwise it is left
            /// as it was. The root is cast directly to ResourceDictionary, so a non-null root of
            /// any other type throws InvalidCastException here.
            /// </summary>
            public static XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> CreateContext(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = new XamlIlContext.Context<Avalonia.Controls.ResourceDictionary>(a, new object[] {
                            ((object)(awl.Singleton))
                        }, "avares://Solnolio.UI/Themes/Icons.axaml");
                if (((object)(a)) != null)
                {
                    object c = a.GetService(typeof(Avalonia.Markup.Xaml.IRootObjectProvider));
                    if (((object)(c)) != null)
                    {
                        c = ((Avalonia.Markup.Xaml.IRootObjectProvider)(c)).RootObject;
                        b.RootObject = ((Avalonia.Controls.ResourceDictionary)(c));
                    }
                }
                return b;
            }
            /// <summary>
            /// A lowercase a with radius 3.5 and a relative step of 7 draws half a circle from
            /// (8.5,8) to (15.5,8). The second arc steps back by -7, so the pair closes a circle of
            /// radius 3.5 around (12,8). The same two-arc form recurs in later strings.
            /// </summary>
            public static object Build_2(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M8.5,8 a3.5,3.5 0 1,0 7,0 a3.5,3.5 0 1,0 -7,0 M5,20 C5.8,16.4 8.6,14.5 12,14.5 C15.4,14.5 18.2,16.4 19,20")));
            }
            /// <summary>
            /// Circles of radius 3 around (8,8) and radius 2.5 around (16.5,9). Each start point
            /// sits one radius left of its centre, for example 5 + 3 = 8. A curve runs under each
            /// circle.
            /// </summary>
            public static object Build_3(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M5,8 a3,3 0 1,0 6,0 a3,3 0 1,0 -6,0 M14,9 a2.5,2.5 0 1,0 5,0 a2.5,2.5 0 1,0 -5,0 M2.5,19 C3.1,16 5.3,14.2 8,14.2 C10.7,14.2 12.9,16 13.5,19 M14,14.6 C14.8,14.3 15.6,14.1 16.5,14.1 C18.8,14.1 20.6,15.6 21.1,18.1")));
            }
            /// <summary>
            /// A circle of radius 6 around (11,11), plus a separate segment from (20,20) to
            /// (15.5,15.5). That end is 4.5·√2 ≈ 6.36 from the centre, so the segment stops just
            /// outside the circle.
            /// </summary>
            public static object Build_4(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M5,11 a6,6 0 1,0 12,0 a6,6 0 1,0 -12,0 M20,20 L15.5,15.5")));
            }
            /// <summary>
            /// The same geometry as Build_4 with a cross added. The segments from (11,8.5) down to
            /// 13.5 and from (8.5,11) across to 13.5 are each 5 long and meet at the centre
            /// (11,11). The two strings are independent, so editing one leaves the other unchanged.
            /// </summary>
            public static object Build_5(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M5,11 a6,6 0 1,0 12,0 a6,6 0 1,0 -12,0 M20,20 L15.5,15.5 M11,8.5 V13.5 M8.5,11 H13.5")));
            }
            /// <summary>
            /// Three 6-by-4 rectangles whose corners are rounded by A1,1 arcs. The top one spans x
            /// 9 to 15, and the lower ones span 3 to 9 and 15 to 21. A vertical runs from y 7 to
            /// 13.5, and a bar at 13.5 drops to y 16 at x 6 and 18, the centres of the lower
            /// rectangles.
            /// </summary>
            public static object Build_6(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M10,3 H14 A1,1 0 0 1 15,4 V6 A1,1 0 0 1 14,7 H10 A1,1 0 0 1 9,6 V4 A1,1 0 0 1 10,3 Z M4,16 H8 A1,1 0 0 1 9,17 V19 A1,1 0 0 1 8,20 H4 A1,1 0 0 1 3,19 V17 A1,1 0 0 1 4,16 Z M16,16 H20 A1,1 0 0 1 21,17 V19 A1,1 0 0 1 20,20 H16 A1,1 0 0 1 15,19 V17 A1,1 0 0 1 16,16 Z M12,7 V13.5 M6,16 V13.5 H18 V16")));
            }
            /// <summary>
            /// A closed outline from (12,21) up to y 10 on both sides. Across the top it is joined
            /// by an arc of radius 6.5 from x 5.5 to 18.5, a span of exactly one diameter (13). A
            /// circle of radius 2.2 sits at (12,10).
            /// </summary>
            public static object Build_7(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M12,21 C12,21 5.5,15 5.5,10 A6.5,6.5 0 0 1 18.5,10 C18.5,15 12,21 12,21 Z M9.8,10 a2.2,2.2 0 1,0 4.4,0 a2.2,2.2 0 1,0 -4.4,0")));
            }
            /// <summary>
            /// Two cubic curves meet at (12,6.3) at the top and at (12,19.8) at the bottom, and the
            /// final segment joins those two points down the middle.
            /// </summary>
            public static object Build_8(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M3.5,5.5 C6.3,4.5 9.1,4.5 12,6.3 C14.9,4.5 17.7,4.5 20.5,5.5 V19 C17.7,18 14.9,18 12,19.8 C9.1,18 6.3,18 3.5,19 Z M12,6.3 V19.8")));
            }
            /// <summary>
            /// A rounded rectangle from (3.5,5) to (20.5,19) with corner radius 1.5. Each H or V
            /// stops 1.5 short of a corner, for example H19 followed by an arc to (20.5,6.5).
            /// </summary>
            public static object Build_9(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M5,5 H19 A1.5,1.5 0 0 1 20.5,6.5 V17.5 A1.5,1.5 0 0 1 19,19 H5 A1.5,1.5 0 0 1 3.5,17.5 V6.5 A1.5,1.5 0 0 1 5,5 Z M7.4,10 a1.6,1.6 0 1,0 3.2,0 a1.6,1.6 0 1,0 -3.2,0 M4,17 L9,12.5 L13,16 L15.5,14 L20,17.5")));
            }
            /// <summary>
            /// A baseline at y 20.5 and four verticals that all start at y 17.5 and rise to 13.5,
            /// 7.5, 10.5 and 4.5, giving lengths of 4, 10, 7 and 13.
            /// </summary>
            public static object Build_10(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M3.5,20.5 H20.5 M6.5,17.5 V13.5 M10.5,17.5 V7.5 M14.5,17.5 V10.5 M18.5,17.5 V4.5")));
            }
            /// <summary>
            /// A capital A with large-arc flag 1 and sweep 1 takes the long way round from
            /// (20.35,6.84) to (17.16,3.65). L18,6 and Z close that shape, and a separate segment
            /// runs from (12.8,11.2) to (4.6,19.4).
            /// </summary>
            public static object Build_11(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M20.35,6.84 A4.5,4.5 0 1 1 17.16,3.65 L18,6 Z M12.8,11.2 L4.6,19.4")));
            }
            /// <summary>
            /// The front rounded square spans 8 to 20 on both axes. Of the back square, only the
            /// edges outside the front one are drawn, running from (16,8) round to (8,16). Inside
            /// the front square are a circle of radius 1.8 around (14,12) and a curve beneath it.
            /// </summary>
            public static object Build_12(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M9,8 H19 A1,1 0 0 1 20,9 V19 A1,1 0 0 1 19,20 H9 A1,1 0 0 1 8,19 V9 A1,1 0 0 1 9,8 Z M16,8 V5 A1,1 0 0 0 15,4 H5 A1,1 0 0 0 4,5 V15 A1,1 0 0 0 5,16 H8 M12.2,12 a1.8,1.8 0 1,0 3.6,0 a1.8,1.8 0 1,0 -3.6,0 M10.8,18 C11.3,16.3 12.5,15.5 14,15.5 C15.5,15.5 16.7,16.3 17.2,18")));
            }
            /// <summary>
            /// Circles of radius 6.5 around (9.5,10.5), 2.5 around (19,18), and 1.5 around both
            /// (8.5,9) and (11.5,13).
            /// </summary>
            public static object Build_13(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M3,10.5 a6.5,6.5 0 1,0 13,0 a6.5,6.5 0 1,0 -13,0 M16.5,18 a2.5,2.5 0 1,0 5,0 a2.5,2.5 0 1,0 -5,0 M7,9 a1.5,1.5 0 1,0 3,0 a1.5,1.5 0 1,0 -3,0 M10,13 a1.5,1.5 0 1,0 3,0 a1.5,1.5 0 1,0 -3,0")));
            }
            /// <summary>
            /// The same layout as Build_6, with circles of radius 2 at (12,4.5), (5,19) and
            /// (19,19). The connector leaves the top circle at its bottom (4.5 + 2 = 6.5) and meets
            /// the lower circles at their tops (19 - 2 = 17).
            /// </summary>
            public static object Build_14(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M10,4.5 a2,2 0 1,0 4,0 a2,2 0 1,0 -4,0 M3,19 a2,2 0 1,0 4,0 a2,2 0 1,0 -4,0 M17,19 a2,2 0 1,0 4,0 a2,2 0 1,0 -4,0 M12,6.5 V10 M5,17 V13 H19 V17 M12,10 V13")));
            }
            /// <summary>
            /// 9.833 and 14.167 split the rectangle's height from 5.5 to 18.5 into thirds: 13 / 3 ≈
            /// 4.333, so 5.5 + 4.333 = 9.833 and 9.833 + 4.333 ≈ 14.167. The vertical divisions
            /// shift from row to row: x 9 and 15, then 6, 12 and 18, then 9 and 15.
            /// </summary>
            public static object Build_15(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M3.5,5.5 H20.5 V18.5 H3.5 Z M3.5,9.833 H20.5 M3.5,14.167 H20.5 M9,5.5 V9.833 M15,5.5 V9.833 M6,9.833 V14.167 M12,9.833 V14.167 M18,9.833 V14.167 M9,14.167 V18.5 M15,14.167 V18.5")));
            }
            /// <summary>
            /// One open polyline from (3,12.5) to (21,12.5) through four turning points, with no Z.
            /// </summary>
            public static object Build_16(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M3,12.5 H7 L9.2,7 L12.4,18 L14.6,10 L16,12.5 H21")));
            }
            /// <summary>
            /// A circle of radius 6.5 around (10.5,10.5) and a segment leading away from it. There
            /// is also a vertical from y 7 to 11 and a second vertical only 0.2 long, from 13.6 to
            /// 13.8, which shows only as wide as the pen that strokes it.
            /// </summary>
            public static object Build_17(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M4,10.5 a6.5,6.5 0 1,0 13,0 a6.5,6.5 0 1,0 -13,0 M15.2,15.2 L20.5,20.5 M10.5,7 V11 M10.5,13.6 V13.8")));
            }
            /// <summary>
            /// A closed six-sided outline through (12,4), (20.5,8), (20.5,17), (12,21), (3.5,17)
            /// and (3.5,8). Inner lines run from both upper corners to (12,12) and from there down
            /// to (12,21).
            /// </summary>
            public static object Build_18(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M3.5,8 L12,4 L20.5,8 V17 L12,21 L3.5,17 Z M3.5,8 L12,12 L20.5,8 M12,12 V21")));
            }
            /// <summary>
            /// a7,2.6 arcs have unequal x and y radii, so the pair draws an ellipse 14 wide and 5.2
            /// tall around (11,6). The left side runs down to a bottom curve while the right side
            /// stops at y 11, and a polyline passes through (13.5,17.5), (16,20) and (21,15).
            /// </summary>
            public static object Build_19(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M4,6 a7,2.6 0 1,0 14,0 a7,2.6 0 1,0 -14,0 M4,6 V17.5 C4,18.9 7.1,20.1 11,20.1 M18,6 V11 M4,11.8 C4,13.2 7.1,14.4 11,14.4 M13.5,17.5 L16,20 L21,15")));
            }
            /// <summary>
            /// Two circles of radius 2 on x = 12, at y 4.5 and 19.5, and two polylines whose tips
            /// reach x 6 and x 18 at y 12.
            /// </summary>
            public static object Build_20(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M10,19.5 a2,2 0 1,0 4,0 a2,2 0 1,0 -4,0 M10,4.5 a2,2 0 1,0 4,0 a2,2 0 1,0 -4,0 M11,17.8 L6,12 L11,6.2 M13,17.8 L18,12 L13,6.2")));
            }
            /// <summary>
            /// A grid 17 wide and 15 tall, with row lines at y 9.5 and 14.5 and column lines at x 9
            /// and 14.75. Two small three-point polylines sit in separate cells.
            /// </summary>
            public static object Build_21(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M3.5,4.5 H20.5 V19.5 H3.5 Z M3.5,9.5 H20.5 M3.5,14.5 H20.5 M9,4.5 V19.5 M14.75,4.5 V19.5 M10.6,12.2 L11.6,13.2 L13.4,11 M16.3,17.2 L17.3,18.2 L19.1,16")));
            }
            /// <summary>
            /// A rounded rectangle with corner radius 1.5 and a bar at y 10. Two posts at x 8 and
            /// 16 rise above its top to y 3.5. A cross centred on (9,15), with each arm 4 long,
            /// sits beside a dash from x 13.5 to 17.5.
            /// </summary>
            public static object Build_22(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M5,5.5 H19 A1.5,1.5 0 0 1 20.5,7 V19 A1.5,1.5 0 0 1 19,20.5 H5 A1.5,1.5 0 0 1 3.5,19 V7 A1.5,1.5 0 0 1 5,5.5 Z M3.5,10 H20.5 M8,3.5 V7.5 M16,3.5 V7.5 M7,15 H11 M9,13 V17 M13.5,15 H17.5")));
            }
            /// <summary>
            /// The wave at y 12 is two cubic curves, each 6 wide, whose control points swing to y
            /// 10 and y 14. Straight lines sit at y 6.5 and 17.5, with arrowheads whose tips are at
            /// x 20.
            /// </summary>
            public static object Build_23(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M4,6.5 H15 M4,17.5 H15 M4,12 C6,10 8,14 10,12 C12,10 14,14 16,12 M17.5,4.5 L20,6.5 L17.5,8.5 M17.5,15.5 L20,17.5 L17.5,19.5")));
            }
            /// <summary>
            /// A separate segment from (18.5,3.5) to (12.5,11.5), a closed shape whose last side
            /// curves back to (9,10.5), and two short strokes inside that shape.
            /// </summary>
            public static object Build_24(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M18.5,3.5 L12.5,11.5 M9,10.5 L15,15 L12.5,20.5 H4.5 C4.5,16.5 6,12.5 9,10.5 Z M8,20.5 L10,16.5 M11.5,12.8 L9.5,15.5")));
            }
            /// <summary>
            /// The top ellipse from Build_19 shifted 1 to the right, so it centres on (12,6). Its
            /// sides run down to y 18, and curves at y 12 and at the bottom are symmetric about x =
            /// 12.
            /// </summary>
            public static object Build_25(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M5,6 a7,2.6 0 1,0 14,0 a7,2.6 0 1,0 -14,0 M5,6 V18 C5,19.4 8.1,20.6 12,20.6 C15.9,20.6 19,19.4 19,18 V6 M5,12 C5,13.4 8.1,14.6 12,14.6 C15.9,14.6 19,13.4 19,12")));
            }
            /// <summary>
            /// Build_26 to Build_29 all begin with the same closed outline string, so a change to
            /// that outline must be made in all four; only the overlay after Z differs. Here the
            /// overlay is a polyline through (9.5,14), (11.3,15.8) and (14.8,12.3).
            /// </summary>
            public static object Build_26(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M7,18.5 H17.5 A4,4 0 0 0 18,10.5 A6,6 0 0 0 6.5,9.5 A4.5,4.5 0 0 0 7,18.5 Z M9.5,14 L11.3,15.8 L14.8,12.3")));
            }
            /// <summary>
            /// The overlay is two shafts, each 4.7 long, at x 10.2 and x 13.8. The first has its
            /// head at the top (y 11.8) and the second at the bottom (y 16.5).
            /// </summary>
            public static object Build_27(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M7,18.5 H17.5 A4,4 0 0 0 18,10.5 A6,6 0 0 0 6.5,9.5 A4.5,4.5 0 0 0 7,18.5 Z M10.2,16.5 V11.8 M8.7,13.3 L10.2,11.8 L11.7,13.3 M13.8,11.8 V16.5 M12.3,15 L13.8,16.5 L15.3,15")));
            }
            /// <summary>
            /// The overlay is a single diagonal from (3.5,4.5) to (20.5,21).
            /// </summary>
            public static object Build_28(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M7,18.5 H17.5 A4,4 0 0 0 18,10.5 A6,6 0 0 0 6.5,9.5 A4.5,4.5 0 0 0 7,18.5 Z M3.5,4.5 L20.5,21")));
            }
            /// <summary>
            /// The overlay is a vertical from y 11.5 to 14.2 and, below it, a segment only 0.2
            /// long, the same short form used in Build_17.
            /// </summary>
            public static object Build_29(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M7,18.5 H17.5 A4,4 0 0 0 18,10.5 A6,6 0 0 0 6.5,9.5 A4.5,4.5 0 0 0 7,18.5 Z M12,11.5 V14.2 M12,16.3 V16.5")));
            }
            /// <summary>
            /// The outer arcs (radius 9.5) and inner arcs (radius 6.6) all centre on (12,12). At
            /// (9.86,2.74), dx 2.14 and dy 9.26 give √90.33 ≈ 9.5; at (14.37,5.84), dx 2.37 and dy
            /// 6.16 give √43.57 ≈ 6.6. Six outer arcs alternate with six inner ones, joined by
            /// straight sides, and a circle of radius 3 sits at the centre. A moved point has to
            /// stay on its circle.
            /// </summary>
            public static object Build_30(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M9.63,5.84 L9.86,2.74 A9.5,9.5 0 0 1 14.14,2.74 L14.37,5.84 A6.6,6.6 0 0 1 16.15,6.87 L18.95,5.52 A9.5,9.5 0 0 1 21.08,9.22 L18.52,10.97 A6.6,6.6 0 0 1 18.52,13.03 L21.08,14.78 A9.5,9.5 0 0 1 18.95,18.48 L16.15,17.13 A6.6,6.6 0 0 1 14.37,18.16 L14.14,21.26 A9.5,9.5 0 0 1 9.86,21.26 L9.63,18.16 A6.6,6.6 0 0 1 7.85,17.13 L5.05,18.48 A9.5,9.5 0 0 1 2.92,14.78 L5.48,13.03 A6.6,6.6 0 0 1 5.48,10.97 L2.92,9.22 A9.5,9.5 0 0 1 5.05,5.52 L7.85,6.87 A6.6,6.6 0 0 1 9.63,5.84 Z M9,12 a3,3 0 1,0 6,0 a3,3 0 1,0 -6,0")));
            }
            /// <summary>
            /// A chevron 10 wide and 5 tall with its vertex at (12,15). Build_41 and Build_42 turn
            /// the same shape on its side, with the vertex at x 9 and x 15.
            /// </summary>
            public static object Build_31(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M7,10 L12,15 L17,10")));
            }
            public static object Build_32(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M5,4.5 H19 A1.5,1.5 0 0 1 20.5,6 V18 A1.5,1.5 0 0 1 19,19.5 H5 A1.5,1.5 0 0 1 3.5,18 V6 A1.5,1.5 0 0 1 5,4.5 Z M3.5,9.5 H20.5 M3.5,14.5 H20.5 M9.5,9.5 V19.5")));
            }
            /// <summary>
            /// Circles of radius 1.75 at x 7.25 and y 6, 12 and 18. Each connector runs from one
            /// circle's bottom to the next circle's top: 6 + 1.75 = 7.75 down to 12 - 1.75 = 10.25.
            /// The lines start at x 12, and the middle one is 2 shorter.
            /// </summary>
            public static object Build_33(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M5.5,6 a1.75,1.75 0 1,0 3.5,0 a1.75,1.75 0 1,0 -3.5,0 M5.5,12 a1.75,1.75 0 1,0 3.5,0 a1.75,1.75 0 1,0 -3.5,0 M5.5,18 a1.75,1.75 0 1,0 3.5,0 a1.75,1.75 0 1,0 -3.5,0 M7.25,7.75 V10.25 M7.25,13.75 V16.25 M12,6 H19.5 M12,12 H17.5 M12,18 H19.5")));
            }
            /// <summary>
            /// Bars at y 3.5 and 20.5 and two curve pairs, mirrored about x = 12, that meet at
            /// (12,12), plus a short bar at y 18.5.
            /// </summary>
            public static object Build_34(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M6,3.5 H18 M6,20.5 H18 M7.5,3.5 C7.5,8 12,9.5 12,12 C12,14.5 7.5,16 7.5,20.5 M16.5,3.5 C16.5,8 12,9.5 12,12 C12,14.5 16.5,16 16.5,20.5 M9.5,18.5 H14.5")));
            }
            /// <summary>
            /// a3,7 arcs draw an ellipse 6 wide and 14 tall from (10.5,3.5) to (10.5,17.5), inside
            /// a circle of radius 7 around (10.5,10.5).
            /// </summary>
            public static object Build_35(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M3.5,10.5 a7,7 0 1,0 14,0 a7,7 0 1,0 -14,0 M3.5,10.5 H17.5 M10.5,3.5 a3,7 0 0,1 0,14 a3,7 0 0,1 0,-14 M15.5,15.5 L20.5,20.5")));
            }
            /// <summary>
            /// The relative m-1.2,0 after M8,8 moves the start to (6.8,8), so the two arcs of
            /// radius 1.2 centre the circle on (8,8).
            /// </summary>
            public static object Build_36(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M3.5,4.5 V11 L13,20.5 L20.5,13 L11,3.5 H4.5 Z M8,8 m-1.2,0 a1.2,1.2 0 1 0 2.4,0 a1.2,1.2 0 1 0 -2.4,0")));
            }
            /// <summary>
            /// A circle of radius 9 around (12,12), its horizontal diameter, and an ellipse 8 wide
            /// and 18 tall with the same centre.
            /// </summary>
            public static object Build_37(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M3,12 a9,9 0 1,0 18,0 a9,9 0 1,0 -18,0 M3,12 H21 M12,3 a4,9 0 0,1 0,18 a4,9 0 0,1 0,-18")));
            }
            /// <summary>
            /// Three open polylines: a roof peaking at (12,4), walls from y 9 to 20, and an opening
            /// from x 10 to 14 that rises to y 14.5.
            /// </summary>
            public static object Build_38(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M4,11 L12,4 L20,11 M6.5,9 L6.5,20 L17.5,20 L17.5,9 M10,20 L10,14.5 L14,14.5 L14,20")));
            }
            /// <summary>
            /// Circles of radius 2.5 around (6.5,7) and (6.5,17), with lines at the same heights
            /// running from x 12 to 20.
            /// </summary>
            public static object Build_39(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M4,7 a2.5,2.5 0 1,0 5,0 a2.5,2.5 0 1,0 -5,0 M4,17 a2.5,2.5 0 1,0 5,0 a2.5,2.5 0 1,0 -5,0 M12,7 L20,7 M12,17 L20,17")));
            }
            /// <summary>
            /// A closed polygon of ten vertices that alternate between far points such as (12,3.5)
            /// and near points such as (14.6,8.8), mirrored about x = 12.
            /// </summary>
            public static object Build_40(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M12,3.5 L14.6,8.8 L20.4,9.6 L16.2,13.7 L17.2,19.5 L12,16.8 L6.8,19.5 L7.8,13.7 L3.6,9.6 L9.4,8.8 Z")));
            }
            public static object Build_41(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M14,7 L9,12 L14,17")));
            }
            public static object Build_42(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M10,7 L15,12 L10,17")));
            }
            /// <summary>
            /// Two chevrons on x = 12 with tips at y 4 and y 20, pointing away from each other.
            /// Build_44 keeps the same ends but moves the tips to 9 and 15, so they point toward
            /// each other.
            /// </summary>
            public static object Build_43(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M7,9 L12,4 L17,9 M7,15 L12,20 L17,15")));
            }
            public static object Build_44(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M7,4 L12,9 L17,4 M7,20 L12,15 L17,20")));
            }
            /// <summary>
            /// Two 14-unit segments crossing at (12,12). Build_46 keeps only the horizontal one,
            /// and Build_49 draws 10-unit diagonals through the same point.
            /// </summary>
            public static object Build_45(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M12,5 V19 M5,12 H19")));
            }
            public static object Build_46(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M5,12 H19")));
            }
            /// <summary>
            /// One polyline through (5,12.5), (10,17.5) and (19,7).
            /// </summary>
            public static object Build_47(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M5,12.5 L10,17.5 L19,7")));
            }
            /// <summary>
            /// A closed outline with corner radius 1, in which the top edge steps from (11.5,8)
            /// down to (9.5,5.5).
            /// </summary>
            public static object Build_48(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M3.5,7 V18 A1,1 0 0 0 4.5,19 H19.5 A1,1 0 0 0 20.5,18 V9 A1,1 0 0 0 19.5,8 H11.5 L9.5,5.5 H4.5 A1,1 0 0 0 3.5,6.5 Z")));
            }
            public static object Build_49(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M7,7 L17,17 M17,7 L7,17")));
            }
            /// <summary>
            /// A shaft from y 3.5 to 14.5 with its head at 14.5, above an open tray from y 15.5 to
            /// 20. Build_51 keeps the tray and reverses the shaft, so the head sits at y 3.5.
            /// </summary>
            public static object Build_50(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M12,3.5 V14.5 M7.5,10 L12,14.5 L16.5,10 M4.5,15.5 V18.5 A1.5,1.5 0 0 0 6,20 H18 A1.5,1.5 0 0 0 19.5,18.5 V15.5")));
            }
            public static object Build_51(System.IServiceProvider a)
            {
                XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> b = CreateContext(a);
                return ((object)(Avalonia.Media.StreamGeometry.Parse("M12,14.5 V3.5 M7.5,8 L12,3.5 L16.5,8 M4.5,15.5 V18.5 A1.5,1.5 0 0 0 6,20 H18 A1.5,1.5 0 0 0 19.5,18.5 V15.5")));
            }
        }
    }
}
#pragma warning restore 1591, 169, 414, 219
