using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Markup.Xaml;
using Avalonia.Platform;
using Avalonia.Styling;
using System;
using System.IO;

namespace Solnolio.UI.Views;

/// <summary>
/// Displays a single image (zoomable + pannable) or plays a video with native
/// media controls. Auto-detects type from the URL extension; pass
/// <see cref="MediaType"/> explicitly to force one.
///
/// In image mode:
/// - Scroll wheel zooms (1x..6x) about the cursor
/// - Left-drag pans
/// - Double-click resets
///
/// In video mode, a fullscreen-toggle button is piped into the player via
/// <see cref="VideoPlayer.SetAdditionalContent"/> so the user can flip the
/// video between embedded and full-window without losing playback.
/// </summary>
public partial class MediaViewerView : UserControl
{
    private readonly MediaType _type;
    private bool _isFullscreen;
    private Border? _fullscreenHost;        // overlay rendered on top of the whole window

    private readonly ScaleTransform _scale = new(1, 1);
    private readonly TranslateTransform _translate = new(0, 0);

    private double _zoom = 1.0;
    private Point _panStart;
    private double _panStartX, _panStartY;
    private bool _isPanning;

    private const double MinZoom = 1.0;
    private const double MaxZoom = 6.0;

    public MediaViewerView(string url, MediaType type = MediaType.Auto)
    {
        InitializeComponent();

        _type = type == MediaType.Auto ? DetectType(url) : type;

        switch (_type)
        {
            case MediaType.Image:
                BuildZoomablePanImage(url);
                break;
            case MediaType.Video:
                BuildVideoPlayer(url);
                break;
        }

        // Focus on attach lets the view receive KeyDown, so Escape works without a click first.
        AttachedToVisualTree += (_, _) => Focus();
        // Esc exits fullscreen. Only meaningful in fullscreen so we don't
        // hijack Esc on an embedded control whose parent might want it.
        KeyDown += OnRootKeyDown;
    }

    /// <summary>Esc drops fullscreen. Any other key is ignored.</summary>
    private void OnRootKeyDown(object? sender, KeyEventArgs e)
    {
        // Escape is handled only in fullscreen. Otherwise it goes on to parent controls.
        if (e.Key == Key.Escape && _isFullscreen)
        {
            ToggleFullscreen();
            e.Handled = true;
        }
    }

    // -- Image mode --

    private void BuildZoomablePanImage(string url)
    {
        // AssetLoader opens the URI as an application asset, so the URL has to name one.
        var img = new Image { Source = new Bitmap(AssetLoader.Open(new Uri(url))), Stretch = Stretch.Uniform };

        // TransformGroup: Scale, then Translate.
        var tg = new TransformGroup();
        // Scale is added before translate, so the translate is in screen units and is not
        // multiplied by the zoom.
        tg.Children.Add(_scale);
        tg.Children.Add(_translate);

        img.Classes.Add("pannable");
        img.RenderTransform = tg;
        // Centre origin is the c in the wheel formula. Changing it breaks the cursor pinning.
        img.RenderTransformOrigin = new RelativePoint(0.5, 0.5, RelativeUnit.Relative);

        ImageHost.Children.Add(img);

        // Tunnel routing lets the host see the wheel before the image does, so it handles the
        // wheel wherever the image sits.
        ImageHost.AddHandler(PointerWheelChangedEvent, OnWheel, RoutingStrategies.Tunnel);
        ImageHost.PointerPressed += OnPanStart;
        ImageHost.PointerMoved += OnPanMove;
        ImageHost.PointerReleased += OnPanEnd;
        ImageHost.DoubleTapped += (_, _) => ResetView();
        
        // Fit the image once `img.Bounds` resolves (Stretch + sizing pass).
        EventHandler<SizeChangedEventArgs>? fitOnce = null;
        fitOnce = (_, _) =>
        {
            var b = img.Bounds;
            // Before layout the bounds are zero and a fit would divide by zero, so the handler
            // waits for the first real size. It then unsubscribes itself, so later resizes never
            // override the user's zoom.
            if (b.Width <= 0 || b.Height <= 0) return;
            img.SizeChanged -= fitOnce;
            FitToView();
        };
        img.SizeChanged += fitOnce;
    }

    private void OnWheel(object? sender, PointerWheelEventArgs e)
    {
        var delta = e.Delta.Y > 0 ? 1.15 : 1.0 / 1.15;
        var newZoom = Math.Clamp(_zoom * delta, MinZoom, MaxZoom);
        // At either zoom limit the clamp leaves the zoom unchanged, so this returns without
        // marking the event handled and the wheel event keeps routing.
        if (Math.Abs(newZoom - _zoom) < 0.0001)
            return;

        // Keep the pixel under the cursor pinned to where it was on screen.
        // With the origin at the centre c: screen = c + translate + zoom * (local - c).
        // Solve for the new translate given newZoom, then update zoom and
        // translate together.
        var img = ImageHost.Children.Count > 0 ? ImageHost.Children[0] as Image : null;
        if (img is null) return;

        var hw = img.Bounds.Width / 2;
        var hh = img.Bounds.Height / 2;
        var p = e.GetPosition(ImageHost);

        // Solves screen = c + translate + zoom * (local - c) for the new translate so the point
        // under the cursor stays put. Example: half-width 200, cursor X 300, translate 0, zoom 1
        // to 1.15 gives 100 - 1.15 * 100 = -15, and the pixel 100 right of centre still lands at
        // 300.
        var newTx = p.X - hw - newZoom * (p.X - hw - _translate.X) / _zoom;
        var newTy = p.Y - hh - newZoom * (p.Y - hh - _translate.Y) / _zoom;

        _zoom = newZoom;
        _scale.ScaleX = _scale.ScaleY = newZoom;
        _translate.X = newTx;
        _translate.Y = newTy;
        e.Handled = true;
    }

    private void OnPanStart(object? sender, PointerPressedEventArgs e)
    {
        // Panning starts only when zoomed in. The small margin absorbs floating-point drift around
        // 1.
        if (_zoom <= 1.0001) return;
        _isPanning = true;
        _panStart = e.GetPosition(ImageHost);
        _panStartX = _translate.X;
        _panStartY = _translate.Y;
        // Capture keeps move and release events coming to the host while the pointer is outside
        // it.
        e.Pointer.Capture(ImageHost);
    }

    private void OnPanMove(object? sender, PointerEventArgs e)
    {
        if (!_isPanning) return;
        var p   = e.GetPosition(ImageHost);
        var img = ImageHost.Children.Count > 0 ? ImageHost.Children[0] as Image : null;
        if (img is null) return;

        var dx = p.X - _panStart.X;
        var dy = p.Y - _panStart.Y;

        // The offset is measured from the translate captured at press, not added step by step, so
        // missed moves cause no drift.
        _translate.X = _panStartX + dx;
        _translate.Y = _panStartY + dy;
    }

    private void OnPanEnd(object? sender, PointerReleasedEventArgs e)
    {
        _isPanning = false;
        e.Pointer.Capture(null);
    }

    /// <summary>Reset zoom + pan back to the unzoomed view.</summary>
    public void ResetView()
    {
        _zoom = 1.0;
        _scale.ScaleX = _scale.ScaleY = 1;
        _translate.X = 0;
        _translate.Y = 0;
    }

    /// <summary>Zoom so the entire image fits inside the viewport. Used on
    ///  initial load.</summary>
    public void FitToView()
    {
        if (ImageHost.Children.Count == 0)
        {
            ResetView();
            return;
        }
        var img = ImageHost.Children[0] as Image;
        var b = img?.Bounds ?? default;
        var vw = ImageHost.Bounds.Width;
        var vh = ImageHost.Bounds.Height;
        // Any zero size, from the image or the host, falls back to the plain unzoomed view instead
        // of producing an infinite or NaN scale.
        if (b.Width <= 0 || b.Height <= 0 || vw <= 0 || vh <= 0)
        {
            ResetView();
            return;
        }
        // Picks the tighter axis so the whole image fits. Example: viewport 800x600, image 400x400
        // gives min(2, 1.5) = 1.5.
        var fitZoom = Math.Min(vw / b.Width, vh / b.Height);
        // Clamping to MinZoom means a fit never scales below 1.
        _zoom = Math.Clamp(fitZoom, MinZoom, MaxZoom);
        _scale.ScaleX = _scale.ScaleY = _zoom;
        _translate.X = 0;
        _translate.Y = 0;
    }

    // -- Video mode --

    private void BuildVideoPlayer(string url)
    {
        var videoPlayer = new VideoPlayer
        {
            Source = new Uri(url),
            AutoPlay = false,
            Stretch = Stretch.Uniform,
            ShowFullscreenButton = false,   // we provide our own
            ControlThemeResource = new Uri(
                "avares://Avalonia.Controls.Avalonia.Controls/Controls/Themes/Default.xaml"
            ),
        };
        // Player controls hide after 1 second idle.
        videoPlayer.Styles.Add(new Style(x => x.OfType<VideoPlayerOverlay>())
        {
            Setters = { new Setter(VideoPlayerOverlay.IdleHideDelayProperty,
                TimeSpan.FromSeconds(1)) }
        });
        // Raises the play button's descendants above the video surface.
        videoPlayer.Styles.Add(new Style(x => x.OfType<VideoPlayer>()
                .Descendant()
                .PropertyEquals(VideoPlayer.ShowPlayButtonProperty, true))
        {
            Setters = { new Setter(Panel.ZIndexProperty, 2000) }
        });

        // Fullscreen toggle. The icon shows 'Maximize' when fullscreen is
        // OFF (click expands) and 'Minimize' when ON (click collapses).
        var fullscreenButton = new Button
        {
            Classes = { "MediaTransportControls" },
            Content = new FluentIcon
            {
                Icon = FluentIconKind.Maximize,
                IconSize = 18,
            },
        };
        // The tooltip text stays the same in both states, since it describes the toggle and not
        // its direction.
        ToolTip.SetTip(fullscreenButton, "Toggle fullscreen");
        fullscreenButton.Click += (_, _) => ToggleFullscreen();

        // SetAdditionalContent requires a Panel.
        var addContent = new StackPanel();
        addContent.Children.Add(fullscreenButton);
        videoPlayer.SetAdditionalContent(addContent);
        // The wrapper and button are kept so the toggle can move the button between this wrapper
        // and the bound control bar.
        _addContent = addContent;
        _addContentParent = fullscreenButton;

        VideoHost.Children.Add(videoPlayer);
        // Set last, after the player is in the visual tree. BindVideo can replace it.
        _player = videoPlayer;
    }

    private VideoPlayer? _player;

    /// <summary>Provides the video player.</summary>
    public void BindVideo(VideoPlayer player)
    {
        _player = player;
    }

    /// <summary>Hands the player the local path of the downloaded video.</summary>
    public void BeginLoad(string localPath)
    {
        // Does nothing until a player exists, from video mode or BindVideo.
        if (_player is not null)
            _player.Source = new Uri(localPath);
    }

    // -- Overlay toggle ---------------------------------------------------

    private void ToggleFullscreen()
    {
        // The flag flips first, so every branch below reads the target state.
        _isFullscreen = !_isFullscreen;

        // 1. Pull the fullscreen button out of whichever panel currently
        //    holds it, so we can push it somewhere new.
        var content = _addContentParent;
        // The button is detached from whichever panel holds it, so the later Add calls never find
        // it still parented.
        if (content is not null)
            (content.Parent as Panel)?.Children.Remove(content);

        if (_isFullscreen)
        {
            // 2. Detach the player from the embedded host stack.
            VideoHost.Children.Clear();
            // 3. Re-host the player inside a fullscreen Border.
            _fullscreenHost ??= new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(255, 10, 0, 20)),
            };
            // The player is reparented into the overlay border.
            _fullscreenHost.Child = _player;

            // ZIndex keeps the overlay above the inline video host.
            _fullscreenHost.ZIndex = int.MaxValue;
            // Host is resolved on this view, so this relies on the control having been built with
            // that name.
            Host.Children.Add(_fullscreenHost);

            // 4. Re-parent the fullscreen button to the bound control-bar
            //    panel and switch icons.
            if (content is not null)
            {
                // Icon shows the action a click will take: Minimize while fullscreen.
                if (content.Content is FluentIcon fi) fi.Icon = FluentIconKind.Minimize;
                if (_additionalContentHost is not null)
                    _additionalContentHost.Children.Add(content);
            }
        }
        else
        {
            // 5. Detach from fullscreen Border and put back inline.
            if (_fullscreenHost is not null)
            {
                _fullscreenHost.Child = null;
                Host.Children.Remove(_fullscreenHost);
            }
            // The player is put back inline only while a player with a source exists. Otherwise it
            // stays detached from the border.
            if (_player is not null && _player.Source is not null)
            {
                
                // 6. Re-add the player to embedded host.
                VideoHost.Children.Clear();
                VideoHost.Children.Add(_player);

                // 7. Move the button back to the player's own additional
                //    content slot and switch icons.
                if (content is not null)
                {
                    // Maximize again once inline, matching the next click's effect.
                    if (content.Content is FluentIcon fi) fi.Icon = FluentIconKind.Maximize;
                    _addContentParent = content;
                    if (_addContent is not null)
                    {
                        _addContent.Children.Add(content);
                        // Re-registers the wrapper panel with the player after the button is back
                        // inside it.
                        _player.SetAdditionalContent(_addContent);
                    }
                }
            }
        }
    }

    /// <summary>Binds the control-bar panel that receives the fullscreen
    ///  button while fullscreen. When the user toggles back, the button
    ///  goes back on the player.</summary>
    public void BindFullscreenAnchor(StackPanel controlBar)
    {
        // The panel is stored even outside fullscreen so the next toggle into fullscreen can use
        // it.
        _additionalContentHost = controlBar;
        // If we're already in fullscreen, move the button to its new home.
        if (_isFullscreen && _addContentParent is not null)
            BindFullscreenAnchorAfterLoad(_addContentParent);
    }

    /// <summary>Like BindFullscreenAnchor but a no-op outside fullscreen.
    ///  In fullscreen it moves the button onto the bound panel.</summary>
    public void BindFullscreenAnchorAfterLoad(Button? button)
    {
        // Outside fullscreen the button stays on the player, so nothing moves.
        if (!_isFullscreen) return;
        // If the button lost its parent, attach it to the bound panel.
        if (button is not null && button.Parent is null && _additionalContentHost is not null)
        {
            // A button with no parent is added directly, with nothing to remove first.
            _additionalContentHost.Children.Add(button);
            return;
        }
        if (button is null) return;
        // The button is taken out of any other stack panel first, because a control can have only
        // one parent.
        if (button.Parent is StackPanel current && current != _additionalContentHost)
            current.Children.Remove(button);
        if (_additionalContentHost is not null && button.Parent != _additionalContentHost)
            _additionalContentHost.Children.Add(button);
    }

    /// <summary>True while the user is in the fullscreen overlay. Callers
    ///  use this to drop their own size cap so the view can fill the
    ///  entire window.</summary>
    public bool IsFullscreen => _isFullscreen;

    // -- Helpers --

    private StackPanel? _additionalContentHost = null;

    // Referenced by the toggle so it can move the button between panels.
    private Button? _addContentParent;
    private StackPanel? _addContent;         // the StackPanel wrapper SetAdditionalContent requires

    private static MediaType DetectType(string url)
    {
        var ext = Path.GetExtension(url)
                      .TrimStart('.')
                      .ToLowerInvariant();
        // Extensions are compared lowercased and without the dot.
        return ext switch
        {
            "png" or "jpg" or "jpeg" or "webp" or "gif" => MediaType.Image,
            "mp4" or "mkv" or "mov" or "webm" or "avi"  => MediaType.Video,
            _                                            => MediaType.Image,  // safe fallback for asset loader
        };
    }
}
