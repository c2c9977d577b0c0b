/*
 * Event data for one frame: an image, a raw pointer, the source size and the buffer length.
 */
using System;
using System.Drawing;

namespace CameraControl;

public class FrameEventArgs : EventArgs
{
    public Image Image{ get; set; }

    public IntPtr BitmapIntptr{ get; set; }

    public Size VideoSourcSize{ get; set; }

    public int BufferLen{ get; set; }
}
