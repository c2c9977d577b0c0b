using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.Payloads
{
    public class LoudSpeakerTests
    {
        // 2.5 s of 8 kHz 16-bit mono PCM
        private static string WriteWav()
        {
            var path = Path.Combine(Path.GetTempPath(), "speaker-" + Guid.NewGuid().ToString("N") + ".wav");
            int data = 8000 * 2 * 5 / 2;
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write("RIFF".ToCharArray()); w.Write(36 + data); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(data); w.Write(new byte[data]);
            }
            return path;
        }

        // the speaker's panel playing a 2.5 s WAV file
        private static void Playing(Action<LoudSpeakerControlViewModel> use, LCAudioConst.CommuncationMode mode = LCAudioConst.CommuncationMode.cUnicast)
        {
            var wav = WriteWav();
            // CopterModel maps the speaker's serial code to this view model (as PrireRaSpeakerControlViewModel)
            var vm = new LoudSpeakerControlViewModel(UiContext.Shared, new EHCopter.LoadDevice { SNCode = "90ea8d29" });
            try
            {
                vm.SelectedPlayMode = mode;
                vm.SelectedPlayItem = new PlayItem { Name = "test", Filename = wav };
                vm.PlayCommand.Execute(null);
                FlightControl.ConnectionTests.WaitFor(() => vm.SelectedPlayItem.IsPlaying, "playing");
                use(vm);
            }
            finally
            {
                File.Delete(wav);
            }
        }

        [Fact]
        public void LoudspeakerPlaysAWavFileThroughTheAudioSdkAndPauses() => Playing(vm =>
        {
            Assert.Equal(2, vm.Duration);
            vm.PauseCommand.Execute(null);
            Assert.True(vm.IsBtnContinueEnabled);
            vm.StopCommand.Execute(null);
            Assert.True(vm.IsStopping);
        });

        [Fact]
        public void LoudspeakerPlaysMulticast() => Playing(vm => vm.StopCommand.Execute(null), LCAudioConst.CommuncationMode.cMulticast);

        // the stand-in SDK's unicast receivers (not an SDK call)
        [DllImport("LCAudioThrDll", EntryPoint = "lc_receivers")]
        private static extern int Receivers(uint[] ips, int max);

        private static uint[] Receivers()
        {
            var ips = new uint[16];
            return ips.Take(Receivers(ips, ips.Length)).ToArray();
        }

        [Fact]
        public void LoudspeakerPlayingUnicastAddsThenDeletesAReceiver() => Playing(vm =>
        {
            vm.ExtendIP = "127.0.0.1";
            vm.UnicastAddIPCommand.Execute(null);
            Assert.Equal(new uint[] { 0x0100007F }, Receivers());
            vm.UnicastDelIPCommand.Execute(null);
            Assert.Empty(Receivers());
            vm.StopCommand.Execute(null);
        });

        [Fact]
        public async Task CopterModelGivesACopterWithoutLoadReportsItsLoudspeaker()
        {
            // copters that report no payload boards get the speaker (CopterModel: "查漏补缺"), at the .12 address
            var model = new CopterModel(UiContext.Shared) { Copter = new PrireRa.Copters.FakeCopter(10, 1) };
            await model.InitLoadControlViewModels(CancellationToken.None);
            var speaker = Assert.IsType<LoudSpeakerControlViewModel>(Assert.Single(model.LoadControlViewModels));
            Assert.Same(speaker, model.SelectedLoadControlViewModel);
            Assert.Equal("192.168.99.12", speaker.IPAddr);
            Assert.True(speaker.IsEnabled);
        }
    }
}
