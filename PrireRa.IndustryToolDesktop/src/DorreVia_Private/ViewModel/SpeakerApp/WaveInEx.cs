/*
 * Subclasses the NAudio WaveIn recorder so that exceptions thrown while the base class handles a
 * wave-in driver callback are caught and do not propagate out of the callback.
 */
using PrireRa.EH216.Device;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using NAudio.Wave;
using System.Windows.Threading;
using System.Timers;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 修改请注意：WaveIn.Callback 使用 GCHandle.FromIntPtr(userData) 居然没有 try{} catch{}，经常抛出异常导致程序崩溃
    /// 那么，重写你自己的 WaveInEx，另外，这些类不要写到同一个文件中。
    /// </summary>
    class WaveInEx : WaveIn
    {
        protected override void Callback(IntPtr waveInHandle, WaveInterop.WaveMessage message, IntPtr userData, WaveHeader waveHeader, IntPtr reserved)
        {
            // The catch is empty, so the failing message or buffer is dropped and the caller gets
            // no notice.
            try
            {
                base.Callback(waveInHandle, message, userData, waveHeader, reserved);
            }
            catch (Exception)
            {
            }

        }
    }
}
