using DirectShowLib;

namespace CameraControl;

public class RevolutionMode
{
    /// <summary>
    /// px of the image width
    /// </summary>
    public int Width { get; set; }

    /// <summary>
    /// px of the image height
    /// </summary>
    public int Height { get; set; }

    public float Fps { get; set; }

    public string Standard { get; set; }

    internal AMMediaType Media { get; set; }

    public override string ToString()
    {
        return string.Format("{0} x {1} {2}", Width, Height, string.Format("{0:0.##} fps", Fps));
    }
}
