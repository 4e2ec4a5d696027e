/*
 * Declares option enums and a picture-source contract that returns a nullable bitmap for a picture
 * at a requested pixel size; no logic lives here.
 */
using Avalonia.Media.Imaging;
using Solnolio.Core.Records;

namespace Solnolio.UI.Controls;

public enum TreeCardMarker
{
    None, Parents, Partners
}

public enum ChartKind
{
    Columns,
    Lines
}

public enum MotionKind
{
    None, Fade, Left, Right, Up, Down, Pop 
}

public enum PanelSide
{
    Fill, Left, Right
}

public interface ITreePictureSource
{
    Bitmap? Get(PersonPicture picture, int pixels);

    void FrameDrawn();

    event EventHandler? Loaded;
}
