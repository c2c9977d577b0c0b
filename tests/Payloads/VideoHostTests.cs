using System;
using System.Collections.Generic;
using System.IO;
using DorreVia.Tests.Players;
using PrireRa.ImageControl;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;

namespace DorreVia.Tests.Payloads
{
    [Collection("Players")]
    public class VideoHostTests
    {
        private sealed class Recorder
        {
            public readonly List<string> Events = new List<string>();
            public void On<T>(object sender, T e) { lock (Events) Events.Add(typeof(T).Name); }
        }

        [Fact]
        public void InfraredHostStartsTheInfraredPlayerAndReadsItsLines()
        {
            PlayerRun.EnsureDisplay();
            // InfraredCameraPlayerHost is internal to the desktop program, as InfraredCameraControlViewModel2 creates it
            var type = typeof(PrireRaCameraFileItem).Assembly.GetType("PrireRa.IndustryToolDesktop.ViewModel.InfraredCameraPlayerHost");
            var host = (ProcessPlayHostBase)Activator.CreateInstance(type, true);
            var recorder = new Recorder();
            var colorEvent = type.GetEvent("ReportedColorIDAndRecordingStatus");
            colorEvent.AddEventHandler(host, Delegate.CreateDelegate(colorEvent.EventHandlerType, recorder,
                typeof(Recorder).GetMethod("On").MakeGenericMethod(colorEvent.EventHandlerType.GetGenericArguments()[0])));
            host.Playing += (s, e) => { lock (recorder.Events) recorder.Events.Add("Playing"); };
            host.GotFrame += (s, e) => { lock (recorder.Events) recorder.Events.Add("GotFrame"); };
            host.NeededProcessFilename += (s, e) => e.Filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InfraredCameraPlayer.exe");
            host.Init(IntPtr.Zero, new System.Windows.Size(640, 480), 5);
            try
            {
                host.StartProcessAndPlay("ifc://127.0.0.1");
                PlayerRun.WaitFor(() => { lock (recorder.Events) return recorder.Events.Contains("GotFrame"); }, 30);
                lock (recorder.Events)
                {
                    Assert.Contains("ReportedColorIDAndRecordingStatusEventArgs", recorder.Events);
                    Assert.Contains("Playing", recorder.Events);
                }
            }
            finally
            {
                host.Kill();
            }
        }
    }
}
