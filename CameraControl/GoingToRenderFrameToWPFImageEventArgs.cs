/*
 * Event data that carries the target WPF Image control.
 */
using System;
using System.Windows.Controls;

namespace CameraControl;

public class GoingToRenderFrameToWPFImageEventArgs : EventArgs
{
    public Image ImageOfWPFControl{ get; set; }
}
