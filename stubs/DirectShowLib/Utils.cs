// Stand-in for DirectShowLib (the .NET wrapper of Windows DirectShow): device enumeration, pin lookup and
// helpers. The only device is one stand-in camera (StandInCamera); there are no compressors or audio inputs.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public class DsDevice
    {
        public string Name { get; }

        public IMoniker Mon { get; }

        private DsDevice(string name, IMoniker mon) { Name = name; Mon = mon; }

        public static DsDevice[] GetDevicesOfCat(Guid FilterCategory)
        {
            return FilterCategory == DirectShowLib.FilterCategory.VideoInputDevice
                ? new[] { new DsDevice("Stand-in Camera", new DeviceMoniker()) }
                : new DsDevice[0];
        }

        private class DeviceMoniker : IMoniker
        {
            public void BindToObject(IBindCtx pbc, IMoniker pmkToLeft, ref Guid riidResult, out object ppvResult)
            {
                ppvResult = new StandInCamera();
            }
        }
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
        }
    }

    public static class DsFindPin
    {
        public static IPin ByDirection(IBaseFilter vSource, PinDirection vDir, int iIndex)
            => ((FilterBase)vSource).Pins.Where(p => p.Direction == vDir).ElementAtOrDefault(iIndex);

        public static IPin ByName(IBaseFilter vSource, string vPinName)
            => ((FilterBase)vSource).Pins.FirstOrDefault(p => p.Name == vPinName);

        public static IPin ByCategory(IBaseFilter vSource, Guid PinCategory, int iIndex)
            => ((FilterBase)vSource).Pins.Where(p => p.Category == PinCategory).ElementAtOrDefault(iIndex);
    }

    public static class DsUtils
    {
        public static void FreeAMMediaType(AMMediaType mt)
        {
            if (mt.formatPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(mt.formatPtr);
                mt.formatPtr = IntPtr.Zero;
            }
            mt.formatSize = 0;
        }

        // Copies type and format block of from into to (the format block is newly allocated).
        internal static AMMediaType CopyTo(AMMediaType from, AMMediaType to)
        {
            to.majorType = from.majorType;
            to.subType = from.subType;
            to.formatType = from.formatType;
            to.formatSize = from.formatSize;
            to.formatPtr = IntPtr.Zero;
            if (from.formatPtr != IntPtr.Zero)
            {
                var bytes = new byte[from.formatSize];
                Marshal.Copy(from.formatPtr, bytes, 0, bytes.Length);
                to.formatPtr = Marshal.AllocCoTaskMem(bytes.Length);
                Marshal.Copy(bytes, 0, to.formatPtr, bytes.Length);
            }
            return to;
        }

        internal static VideoInfoHeader VideoInfo(AMMediaType mt)
            => (VideoInfoHeader)Marshal.PtrToStructure(mt.formatPtr, typeof(VideoInfoHeader));
    }
}
