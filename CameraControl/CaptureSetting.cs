/*
 * Holds one capture configuration: the chosen DirectShow video and audio input devices and
 * compressors, a video mode, and a bit depth that defaults to 24.
 */
using DirectShowLib;

namespace CameraControl;

public class CaptureSetting
{
    public DsDevice VideoInputDevice { get; set; }

    public RevolutionMode Mode { get; set; }

    public DsDevice VideoCompressor { get; set; }

    public DsDevice AudioInputDevice { get; set; }

    public DsDevice AudioCompressor { get; set; }

    public short Bpp { get; set; } = 24;

}
