/*
 * Turns button presses into 8-byte pan/zoom/video control frames for a payload carried by an
 * EHCopter2 and sends them over the copter's CAN link. A button's numeric Tag picks a PEPCommand.
 * StartCommCommand sends a frame with a nonzero offset or a video-source change, and
 * StopCommCommand sends a matching all-zero frame when the button is released. Both route through
 * DoPEPCommand, which builds the frame with ConstructControlBuffer2 and waits for a reply. The
 * _isInfrared flag is shared state: the video-select commands set it, and every later frame
 * carries it.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.Protocols;
using GalaSoft.MvvmLight.Command;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class PEPControlViewModel : PTZAsAllStatusSupportedControlViewModelBase
    {
        /// <summary>
        /// Members are matched by ordinal against the button Tag, so reordering them changes which
        /// button sends what. For example, Tag "2" selects DegreeTop.
        /// </summary>
        private enum PEPCommand
        {
            DegreeLeft,
            DegreeRight,
            DegreeTop,
            DegreeBottom,
            CameraZoomIn,
            CameraZoomOut,
            VideoSelectVisible,
            VideoSelectInfrared,
            VideoInfraredInGrayScale,
            VideoInfraredInFalseColor,
            VideoInfraredRotation,
            PositionStabilize,
            PositionTrack
        }

        /// <summary>
        /// With Pack = 1 the eight one-byte fields take exactly 8 bytes in declaration order, which
        /// matches the frame layout described in ConstructControlBuffer2.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct UCPACK_2
        {
            public byte Syn;
            public byte Type;
            public sbyte X, Y, Zoom;
            public byte cmd;
            public byte res;
            public byte end;
        }

        /// <summary>
        /// Set only by the VideoSelectVisible and VideoSelectInfrared cases. It persists between
        /// presses, so every frame sent by either command repeats the last video choice.
        /// </summary>
        private bool _isInfrared; // Toggle红外/白光命令下发标识
        #region Command
        private ICommand _StartCommCommand;
        /// <summary>
        /// 执行按钮的命令
        /// </summary>
        public ICommand StartCommCommand
        {
            get
            {
                // The command is created on first access and cached, so each later access returns
                // the same instance.
                return _StartCommCommand ?? (_StartCommCommand = new RelayCommand<FrameworkElement>(async e =>
                {
                    // Tag must be a string holding an integer. A non-string Tag skips the command,
                    // while a non-numeric string makes int.Parse throw.
                    var pepCommand = e.Tag as string;
                    var copterModel = this.SelectedCopterModel;
                    if (pepCommand != null && copterModel != null && copterModel.Copter is EHCopter2 ehCopter)
                    {
                        // VideoInfraredInGrayScale, VideoInfraredInFalseColor, PositionStabilize
                        // and PositionTrack have no case here, so their Tags send nothing.
                        switch (int.Parse(pepCommand))
                        {
                            case (int)PEPCommand.DegreeLeft:
                                // The arguments are positional. The fourth fills sZoomOffset, the
                                // fifth trackState, and the eighth bVideoSourceSwitch, which
                                // becomes cmd bit 1. The Boolean DoPEPCommand result is discarded.
                                await DoPEPCommand(ehCopter, 0, 0, 7, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.DegreeRight:
                                await DoPEPCommand(ehCopter, 0, 0, -7, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.DegreeTop:
                                await DoPEPCommand(ehCopter, 50, 0, 0, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.DegreeBottom:
                                await DoPEPCommand(ehCopter, 0, -50, 0, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.CameraZoomIn:
                                await DoPEPCommand(ehCopter, -50, 0, 0, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.CameraZoomOut:
                                await DoPEPCommand(ehCopter, 0, 50, 0, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.VideoSelectVisible:
                                // The flag is updated before sending, so this frame already has
                                // cmd bit 1 cleared.
                                _isInfrared = false;
                                await DoPEPCommand(ehCopter, 0, 0, 0, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.VideoSelectInfrared:
                                _isInfrared = true;
                                await DoPEPCommand(ehCopter, 0, 0, 0, 0x00, false, false, _isInfrared);
                                break;
                            // This sends the same all-zero-offset frame as a video-select press,
                            // carrying the current _isInfrared value.
                            case (int)PEPCommand.VideoInfraredRotation:
                                await DoPEPCommand(ehCopter, 0, 0, 0, 0x00, false, false, _isInfrared);
                                break;
                        }
                    }
                }));
            }
        }
        private ICommand _StopCommCommand;
        /// <summary>
        /// 执行按钮的命令
        /// </summary>
        public ICommand StopCommCommand
        {
            get
            {
                // This is the release counterpart of StartCommCommand. Each movement or zoom case
                // sends zero offsets, which ends the motion that the matching start frame began.
                return _StopCommCommand ?? (_StopCommCommand = new RelayCommand<FrameworkElement>(async e =>
                {
                    var pepCommand = e.Tag as string;
                    var copterModel = this.SelectedCopterModel;
                    if (pepCommand != null && copterModel != null && copterModel.Copter is EHCopter2 ehCopter)
                    {
                        // The video cases are absent, so releasing those buttons sends nothing.
                        switch (int.Parse(pepCommand))
                        {
                            case (int)PEPCommand.DegreeLeft:
                                await DoPEPCommand(ehCopter, 0, 0, 0, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.DegreeRight:
                                await DoPEPCommand(ehCopter, 0, 0, 0, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.DegreeTop:
                                await DoPEPCommand(ehCopter, 0, 0, 0, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.DegreeBottom:
                                await DoPEPCommand(ehCopter, 0, 0, 0, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.CameraZoomIn:
                                await DoPEPCommand(ehCopter, 0, 0, 0, 0x00, false, false, _isInfrared);
                                break;
                            case (int)PEPCommand.CameraZoomOut:
                                await DoPEPCommand(ehCopter, 0, 0, 0, 0x00, false, false, _isInfrared);
                                break;
                        }
                    }
                }));
            }
        }
        #endregion //Command

        public PEPControlViewModel(SynchronizationContext uiContext, EHCopter.LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
        }

        /// <summary>
        /// The base result is awaited but ignored, and this override always reports success.
        /// </summary>
        public async override Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            await base.TryInit(copterModel, token);
            return true;
        }

        /// <summary>
        /// Returns true when the reply has at least 8 bytes. The reply content is never inspected,
        /// and a null or shorter reply gives false.
        /// </summary>
        async Task<bool> DoPEPCommand(EHCopter ehCopter, short horOffset = 0,
                                               short verOffset = 0,
                                               short sZoomOffset = 0,
                                               byte trackState = 0,
                                               bool bRecordSwitch = false,
                                               bool bInfraredSwitch = false,
                                               bool bVideoSourceSwitch = false,
                                               bool bTakePhotoSwitch = false,
                                               int millisecondsTimeout = 10000)
        {
            var data = ConstructControlBuffer2(horOffset, verOffset, sZoomOffset, trackState, bRecordSwitch, bInfraredSwitch, bVideoSourceSwitch, bTakePhotoSwitch);

            // The call passes the frame and its length along with the timeout, which defaults to
            // 10000 ms.
            byte[] returnData = await ehCopter.GetCANDataAsync(0x72, data, data.Length, millisecondsTimeout);

            if (returnData != null && returnData.Length >= 8)
            {
                return true;
            }

            return false;
        }

        static byte[] ConstructControlBuffer2(short horOffset,
                                              short verOffset,
                                              short sZoomOffset,
                                              byte trackState,
                                              bool bRecordSwitch,
                                              bool bInfraredSwitch,
                                              bool bVideoSourceSwitch,
                                              bool bTakePhotoSwitch)
        {
            //8个字节含义如下 第一个：Syn 设备：0xAA;  第二个：Type: 0x02 :FPV ; 第三个：X 水平增减量：-50~50; 第四个 Y ：水平增减量：-50~50;第五个：Zoom 相机变倍：-50~50;
            //第六个 cmd：Bit0 录像启动、关闭；Bit1 红外、白光；Bit2 灰度、伪彩；Bit3：0：正向、1：反向
            //Bit7->4：0：默认- 备用0；1：位置跟踪 状态- 备用0；2：位置稳定 状态- 备用0；3：保留；4：电量过低 状态；5：高温报警 状态；6：备用0；7：备用0；
            //第七个 res ：备用 0x00
            byte res = 0x00;
            // The cmd byte is built by shifting one bit in at a time. trackState ends up in bits
            // 7..4, then bTakePhotoSwitch in bit 3, bInfraredSwitch in bit 2, bVideoSourceSwitch
            // in bit 1, and bRecordSwitch in bit 0. For example, trackState 1 with only
            // bRecordSwitch true gives 0x11. A trackState above 15 loses its high bits in the
            // later byte cast.
            int cmd = trackState;
            cmd = cmd << 1;
            cmd += (byte)(bTakePhotoSwitch ? 1 : 0);
            cmd = cmd << 1;
            cmd += (byte)(bInfraredSwitch ? 1 : 0);
            cmd = cmd << 1;
            cmd += (byte)(bVideoSourceSwitch ? 1 : 0);
            cmd = cmd << 1;
            cmd += (byte)(bRecordSwitch ? 1 : 0);
            // The short offsets are narrowed to sbyte, which keeps only the low 8 bits. The
            // documented -50..50 range fits, and the -7/7 and ±50 values used above are unchanged.
            // The end field is left at 0 here.
            var data2 = new UCPACK_2()
            {
                Syn = 0xAA,
                Type = 0x02,
                X = (sbyte)horOffset,
                Y = (sbyte)verOffset,
                cmd = (byte)cmd,
                Zoom = (sbyte)sZoomOffset,
                res = res
            };
            var data = StructToBytes(data2);
            // The checksum is the byte sum of indexes 0..5 (Syn through cmd), wrapping modulo 256.
            // With zero offsets and cmd 0 it is 0xAA + 0x02 = 0xAC. The res byte at index 6 is not
            // included.
            byte final = 0;
            for (int i = 0; i < 6; i++)
            {
                final += data[i];
            }
            // The checksum is written to the last byte, replacing the end field. This assumes
            // StructToBytes returned at least 8 bytes.
            data[7] = final;
            return data;
        }
    }
}
