/*
 * Hooks a WPF window's message loop for device notifications and turns them into
 * USBDriveStateChanged events for removable drives and port devices. Every raised event is also
 * sent through the MvvmLight Messenger by the handler added in the constructor. InitHwdSource must
 * run before any notification can be seen, and ReleaseHwdSource detaches the hook. WndProc reads a
 * common header and then either decodes a drive-letter bitmask with GetAllDrivesFromMask, checked
 * against DriveInfo, or reads a port name in RaiseGotOrLostUsb2ComDevice.
 * ManualRaiseGotAllRemovableDives reports drives already attached, using the same "X:\" name form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public class USBPluginMonitor
    {
        #region Win32API

        /// <summary>
        /// Header read first from every notification's lParam; only dbch_devicetype is inspected to
        /// decide how the rest is read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct DEV_BROADCAST_HDR
        {
            public uint dbch_size;
            public uint dbch_devicetype;
            public uint dbch_reserved;
        }

        /// <summary>
        /// Only its size is used: it gives the byte offset (three uints, 12 bytes) at which the
        /// port name string starts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        protected struct DEV_BROADCAST_PORT_Fixed
        {
            public uint dbcp_size;
            public uint dbcp_devicetype;
            public uint dbcp_reserved;
        }

        /// <summary>
        /// dbcv_unitmask holds one bit per drive letter, with bit 0 for A.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_VOLUME
        {
            public int dbcv_size;
            public int dbcv_devicetype;
            public int dbcv_reserved;
            public int dbcv_unitmask;
        }

        #endregion

        /// <summary>
        /// Set by InitHwdSource; it stays null when the window has no HwndSource, and then no hook
        /// is ever added.
        /// </summary>
        private HwndSource hwndSource;

        public event EventHandler<USBDriveStateChangedEventArgs> USBDriveStateChanged;

        public USBPluginMonitor()
        {
            // the settings, connection and firmware-update view models listen on the Messenger
            USBDriveStateChanged += (s, e) => GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(e);
        }

        /// <summary>
        /// Walks WMI from each disk whose MediaType is "Removable Media" to its partitions and then
        /// their logical disks, raising one Arrival per drive letter, so a disk with several
        /// partitions yields several events. Any exception ends the walk, leaves events already
        /// raised in place, and is logged.
        /// </summary>
        public void ManualRaiseGotAllRemovableDives()
        {
            try
            {
                using (var dMgr = new ManagementClass("Win32_DiskDrive"))
                {
                    var pdisks = dMgr.GetInstances();

                    if (pdisks != null)
                    {
                        foreach (ManagementObject pdisk in pdisks)
                        {
                            if (pdisk.Properties["MediaType"].Value.ToString() == "Removable Media")
                            {
                                foreach (var part in pdisk.GetRelated("Win32_DiskPartition"))
                                {
                                    foreach (var logic in ((ManagementObject)part).GetRelated("Win32_LogicalDisk"))
                                    {
                                        // Name looks like "E:", so a backslash is appended to
                                        // match the "E:\" form built by GetAllDrivesFromMask.
                                        var d = logic.Properties["Name"].Value.ToString(); //盘符
                                        USBDriveStateChanged?.Invoke(this,
                                            new USBDriveStateChangedEventArgs
                                            {
                                                DeviceType = DeviceType.UsbStorage, Name = d + "\\", ChangedType = DeviceChangedType.Arrival
                                            });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.MainLog.Error(e);
            }
        }

        /// <summary>
        /// PresentationSource.FromVisual returns null for a window that is not yet connected to a
        /// source, so call this after the window has been shown.
        /// </summary>
        public void InitHwdSource(Window window)
        {
            hwndSource = PresentationSource.FromVisual(window) as HwndSource;
            hwndSource?.AddHook(WndProc);
        }

        public void ReleaseHwdSource()
        {
            // Only the hook is removed; the field keeps its reference to the source.
            hwndSource?.RemoveHook(WndProc);
        }

        /// <summary>
        /// handle is never set and IntPtr.Zero is always returned, so the message still reaches
        /// other hooks and default processing; any exception while reading lParam is swallowed.
        /// </summary>
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handle)
        {
            try
            {
                if (msg == 0x0219)
                {
                    var vol = wParam.ToInt32();
                    switch (vol)
                    {
                        // Arrival: the header type picks either a port device (3) or a volume (2).
                        case 0x8000:
                            var hdrv = (DEV_BROADCAST_HDR) Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_HDR));
                            if (hdrv.dbch_devicetype == 0x00000003)
                            {
                                RaiseGotOrLostUsb2ComDevice(lParam, DeviceChangedType.Arrival);
                            }
                            else if(hdrv.dbch_devicetype == 0x00000002)
                            {
                                var vtype = (DEV_BROADCAST_VOLUME) Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_VOLUME));

                                var drvors = GetAllDrivesFromMask(vtype.dbcv_unitmask);
                                // Only drives that are removable and ready at this moment are
                                // reported, so a letter from the mask that is not ready or not
                                // removable is skipped. GetDrives runs once, and the Where filter
                                // is re-run by each Any.
                                var currentDrvInfo = DriveInfo.GetDrives().Where(x => x.DriveType == DriveType.Removable && x.IsReady);

                                foreach (var driveName in drvors)
                                {
                                    if (currentDrvInfo.Any(x=>x.Name == driveName))
                                    {
                                        USBDriveStateChanged?.Invoke(this, new USBDriveStateChangedEventArgs { DeviceType = DeviceType.UsbStorage, Name = driveName , ChangedType = DeviceChangedType.Arrival});
                                    }  
                                }
                            }
                            break;
                        case 0x8004:
                            var hdrv1 = (DEV_BROADCAST_HDR)Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_HDR));
                            if (hdrv1.dbch_devicetype == 0x00000003)
                            {
                                RaiseGotOrLostUsb2ComDevice(lParam, DeviceChangedType.RevmoveComplete);
                            }
                            else if(hdrv1.dbch_devicetype == 0x00000002)
                            {
                                var vtype = (DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_VOLUME));
                                var drvors = GetAllDrivesFromMask(vtype.dbcv_unitmask);
                                // Removal has no IsReady filter: a letter from the mask is
                                // reported only when it is no longer listed as a removable drive
                                // at all.
                                var currentDrvInfo = DriveInfo.GetDrives().Where(x => x.DriveType == DriveType.Removable);

                                foreach (var driveName in drvors)
                                {

                                    if (!currentDrvInfo.Any(x=>x.Name == driveName))
                                    {
                                        USBDriveStateChanged?.Invoke(this, new USBDriveStateChangedEventArgs { DeviceType = DeviceType.UsbStorage, Name = driveName, ChangedType = DeviceChangedType.RevmoveComplete });
                                    }
                                    
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Bit i maps to letter 65+i ('A'+i). For example, mask 0x14 (binary 10100) yields "C:\"
        /// and "E:\". Only the low 26 bits are read.
        /// </summary>
        private IEnumerable<string> GetAllDrivesFromMask(int unitmask)
        {
            for (var i = 0; i < 26; i++)
            {
                if ((unitmask & 0x01) > 0)
                {
                    yield return ((char)(i + 65)).ToString() + @":\";
                }
                unitmask >>= 1;
            }
        }

        private void RaiseGotOrLostUsb2ComDevice(IntPtr lParam, DeviceChangedType changedType)
        {
            // The port name is a null-terminated UTF-16 string right after the 12-byte fixed
            // header. The pointer is taken as 64-bit or 32-bit to match the process before the
            // offset is added.
            var portName = Marshal.PtrToStringUni((IntPtr)(((Environment.Is64BitProcess ? lParam.ToInt64() : lParam.ToInt32()) + Marshal.SizeOf(typeof(DEV_BROADCAST_PORT_Fixed)))));

            LogHelper.MainLog.Debug($"取到设备字符串 {portName}  {changedType}");
            // Name here is the raw port string, not a drive path, so listeners must check
            // DeviceType before using it.
            this.USBDriveStateChanged?.Invoke(this, new USBDriveStateChangedEventArgs { DeviceType = DeviceType.UsbToPort, Name = portName , ChangedType = changedType});
        }



    }
}
