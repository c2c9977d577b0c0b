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
        return string.Format(StringTable.Lookup.Get(2142), Width, Height, string.Format(StringTable.Lookup.Get(2174), 1E+07 / Fps));
    }
}
