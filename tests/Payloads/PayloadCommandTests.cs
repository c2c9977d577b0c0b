using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.Payloads
{
    public class PayloadCommandTests
    {
        // The copter the payload view models talk to, its CAN pass-through answered as the payload boards would.
        private sealed class CanCopter : EHCopter
        {
            public readonly List<(byte Cmd, byte[] Data)> Sent = new List<(byte, byte[])>();
            public Func<byte, byte[], byte[]> Board = (cmd, data) => null;

            public CanCopter() : base(new TcpConnection("127.0.0.1", 1), false, false) { }

            public override Task<byte[]> GetCANDataAsync(byte cmd, byte[] data, int dataLen, int millisecondsTimeout = 10000)
            {
                lock (Sent) Sent.Add((cmd, data.Take(dataLen).ToArray()));
                return Task.FromResult(Board(cmd, data));
            }

            public int Count { get { lock (Sent) return Sent.Count; } }
        }

        private static readonly SynchronizationContext Ui = UiContext.Shared;

        private static T Payload<T>(Func<SynchronizationContext, EHCopter.LoadDevice, T> create, CanCopter copter, string sn, string firmware = null)
            where T : LoadControlViewModelBase
        {
            var device = new EHCopter.LoadDevice { SNCode = sn };
            if (firmware != null) device.SubFirmwareVersions.Add(new EHCopter.SubFirmware { FirmwareVersion = firmware });
            var vm = create(Ui, device);
            // made on the UI context, as the program makes copter models: its report uploader's EhNet takes an
            // AsyncOperation of the context it is made on, which xunit's context would count as a pending async void
            OnContext(Ui, () => vm.SelectedCopterModel = new CopterModel(Ui) { Copter = copter });
            return vm;
        }

        private static void Run(ICommand command, CanCopter copter, int frames)
        {
            command.Execute(null);
            WaitFor(() => copter.Count >= frames, frames + " frames");
        }

        [Fact]
        public void SearchlightTurnsOnAndOffOverCan()
        {
            var copter = new CanCopter();
            var vm = Payload((c, d) => new SearchlightControlViewModel(c, d), copter, "0f259078");
            Run(vm.TurnOnLightCommand, copter, 1);
            Run(vm.TurnOffLightCommand, copter, 2);
            Assert.Equal((byte)0x70, copter.Sent[0].Cmd);
            Assert.Equal(new byte[] { 0, 0, 0, 1, 0, 0, (byte)'G', (byte)'8' }, copter.Sent[0].Data);
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, (byte)'G', (byte)'8' }, copter.Sent[1].Data);
        }

        [Fact]
        public void CastWarehouseOpensThenClosesItsGate()
        {
            var copter = new CanCopter();
            var vm = Payload((c, d) => new CastWarehouseControlViewModel(c, d), copter, "77ea8334");
            Run(vm.OpenTheGateCommand, copter, 10);
            Assert.Equal(10, copter.Count);
            Assert.All(copter.Sent, f => Assert.Equal(112, f.Cmd));
            Assert.Equal(new byte[] { 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 }, copter.Sent.Select(f => f.Data[3]).ToArray());
        }

        [Fact]
        public void BallCameraSendsItsTransferredYawThenPitchWhilePressed()
        {
            var copter = new CanCopter();
            BallCameraControlViewModel vm = null;
            // made on the UI thread, whose dispatcher its timers tick on
            PayloadPanelCommandTests.OnDispatcher(() => vm = Payload((c, d) => new BallCameraControlViewModel(c, d), copter, "ee444f1c"));
            bool Sent(byte cmd, byte[] data) { lock (copter.Sent) return copter.Sent.Exists(f => f.Cmd == cmd && f.Data.SequenceEqual(data)); }

            PayloadPanelCommandTests.OnDispatcher(() => { vm.YawChannelOnTransfered = 1600; vm.PreviewMouseDownOnTransferedYawCommand.Execute(null); });
            WaitFor(() => Sent(37, new byte[] { 0x40, 0x06, 0, 0, 0, 0, 0, 0 }), "yaw 1600");
            PayloadPanelCommandTests.OnDispatcher(() => vm.PreviewMouseUpOnTransferedYawCommand.Execute(null));
            PayloadPanelCommandTests.OnDispatcher(() => { vm.PitchChannelOnTransfered = 1300; vm.PreviewMouseDownOnTransferedPitchCommand.Execute(null); });
            WaitFor(() => Sent(36, new byte[] { 0x14, 0x05, 0, 0, 0, 0, 0, 0 }), "pitch 1300");
            PayloadPanelCommandTests.OnDispatcher(() => vm.PreviewMouseUpOnTransferedPitchCommand.Execute(null));
        }

        [Fact]
        public async Task UnhookReadsItsStateAndLocksOn()
        {
            var copter = new CanCopter();
            bool hooked = false;
            copter.Board = (cmd, data) =>
            {
                if (data[1] == 0) hooked = data[3] == 1;               // 0: act (0 release, 1 lock)
                return new byte[] { 0x70, data[1], 4, (byte)(hooked ? 1 : 0), 0, 0, 0x47, 0x54 };
            };
            var vm = Payload((c, d) => new PrireRaUnhookControlViewModel(c, d), copter, "b6b46d30");
            Assert.True(await vm.TryInit(vm.SelectedCopterModel, CancellationToken.None));
            Assert.True(vm.IsSupportedStateFeedBack);
            Assert.True(vm.IsUnhooked);
            Run(vm.LockOnCommand, copter, 3);
            WaitFor(() => !vm.IsUnhooked, "locked on");
            Assert.Equal(new byte[] { 0, 0, 4, 1, 0, 0, 0x47, 0x54 }, copter.Sent[1].Data);
        }

        [Fact]
        public async Task PtzBoardReportsItsModesWhenItsFirmwareSupportsIt()
        {
            var copter = new CanCopter { Board = (cmd, data) => cmd == 51 ? new byte[] { 0, 0b00001, 0b10010, 0b00100, 0, 0, 0x02, 0 } : null };
            var vm = Payload((c, d) => new SearchlightControlViewModel(c, d), copter, "0f259078", "1.3.450");
            await vm.TryInit(vm.SelectedCopterModel, CancellationToken.None);
            Assert.Equal(51, copter.Sent.Single().Cmd);
            Assert.True(vm.IsSupportedAllStatusReport);
            Assert.True(vm.Roll.IsCANChannel);
            Assert.True(vm.Pitch.IsLocked && vm.Pitch.IsFollowedHead);
            Assert.True(vm.Yaw.IsSmoothSoft);
            Assert.True(vm.IsInCalibration);

            // board firmware 1.4: status request and calibration flag as from 1.3.450
            var v14 = new CanCopter { Board = copter.Board };
            var vm14 = Payload((c, d) => new SearchlightControlViewModel(c, d), v14, "0f259078", "1.4.10");
            await vm14.TryInit(vm14.SelectedCopterModel, CancellationToken.None);
            Assert.Equal(51, v14.Sent.Single().Cmd);
            Assert.True(vm14.IsInCalibration);

            // older board firmware: no status request
            var old = new CanCopter();
            var vmOld = Payload((c, d) => new SearchlightControlViewModel(c, d), old, "0f259078", "1.3.400");
            await vmOld.TryInit(vmOld.SelectedCopterModel, CancellationToken.None);
            Assert.Empty(old.Sent);
        }

        [Fact]
        public async Task PepVideoButtonsSelectTheSourceInBit1AndLeaveTheStateNibbleClear()
        {
            // EHCopter2, as the PEP panel takes only that copter: its CAN frames read off the drone's end of the link
            using (var drone = new CopterEnd())
            {
                var copter = (EHCopter)Activator.CreateInstance(EHCopter2, drone.Link(), false, false);
                await copter.ConnectAsync();
                var vm = new PEPControlViewModel(Ui, new EHCopter.LoadDevice());
                OnContext(Ui, () => vm.SelectedCopterModel = new CopterModel(Ui) { Copter = copter });
                byte Cmd(string tag)
                {
                    vm.StartCommCommand.Execute(new System.Windows.FrameworkElement { Tag = tag });
                    var receive = drone.Socket.ReceiveAsync();
                    Assert.True(receive.Wait(30000), "no CAN frame");
                    return receive.Result.Buffer[10 + 8 + 5];   // v2 CAN_FRAME: header, id/targets/bus/len, data[5] = cmd
                }
                Assert.Equal(0x00, Cmd("6"));   // Visible
                Assert.Equal(0x02, Cmd("7"));   // Infrared
                await copter.DisconnectAsync();
            }
        }
    }
}
