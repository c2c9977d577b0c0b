/*
 * Reads and writes per-axis gimbal/PTZ control modes over CAN commands 0x33 and 0x4F. TryInit
 * checks the load's firmware version. Only on firmware that is new enough does it turn on the
 * all-status report and fill Roll, Pitch and Yaw from one 0x33 reply. Check box clicks go through
 * CheckBoxClickCommand to SetGimbalModeAsync, which sends one mode change and writes the echoed
 * reply back into the matching StatusProperty. IsEnabledGetSetAllStatus is cleared around each
 * exchange so the bound controls cannot start another while one is pending.
 */
using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class PTZAsAllStatusSupportedControlViewModelBase : LoadControlViewModelBase
    {
        /// <summary>
        /// One StatusProperty per axis. The command finds the axis by reference equality against
        /// these instances, so replacing one through its setter changes which object a check box
        /// must be bound to.
        /// </summary>
        private StatusProperty _Pitch;
        private StatusProperty _Roll;
        private StatusProperty _Yaw;

        /// <summary>
        /// Set only in TryInit, when the firmware supports the 0x33 all-status report, and never
        /// cleared here.
        /// </summary>
        private bool _IsSupportedAllStatusReport;
        /// <summary>
        /// Starts true from the constructor. It is cleared while a get or set exchange is in flight
        /// and set back after it.
        /// </summary>
        private bool _IsEnabledGetSetAllStatus;

        public StatusProperty Yaw
        {
            get => _Yaw;
            set => Set(() => Yaw, ref _Yaw, value);
        }

        public StatusProperty Roll
        {
            get => _Roll;
            set => Set(() => Roll, ref _Roll, value);
        }

        public StatusProperty Pitch
        {
            get => _Pitch;
            set => Set(() => Pitch, ref _Pitch, value);
        }

        public bool IsSupportedAllStatusReport
        {
            get => _IsSupportedAllStatusReport;
            set => Set(() => IsSupportedAllStatusReport, ref _IsSupportedAllStatusReport, value);
        }

        public bool IsEnabledGetSetAllStatus
        {
            get => _IsEnabledGetSetAllStatus;
            set => Set(() => IsEnabledGetSetAllStatus, ref _IsEnabledGetSetAllStatus, value);
        }

        /// <summary>
        /// Stays null until a 0x33 reply of at least 7 bytes is read with the calibration flag
        /// requested, so on older firmware or short replies it remains null.
        /// </summary>
        private bool? _IsInCalibration;

        public bool? IsInCalibration
        {
            get => _IsInCalibration;
            set => Set(() => IsInCalibration, ref _IsInCalibration, value);
        }

        private bool _IsWarningForNotMatchFirmware;

        public bool IsWarningForNotMatchFirmware
        {
            get => _IsWarningForNotMatchFirmware;
            set => Set(() => IsWarningForNotMatchFirmware, ref _IsWarningForNotMatchFirmware, value);
        }


        private ICommand _CheckBoxClickCommand = null;

        public ICommand CheckBoxClickCommand
        {
            get => _CheckBoxClickCommand ?? (_CheckBoxClickCommand = new RelayCommand<CheckBox>(async (e) =>
                   {
                       // Does nothing unless the sender is a check box, its DataContext is a
                       // StatusProperty, its Tag is a string and the selected copter is an
                       // EHCopter.
                       if (e is CheckBox checkBox
                           && checkBox.DataContext is StatusProperty property
                           && checkBox.Tag is string tag
                           && SelectedCopterModel != null
                           && SelectedCopterModel.Copter is EHCopter ehCopter)
                       {
                           GimbalChannelType? channelType = null;
                           // Only Yaw and Pitch map to a channel. A Roll check box leaves
                           // channelType null and returns before anything is sent.
                           if (property == Yaw)
                           {
                               channelType = GimbalChannelType.Yaw;
                           }
                           else if (property == Pitch)
                           {
                               channelType = GimbalChannelType.Pitch;
                           }
                           if (channelType == null)
                           {
                               return;
                           }

                           IsEnabledGetSetAllStatus = false;
                           // The Tag picks the GimbalModeType, and the value sent is the
                           // property's current bool. For example, Tag "IsLocked" on the Pitch box
                           // sends RcLockMode with Pitch.IsLocked on the Pitch channel. An unknown
                           // Tag sends nothing but still toggles IsEnabledGetSetAllStatus.
                           if (tag == "IsCANChannel") // 是否控制SDK连接
                           {
                               await SetGimbalModeAsync(ehCopter,
                                   GimbalModeType.RcChannelMode,
                                   property.IsCANChannel,
                                   channelType.Value);
                           }
                           else if (tag == "IsControlAsRate") // 是否速度控制
                           {
                               await SetGimbalModeAsync(ehCopter,
                                   GimbalModeType.RcControlMode,
                                   property.IsControlAsRate,
                                   channelType.Value);
                           }
                           else if (tag == "IsFollowedHead") // 是否跟随机头
                           {
                               await SetGimbalModeAsync(ehCopter,
                                   GimbalModeType.FollowMode,
                                   property.IsFollowedHead,
                                   channelType.Value);
                           }
                           else if (tag == "IsLocked") // 是否锁定
                           {
                               await SetGimbalModeAsync(ehCopter,
                                   GimbalModeType.RcLockMode,
                                   property.IsLocked,
                                   channelType.Value);
                           }
                           else if (tag == "IsSmoothSoft") // 是否平滑软化
                           {
                               await SetGimbalModeAsync(ehCopter,
                                   GimbalModeType.RcSmoothMode,
                                   property.IsSmoothSoft,
                                   channelType.Value);
                           }
                           IsEnabledGetSetAllStatus = true;
                       }
                   }, false));
        }

        public PTZAsAllStatusSupportedControlViewModelBase(SynchronizationContext uiContext,
            EHCopter.LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
            // The axis objects are created here so that bindings and the command's reference
            // comparisons have fixed targets from the start.
            _Pitch = new StatusProperty();
            _Roll = new StatusProperty();
            _Yaw = new StatusProperty();
            _IsEnabledGetSetAllStatus = true;
        }

        public override async Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            // Base initialization runs first. Its result is not used, and this method returns true
            // whenever it completes.
            await base.TryInit(copterModel, token);

            // Needs both an EHCopter and a load firmware version that splits into parts; otherwise
            // the all-status flags keep their defaults.
            if (copterModel?.Copter is EHCopter ehCopter
                && SplitFirmwareVersion(LoadDevice, out var firmwareType, out var firmwareMajorVersion, out var firmwareMinorVersion))
            {
                // Warns when the copter firmware is at or above 0x05_01_08_02, the load firmware
                // type is not 1 and its major version is not 4.
                IsWarningForNotMatchFirmware = ehCopter.FirmwareVersion >= 0x05_01_08_02
                                               && firmwareType != 01 && firmwareMajorVersion != 04;
                // All-status reporting needs firmware type 1 or higher and version 3.414 or later.
                // For example, 3.414 and 4.0 pass, while 3.413 fails.
                if (firmwareType >= 1 && (firmwareMajorVersion > 3 || (firmwareMajorVersion == 3 && firmwareMinorVersion >= 414)))
                {
                    IsSupportedAllStatusReport = true;
                    IsEnabledGetSetAllStatus = false;
                    // Inside this branch the calibration bit is requested only when major is above
                    // 3 or minor is 450 or more. For example, 3.420 reads the modes only, while
                    // 3.460 also reads IsInCalibration.
                    await GetAllStatusAsync(ehCopter, firmwareMajorVersion > 3 || firmwareMinorVersion >= 450);
                    IsEnabledGetSetAllStatus = true;
                }
            }

            return true;
        }
        #region 获取和设置
        /// <summary>
        /// 获取全部状态
        /// </summary>
        protected async Task GetAllStatusAsync(ICopter ehCopter, bool bGetIfInCalibration)
        {
            if (ehCopter != null)
            {
                //0x33		Gimbal或PTZ 全部状态反馈
                //子命令必须为0x00，反馈：
                //data[1]：Roll控制模式，详见“Gimbal控制模式键值表”中的“GimbalModeType”
                //data[2]：Pitch控制模式，详见“Gimbal控制模式键值表”中的“GimbalModeType”
                //data[3]：Yaw控制模式，详见“Gimbal控制模式键值表”中的“GimbalModeType”，Z3支持。
                //长度在7以上时：
                //data[6]：Bit1：Calibration，当前是否正在校准
                //长度在14以上时：优化运输锁
                //	data[8]：Bit0：LockType，锁定类型。0表示软锁定，1表示硬锁定。
                //	data[9]，data[10]，data[11]：Gimbal软锁定量或PTZ软锁定量。Gimbal软锁定角度范围±38degree。有符号定点数，Q22格式，单位弧度rad。
                //长度至少是30：自动化校准辅助信息

                var data = new byte[8];
                // Command 51 (0x33) is sent with an all-zero 8-byte payload, so the subcommand
                // data[0] is 0x00 as required. The reply replaces data, and a null reply leaves
                // everything unchanged.
                data = await ehCopter.GetCANDataAsync(51, data, data.Length, 3000);
                if (data != null)
                {
                    // Index 3 is the last mode byte read, so at least 4 bytes are needed.
                    if (data.Length >= 4)
                    {
                        GetBitValue(data[1], Roll);
                        GetBitValue(data[2], Pitch);
                        GetBitValue(data[3], Yaw);
                    }

                    // Index 6 needs 7 bytes. A short reply or a false flag keeps IsInCalibration
                    // at its previous value.
                    if (data.Length >= 7 && bGetIfInCalibration)
                    {
                        IsInCalibration = (data[6] & 0x02) != 0;
                    }
                }
            }
        }

        /// <summary>
        /// Unpacks one mode byte into the five flags, starting from the least significant bit; bits
        /// 5 to 7 are ignored. For example, 0x05 sets IsCANChannel and IsSmoothSoft true and the
        /// other three false.
        /// </summary>
        private static void GetBitValue(byte value, StatusProperty property)
        {
            var bits = new BitArray(new byte[] { value });
            var i = 0;
            property.IsCANChannel = bits[i++];
            property.IsLocked = bits[i++];
            property.IsSmoothSoft = bits[i++];
            property.IsControlAsRate = bits[i++];
            property.IsFollowedHead = bits[i++];

        }

        /// <summary>
        /// 设置控制模式
        /// </summary>
        protected async Task SetGimbalModeAsync(ICopter ehCopter, GimbalModeType type, bool bValue, GimbalChannelType channel)
        {
            if (ehCopter != null)
            {
                // IsEnabled is cleared for the whole exchange and set back afterwards, even when
                // the reply is null or short.
                IsEnabled = false;
                //0x4F 	Gimbal或PTZ 控制模式设置
                //输入：Gimbal控制参数，包含三部分，分别是子命令、控制模式类型和设值控制模式，均为一个字节：
                //data[1]：	  控制模式类型，详见“Gimbal控制模式键值表”中的“GimbalModeType”
                //data[2]：	  控制模式设值，0表示禁用，1表示启用
                //data[3]：       Gimbal通道
                //0表示Roll通道；1表示Pitch通道；2表示Yaw通道
                //反馈无数据
                var data = new byte[8];
                // data[0] stays 0 as the subcommand, and bytes 1 to 3 carry the mode type, the 0
                // or 1 value and the channel.
                data[1] = (byte)type;
                data[2] = (byte)(bValue ? 1 : 0);
                data[3] = (byte)channel;
                // Command 79 (0x4F). What gets written back is decided by the reply, not by the
                // sent values.
                data = await ehCopter.GetCANDataAsync(79, data, data.Length, 3000);
                if (data != null && data.Length >= 4)
                {
                    StatusProperty property = null;
                    // The reply's channel byte picks the axis object. Any value other than Roll,
                    // Pitch or Yaw leaves property null, so nothing is updated.
                    var channelType = (GimbalChannelType)data[3];
                    switch (channelType)
                    {
                        case GimbalChannelType.Roll:
                            property = Roll;
                            break;
                        case GimbalChannelType.Pitch:
                            property = Pitch;
                            break;
                        case GimbalChannelType.Yaw:
                            property = Yaw;
                            break;
                    }

                    if (property != null)
                    {
                        // Only a reply byte of exactly 1 counts as enabled; any other value writes
                        // false.
                        var value = data[2] == (byte)1;
                        // A mode byte not listed here updates no flag.
                        switch (data[1])
                        {
                            case (byte)GimbalModeType.RcChannelMode:
                                property.IsCANChannel = value;
                                break;
                            case (byte)GimbalModeType.RcLockMode:
                                property.IsLocked = value;
                                break;
                            case (byte)GimbalModeType.RcSmoothMode:
                                property.IsSmoothSoft = value;
                                break;
                            case (byte)GimbalModeType.RcControlMode:
                                property.IsControlAsRate = value;
                                break;
                            case (byte)GimbalModeType.FollowMode:
                                property.IsFollowedHead = value;
                                break;
                        }
                    }
                }

                IsEnabled = true;
            }
        }
        #endregion
    }
}
