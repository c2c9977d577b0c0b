/*
 * Lists DirectShow devices and the video modes a capture device offers. The four Get methods each
 * fill a caller-supplied list with the devices of one filter category. GetVideoInputModes builds a
 * temporary filter graph holding the device and queries its capture pin's IAMStreamConfig. It
 * reads every capability into a RevolutionMode. Errors are printed, and the COM objects and the
 * unmanaged buffer are released in finally.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using DirectShowLib;

namespace CameraControl;

public static class DsDeviceHelper
{
    /// <summary>
    /// Appends without clearing the list, so calling it twice on the same list adds every device
    /// again.
    /// </summary>
    public static void GetVideoInputDevices(IList<DsDevice> devices)
    {
        foreach (DsDevice item in DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice))
        {
            devices.Add(item);
        }
    }

    public static void GetVideoCompressors(IList<DsDevice> devices)
    {
        foreach (DsDevice item in DsDevice.GetDevicesOfCat(FilterCategory.VideoCompressorCategory))
        {
            devices.Add(item);
        }
    }

    public static void GetAudioCompressors(IList<DsDevice> devices)
    {
        foreach (DsDevice item in DsDevice.GetDevicesOfCat(FilterCategory.AudioCompressorCategory))
        {
            devices.Add(item);
        }
    }

    public static void GetAudioInputDevices(IList<DsDevice> devices)
    {
        foreach (DsDevice item in DsDevice.GetDevicesOfCat(FilterCategory.AudioInputDevice))
        {
            devices.Add(item);
        }
    }

    /// <summary>
    /// Returns a new list, which is empty or partial if the query fails, because the overload below
    /// catches its own exceptions.
    /// </summary>
    public static List<RevolutionMode> GetVideoInputModes(this DsDevice videoInputdevice)
    {
        List<RevolutionMode> list = new List<RevolutionMode>();
        GetVideoInputModes(videoInputdevice, list);
        return list;
    }

    public static void GetVideoInputModes(this DsDevice videoInputdevice, IList<RevolutionMode> modesRef)
    {
        int cnt;
        int size;
        object comObjIn;
        IBaseFilter sourceFilter = null;
        ICaptureGraphBuilder2 graphBuilder2 = null;
        IFilterGraph2 filterGraph2 = null;
        AMMediaType sourceMediaType = null;
        IAMStreamConfig scc = null;
        IntPtr vsccPtr = IntPtr.Zero;
        try
        {
            graphBuilder2 = (ICaptureGraphBuilder2)new CaptureGraphBuilder2();
            // The filter graph is needed because AddSourceFilterForMoniker creates the device's
            // source filter inside a graph.
            filterGraph2 = (IFilterGraph2)new FilterGraph();
            int num = filterGraph2.AddSourceFilterForMoniker(videoInputdevice.Mon, null, "Video Source", out sourceFilter);
            DsError.ThrowExceptionForHR(num);
            // Looks for IAMStreamConfig on the source filter's capture pin for video.
            num = graphBuilder2.FindInterface(PinCategory.Capture, MediaType.Video, sourceFilter, typeof(IAMStreamConfig).GUID, out comObjIn);
            DsError.ThrowExceptionForHR(num);
            scc = comObjIn as IAMStreamConfig;
            if (scc == null)
            {
                throw new Exception("Failed to get IAMStreamConfig");
            }
            // cnt is the number of capabilities, and size is the byte size of one caps structure,
            // so a single buffer can hold any of them.
            num = scc.GetNumberOfCapabilities(out cnt, out size);
            DsError.ThrowExceptionForHR(num);
            // The buffer is reused for every index and freed in finally.
            vsccPtr = Marshal.AllocCoTaskMem(size);
            for (int i = 0; i < cnt; i++)
            {
                scc.GetStreamCaps(i, out sourceMediaType, vsccPtr);
                VideoInfoHeader videoInfoHeader = (VideoInfoHeader)Marshal.PtrToStructure(sourceMediaType.formatPtr, typeof(VideoInfoHeader));
                VideoStreamConfigCaps videoStreamConfigCaps = (VideoStreamConfigCaps)Marshal.PtrToStructure(vsccPtr, typeof(VideoStreamConfigCaps));
                // MinFrameInterval is in 100-nanosecond units, so 1E7 divided by it gives the
                // highest frame rate; 333333 gives about 30 fps. The AMMediaType is stored in the
                // mode and not freed here.
                modesRef.Add(new RevolutionMode
                {
                    Width = videoInfoHeader.BmiHeader.Width,
                    Height = videoInfoHeader.BmiHeader.Height,
                    Fps = (float)(1E+07 / videoStreamConfigCaps.MinFrameInterval),
                    Standard = videoStreamConfigCaps.VideoStandard.ToString(),
                    Media = sourceMediaType
                });
            }
        }
        catch (Exception ex)
        {
            // Catching here keeps any modes already added in modesRef.
            Console.WriteLine(ex.Message);
        }
        finally
        {
            if (vsccPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(vsccPtr);
            }
            // FinalReleaseComObject drops every wrapper reference at once, so these objects cannot
            // be used after the method returns.
            if (graphBuilder2 != null && Marshal.IsComObject(graphBuilder2))
            {
                Marshal.FinalReleaseComObject(graphBuilder2);
            }
            if (filterGraph2 != null && Marshal.IsComObject(filterGraph2))
            {
                Marshal.FinalReleaseComObject(filterGraph2);
            }
            if (scc != null && Marshal.IsComObject(scc))
            {
                Marshal.FinalReleaseComObject(scc);
            }
        }
    }
}
