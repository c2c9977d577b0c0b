/*
 * Keeps the UI-facing state of one connected aircraft and links it to the live copter object, the
 * map, the report uploaders and the attached payload devices. Assigning Copter detaches event
 * handlers from the previous copter and attaches them to the new one. From then on, heartbeat,
 * state, mode, property, battery, log and location events drive the flags, warning lists, map
 * markers and upload queues held here. A dispatcher timer pushes the four desired channel values
 * to the copter on each tick. Load devices are queried from the copter and mapped by serial code
 * to control view models. The constructor sets up the helpers and Dispose takes them down in a
 * fixed order.
 */
using PrireRa.Copters;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using GalaSoft.MvvmLight.Ioc;
using LoadDevice = PrireRa.Copters.EHCopter.LoadDevice;

namespace PrireRa.IndustryToolDesktop.Models
{
    using Copter = PrireRa.CommercialServices.Models.Copter;
    using FlightMode = PrireRa.Copters.FlightMode;
    /// <summary>
    /// Most work arrives on copter event threads, so anything that touches bound collections or map
    /// markers goes through RunOnUIThread with the synchronization context given to the
    /// constructor.
    /// </summary>
    public class CopterModel : ObservableObject, IEFContext<Copter>
    {
        /// <summary>
        /// Unused in this file; the number is kept as given.
        /// </summary>
        public const int FIRMWARE_VERSION_3_1_9 = 12553;
        /// <summary>
        /// The value each desired channel starts at, and the value the mode-change and no-fly paths
        /// write back.
        /// </summary>
        public const ushort MEDIUM_VALUE = 1500;

        #region Battery

        #region BatteryProtected

        /// <summary>
        /// Flight parameter read by GetBatteryVersion; a value of exactly 1 enables battery
        /// firmware update.
        /// </summary>
        public const string PARAM_NAME_BATT_FW_UPDATE = "BATT_FW_UPDATE";

        /// <summary>
        /// Set only by GetBatteryVersion. It becomes false on any unsupported copter type, any
        /// older firmware, or any failed parameter read.
        /// </summary>
        private bool _IsEnabledBatteryUpdate = false;
        public bool IsEnabledBatteryUpdate
        {
            get { return _IsEnabledBatteryUpdate; }
            set { Set(() => IsEnabledBatteryUpdate, ref _IsEnabledBatteryUpdate, value); }
        }
        /// <summary>
        /// Raised by Copter_GotLogData when a status text contains the battery-protected keyword.
        /// Nothing in this file lowers it again.
        /// </summary>
        private bool _IsBatteryPretectedForBat = false;
        public bool IsBatteryPretectedForBat
        {
            get { return _IsBatteryPretectedForBat; }
            set { Set(() => IsBatteryPretectedForBat, ref _IsBatteryPretectedForBat, value); }
        }
        private bool _IsModifingBatteryProtectParam = false;
        public bool IsModifingBatteryProtectParam
        {
            get { return _IsModifingBatteryProtectParam; }
            set { Set(() => IsModifingBatteryProtectParam, ref _IsModifingBatteryProtectParam, value); }
        }

        /// <summary>
        /// Minimum copter FirmwareVersion for which GetBatteryVersion reads the battery update
        /// parameter.
        /// </summary>
        public const int FIRMWARE_VERSION_BAT_BATTERY_FLASH = 84018452;

        /// <summary>
        /// Refreshes the battery version on EH copters, then decides whether battery firmware
        /// update is offered. If a token is given, cancelling it during the 50 ms pause throws
        /// TaskCanceledException out of this method before the parameter check runs.
        /// </summary>
        public async Task GetBatteryVersion(CancellationToken? token = null)
        {
            // Only EH copters expose PowerBattery and RequestBatteryVersion; other copter types go
            // straight to the parameter check.
            if (this.Copter is EHCopter ehCopter)
            {
                // Zeroing the stored version first means a leftover value from an earlier request
                // is not mistaken for a reply to these requests.
                ehCopter.PowerBattery.BatteryVersion = 0;
                // The version is requested twice with a 50 ms gap between the requests.
                await ehCopter.RequestBatteryVersion();
                if (token != null)
                {
                    await Task.Delay(50, token.Value);
                }
                else
                {
                    await Task.Delay(50);
                }

                await ehCopter.RequestBatteryVersion();
            }


            // Copter is read once into a local, so a concurrent reassignment cannot change the
            // object between the checks and the parameter read.
            var copter = this.Copter;

            // Both conditions must hold: the copter is one of the three listed types, and its
            // firmware is at least FIRMWARE_VERSION_BAT_BATTERY_FLASH. Otherwise the update stays
            // disabled.
            if (copter != null && (copter.CopterType == PrireRa.Copters.PrireRaCopterType.EH216_S_SSJ_2 || copter.CopterType == PrireRa.Copters.PrireRaCopterType.EH216_S_2018||copter.CopterType==PrireRaCopterType.EH216_S_CANADA_SSJ)
                && copter.FirmwareVersion >= CopterModel.FIRMWARE_VERSION_BAT_BATTERY_FLASH)
            {
                try
                {
                    // GetParamAsync is given 2000 as its second argument. A returned 1 enables the
                    // update; any other value disables it.
                    this.IsEnabledBatteryUpdate = 1 == await copter.GetParamAsync(PARAM_NAME_BATT_FW_UPDATE, 2000);
                }
                catch
                {
                    // Any failure, such as a timeout, counts as "not supported" rather than
                    // reaching the caller.
                    this.IsEnabledBatteryUpdate = false;
                }
            }
            else
            {
                this.IsEnabledBatteryUpdate = false;
            }
        }

        /// <summary>
        /// Opens the battery firmware flash dialog for this model as a modal child of parent.
        /// Nothing happens when there is no copter or no parent window. With
        /// bAutoExecuteSelectedCommand set, the window hides itself as soon as it loads and starts
        /// the file selection right away.
        /// </summary>
        public void DealWithBatteryProtectedForBat(Window parent, bool bAutoExecuteSelectedCommand = false)
        {
            if (this.Copter != null && parent != null)
            {
                // SimpleIoc hands back its registered instance, so the view model is pointed at
                // this model before the dialog opens and released afterwards.
                var vm = SimpleIoc.Default.GetInstance<BatBatteryFirmwareFlashViewModel>();
                vm.CopterModel = this;
                // Tells the view model to close the dialog when file selection is cancelled. This
                // matters in auto mode, where the window is hidden and the user has no other way
                // to close it.
                vm.CloseWhenCancelDialogOfSelectedFile = bAutoExecuteSelectedCommand;

                // The view has no explicit DataContext here; the view model reaches it through the
                // shared registration.
                var win = new WinCommon4()
                {
                    Owner = parent,
                    Width = 340,
                    Height = 176,
                    Content = new BatBatteryFirmwareFlashView(),
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,

                };

                // Runs when the window loads, so Hide and the command execute after the window
                // exists and ShowDialog has started its modal loop.
                RoutedEventHandler onLoaded = (sender, e) =>
                {
                    if (bAutoExecuteSelectedCommand)
                    {
                        win.Hide();
                        vm.SelectFileCommand.Execute(null);
                    }
                };
                win.Loaded += onLoaded;
                // Blocks until the dialog closes, so the lines below run only after flashing ends
                // or the dialog is dismissed.
                win.ShowDialog();
                // The handler is removed after the dialog closes so the lambda and the captured
                // window are not kept alive.
                win.Loaded -= onLoaded;

                // Clearing the reference stops the view model from keeping this model alive, or
                // acting on it, after the dialog.
                vm.CopterModel = null;
            }
        }

        #endregion BatteryProtected

        #endregion Battery

        #region ControlIn

        /// <summary>
        /// Value is only stored and announced here; nothing in this file writes it.
        /// </summary>
        private string _PrevUsernameControlIn;
        public string PrevUsernameControlIn
        {
            get { return _PrevUsernameControlIn; }
            set { Set(() => PrevUsernameControlIn, ref _PrevUsernameControlIn, value); }
        }

        /// <summary>
        /// Gates StartHeartbeatJsonLoopIfNeeded and StopHeartbeatJsonLoopIfNeeded; when false, both
        /// do nothing.
        /// </summary>
        private bool _IsConnectedFromAuthorized;
        public bool IsConnectedFromAuthorized
        {
            get { return _IsConnectedFromAuthorized; }
            set { Set(() => IsConnectedFromAuthorized, ref _IsConnectedFromAuthorized, value); }
        }

        private bool _IsControlIn = true;
        public bool IsControlIn
        {
            get { return _IsControlIn; }
            set { Set(() => IsControlIn, ref _IsControlIn, value); }
        }
        private string _UsernameControlIn;
        public string UsernameControlIn
        {
            get { return _UsernameControlIn; }
            set { Set(() => UsernameControlIn, ref _UsernameControlIn, value); }
        }

        private int _ControlledLevel;
        public int ControlledLevel
        {
            get { return _ControlledLevel; }
            set { Set(() => ControlledLevel, ref _ControlledLevel, value); }
        }

        private int _AvailableLevel;
        public int AvailableLevel
        {
            get { return _AvailableLevel; }
            set { Set(() => AvailableLevel, ref _AvailableLevel, value); }
        }

        /// <summary>
        /// Stored and announced only; nothing in this file reads it.
        /// </summary>
        private bool _IsRemoved;
        public bool IsRemoved
        {
            get { return _IsRemoved; }
            set
            {
                Set(() => IsRemoved, ref _IsRemoved, value);
            }
        }

        #endregion ControlIn

        #region ReceivedDGPSData

        /// <summary>
        /// Controls whether this model receives DGPS correction messages from the messenger.
        /// </summary>
        private bool _IsEnabledReceivedDGPSData = false;
        public bool IsEnabledReceivedDGPSData
        {
            get { return _IsEnabledReceivedDGPSData; }
            set
            {
                // Register or unregister happens only when Set reports a real change, so setting
                // true twice does not register the handler twice.
                if (Set(() => IsEnabledReceivedDGPSData, ref _IsEnabledReceivedDGPSData, value))
                {
                    if (_IsEnabledReceivedDGPSData)
                    {
                        Messenger.Default.Register<DGPSDataEventArgs>(this, OnDGPSDataEventArgs);
                    }
                    else
                    {
                        Messenger.Default.Unregister<DGPSDataEventArgs>(this, OnDGPSDataEventArgs);
                    }
                }
            }
        }
        /// <summary>
        /// Messenger callback; it forwards correction bytes to the copter. As async void, an
        /// exception thrown by SendDGPSDataAsync is not returned to the messenger.
        /// </summary>
        private async void OnDGPSDataEventArgs(DGPSDataEventArgs e)
        {
            // Data is dropped unless the copter is an EHCopter that reports IsAbsolutelyConnected.
            if (Copter is EHCopter copterSharedPart && copterSharedPart.IsAbsolutelyConnected)
            {
                await copterSharedPart.SendDGPSDataAsync(e.Data);
            }
        }

        private bool _IsSupportedRTK;
        public bool IsSupportedRTK
        {
            get { return _IsSupportedRTK; }
            set { Set(() => IsSupportedRTK, ref _IsSupportedRTK, value); }
        }
        #endregion

        #region SimpleAction

        /// <summary>
        /// Filled by InitSimpleActionData; the first entry is the empty action and serves as the
        /// default selection.
        /// </summary>
        public List<SimpleActionViewModelBase> SimpleActionViewModels { get; protected set; }

        private SimpleActionViewModelBase _SelectedSimpleAction;
        /// <summary>
        /// Changing the selection resets the action that is being left. Leaving the survey action
        /// also ends survey mode.
        /// </summary>
        public SimpleActionViewModelBase SelectedSimpleAction
        {
            get { return _SelectedSimpleAction; }
            set
            {
                // The old value is captured before Set overwrites the field.
                var oldSimpleAction = _SelectedSimpleAction;
                // Nothing is reset on the first assignment, when there is no previous action, or
                // when the same action is set again.
                if (Set(() => SelectedSimpleAction, ref _SelectedSimpleAction, value)&&oldSimpleAction!=null)
                {
                    oldSimpleAction.ClearAndReset();
                    if (oldSimpleAction is SurveySimpleAction)
                    {
                        IsInSurveyMode = false;
                    }

                }
            }
        }

        /// <summary>
        /// Builds the fixed list of simple-action view models and selects the empty one. The
        /// constructor calls this. Any exception is swallowed, which can leave
        /// SimpleActionViewModels null or partly set up.
        /// </summary>
        public void InitSimpleActionData()
        {
            try
            {
                this.SimpleActionViewModels = new List<SimpleActionViewModelBase>()
                {
                    new EmptySimpleActionViewModel(),
                    new SurveySimpleAction(),
                    new CircelSimpleAction(),
                    new PanoramicSimpleActionModel(),
                    new EasyMultiPointSimpleActionViewModel(),
                    
                };

                // The selection is made while the previous one is null, so no ClearAndReset runs.
                // It also happens before the actions get their CopterModel below.
                this.SelectedSimpleAction = this.SimpleActionViewModels.FirstOrDefault();

                // Each action gets a back-reference to this model.
                foreach (var simpleActionVm in this.SimpleActionViewModels)
                {
                    simpleActionVm.CopterModel = this;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Expects SimpleActionViewModels to have been assigned by InitSimpleActionData. Each
        /// action is reset before it is disposed.
        /// </summary>
        public void DisposeSimpleActionData()
        {
            foreach (var simpleActionVm in this.SimpleActionViewModels)
            {
                simpleActionVm.ClearAndReset();
                simpleActionVm.Dispose();
            }
        }
        #endregion SimpleAction

        #region LoadControl

        /// <summary>
        /// Bound to the UI and synchronized with this object as the lock (see the constructor), so
        /// it may be changed from non-UI threads.
        /// </summary>
        private readonly ObservableCollection<LoadControlViewModelBase> _LoadControlViewModels = new ObservableCollection<LoadControlViewModelBase>();
        public ObservableCollection<LoadControlViewModelBase> LoadControlViewModels => _LoadControlViewModels;

        private LoadControlViewModelBase _SelectedLoadControlViewModel;
        /// <summary>
        /// Keeps CameraControlViewModel in step with the selection. A selected camera becomes the
        /// camera view model; any other selection falls back to the first camera in the list, or
        /// null if there is none.
        /// </summary>
        public LoadControlViewModelBase SelectedLoadControlViewModel
        {
            get { return _SelectedLoadControlViewModel; }
            set
            {
                // The camera view model is updated only when the selection actually changes.
                if (Set(() => SelectedLoadControlViewModel, ref _SelectedLoadControlViewModel, value))
                {
                    if (_SelectedLoadControlViewModel is CameraControlViewModelBase cameraControlViewModelBase)
                    {
                        this.CameraControlViewModel = cameraControlViewModelBase;
                    }
                    else
                    {
                        // For a non-camera payload such as a speaker, the camera panel keeps
                        // pointing at the first camera device, if one exists.
                        this.CameraControlViewModel = this.LoadControlViewModels.FirstOrDefault(x => x is CameraControlViewModelBase) as CameraControlViewModelBase;
                    }
                    
                }
            }
        }



        /// <summary>
        /// Becomes false after InitLoadControlViewModels when any loaded device implements
        /// IOccupiedChannel6Device. The setter is protected, so only this class and subclasses
        /// change it.
        /// </summary>
        private bool _IsAllowModifyChannel6=true;
        public bool IsAllowModifyChannel6
        {
            get { return _IsAllowModifyChannel6; }
            protected set { Set(() => IsAllowModifyChannel6, ref _IsAllowModifyChannel6, value); }
        }



        /// <summary>
        /// Firmware1 to Firmware3 hold the first three load devices reported by an EHCopter2, in
        /// reported order. Devices beyond the third are still built into view models but are not
        /// stored here.
        /// </summary>
        private LoadDevice _Firmware1;

        public LoadDevice Firmware1
        {
            get { return _Firmware1; }
            set { Set(() => Firmware1, ref _Firmware1, value); }
        }

        private LoadDevice _Firmware2;

        public LoadDevice Firmware2
        {
            get { return _Firmware2; }
            set { Set(() => Firmware2, ref _Firmware2, value); }
        }

        private LoadDevice _Firmware3;

        public LoadDevice Firmware3
        {
            get { return _Firmware3; }
            set { Set(() => Firmware3, ref _Firmware3, value); }
        }
        /// <summary>
        /// Rebuilds the payload view model list from scratch. It queries the devices, maps each
        /// serial code to view models, initialises each one, selects the first, adjusts the compass
        /// parameter and recomputes the channel-6 flag. The token reaches only each TryInit.
        /// </summary>
        public async Task InitLoadControlViewModels(CancellationToken token)
        {
            // The selection is cleared before the list is emptied, so no selection points at a
            // view model that is being removed.
            this.SelectedLoadControlViewModel = null;
            this.LoadControlViewModels.Clear();
            List<LoadControlViewModelBase> allInstances = new List<LoadControlViewModelBase>();
            // Only EHCopter2 can report its load devices. Other copter types get a single default
            // speaker entry instead of an empty list.
            if (this.Copter is EHCopter2 ehCopter2)
            {
                // Waits up to 5000 for the device list. A null result leaves allInstances empty,
                // so the list ends up empty and Firmware1 to Firmware3 keep their earlier values.
                var loadDevices = await ehCopter2.GetLoadVersionAsync(5000);
                if (loadDevices != null)
                {
                    // index is 1-based. For example, with four devices, the first three go to
                    // Firmware1 to Firmware3 and the fourth only to the instance list.
                    int index = 0;
                    foreach (var loadDevice in loadDevices)
                    {
                        index++;

                        if (index == 1)
                        {
                            Firmware1 = loadDevice;
                        }
                        else if (index == 2)
                        {
                            Firmware2 = loadDevice;
                        }
                        else if (index == 3)
                        {
                            Firmware3 = loadDevice;
                        }

                        // A device whose serial code is empty, or not in the switch, yields no
                        // view models and is skipped.
                        BuildLoadDeviceInstance(loadDevice, this, this._uiContext, out List<LoadControlViewModelBase> loadDeviceInstances);
                        if (loadDeviceInstances != null && loadDeviceInstances.Any())
                        {
                            allInstances.AddRange(loadDeviceInstances);
                        }

                    }
                }
            }
            else
            {
                #region 查漏补缺

                //填补飞机以前全部不上传负载了 ，导致下面的负载版本都不可见了

                allInstances.Add(new LoudSpeakerControlViewModel(_uiContext, new LoadDevice() { SNCode = "90ea8d29" })
                {
                    // The SN code given here matches the speaker case in BuildLoadDeviceInstance,
                    // so this default entry looks like a reported speaker.
                    ResourceKeyForName = "Speaker",
                    SelectedCopterModel = this
                });

                #endregion
            }

            // Devices are initialised one at a time, so one slow TryInit delays all the devices
            // after it.
            foreach (var loadControlViewModelBase in allInstances)
            {
                if (loadControlViewModelBase != null)
                {
                    // The TryInit result is not used. A device whose initialisation fails is still
                    // enabled and listed.
                    bool succeed = await loadControlViewModelBase.TryInit(this, token);
                    loadControlViewModelBase.IsEnabled = true;
                    this.LoadControlViewModels.Add(loadControlViewModelBase);
                }
            }
            // Selecting the first device also sets CameraControlViewModel through the
            // SelectedLoadControlViewModel setter.
            this.SelectedLoadControlViewModel = this.LoadControlViewModels.FirstOrDefault();


            // Runs after the list is complete, because the parameter value depends on which
            // devices are present.
            await CheckIfCompassDisturbedAndModifyParam();
            // Any single device that occupies channel 6 turns off manual changes to that channel.
            IsAllowModifyChannel6 = !LoadControlViewModels.Any(x => x is IOccupiedChannel6Device);
        }

        /// <summary>
        /// Disposes each listed view model but leaves them in the collection.
        /// InitLoadControlViewModels clears the list afterwards.
        /// </summary>
        public void DisposeLoadControlViewModels()
        {
            foreach (var loadControlViewModelBase in this.LoadControlViewModels)
            {
                loadControlViewModelBase.Dispose();
            }
        }

        /// <summary>
        /// Maps one reported load device to the view models that control it by exact match on its
        /// SN code. Output: null for an empty or null code, an empty list for a code not in the
        /// switch, otherwise one or two view models. Every created view model gets this copter
        /// model and a name key. Most keys are resource names; the two ball-camera entries get an
        /// already looked-up string.
        /// </summary>
        private static void BuildLoadDeviceInstance(LoadDevice loadDevice, CopterModel copterModel, SynchronizationContext uiContext, out List<LoadControlViewModelBase> loadDeviceInstances)
        {
            // string.IsNullOrEmpty covers both a null code and an empty one, and gives the null
            // output.
            if (!string.IsNullOrEmpty(loadDevice.SNCode))
            {
                loadDeviceInstances = new List<LoadControlViewModelBase>();
                // Matching is ordinal and case-sensitive, so a code that differs only in letter
                // case falls to the default case.
                switch (loadDevice.SNCode)
                {
                    // Stacked case labels let two SN codes share one view model type.
                    case "ee444f1c":
                    case "c745933c":

                        loadDeviceInstances.Add(new BallCameraControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = App.LangMgr.GetResource("BallCamera"),
                            SelectedCopterModel = copterModel
                        });
                        break;

                    case "0b0c5c26":
                    case "073794d9":

                        loadDeviceInstances.Add(new SYLANEXZoomCameraControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "SYLANEXZoomCamera",
                            SelectedCopterModel = copterModel
                        });


                        break;
                    case "11411585"://红外相机：11411585
                        loadDeviceInstances.Add(new InfraredCameraControlViewModel2(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "InfraredCamera",
                            SelectedCopterModel = copterModel
                        });
                        break;


                    case "77ea8334":

                        loadDeviceInstances.Add(new CastWarehouseControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "Chuck",
                            SelectedCopterModel = copterModel
                        });
                        break;
                    case "90ea8d29":

                        loadDeviceInstances.Add(new LoudSpeakerControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "Speaker",
                            SelectedCopterModel = copterModel
                        });
                        break;
                    case "0f259078"://探照灯：0f259078

                        loadDeviceInstances.Add(new SearchlightControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "Searchlight",
                            SelectedCopterModel = copterModel
                        });
                        break;
                    case "aa6981e4"://红外相机1：aa6981e4
                        loadDeviceInstances.Add(new InfraredCameraControlViewModel2(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "InfraredCamera",
                            SelectedCopterModel = copterModel
                        });



                        // This SN code yields two view models for the same device, an infrared one
                        // and a ball-camera one, and both get the same LoadDevice.
                        loadDeviceInstances.Add(new BallCameraControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = App.LangMgr.GetResource("BallCamera"),
                            SelectedCopterModel = copterModel
                        });

                        break;

                    case "531a17c5":


                        loadDeviceInstances.Add(new SYLANEXZoomCameraWith360PTZControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "SYLANEXZoomCamera360PTZ",
                            SelectedCopterModel = copterModel
                        });
                        break;
                    case "6e2036d8":
                        loadDeviceInstances.Add(new PrireRaBallCameraControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "EHCameraName",
                            SelectedCopterModel = copterModel
                        });
                        break;


                    case "e2f12e37":
                        loadDeviceInstances.Add(new PrireRaZoomCameraControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "EHZCameraName",
                            SelectedCopterModel = copterModel
                        });
                        break;

                    case "c824de0b":
                        loadDeviceInstances.Add(new AirMonitorControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "AirMonitor",
                            SelectedCopterModel = copterModel
                        });
                        break;

                    case "e5e97a26":
                    case "a4a5a13b":
                        loadDeviceInstances.Add(new Z36NZoomCameraControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "Z30NZoomCamera",
                            SelectedCopterModel = copterModel
                        });
                        break;
                    case "f718978c":
                        loadDeviceInstances.Add(new RadarControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "EHMMWave4DrRadar",
                            SelectedCopterModel = copterModel
                        });
                        break;
                    case "b6b46d30":
                        loadDeviceInstances.Add(new PrireRaUnhookControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "PrireRaUnhookControl",
                            SelectedCopterModel = copterModel
                        });
                        break;
                    case "c620c2f7":
                        loadDeviceInstances.Add(new PEPControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "PEP",
                            SelectedCopterModel = copterModel
                        });
                        break;

                    case "560f4c2d":
                        loadDeviceInstances.Add(new T2D_10XZoomCameraControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "T2D_10XZoomCamera",
                            SelectedCopterModel = copterModel
                        });
                        break;

                    case "8086f075":
                        loadDeviceInstances.Add(new Viewpro30XZoomCameraControlViewModel(uiContext, loadDevice)
                        {
                            ResourceKeyForName = "Viewpro30XZoomCameraControlViewModel",
                            SelectedCopterModel = copterModel
                        });
                        break;
                    // Unknown codes leave the freshly created list empty rather than null. The
                    // caller's Any() check handles both outcomes the same way.
                    default:
                        break;
                }
            }
            else
            {
                loadDeviceInstances = null;
            }
        }

        #region CheckIfCompassDisturbed
        /// <summary>
        /// For the three listed copter types, sets VIB_OFFSET_ENABLE to 0 when any loaded device
        /// implements ICompassInterferencedDevice, otherwise to 1. It reads the current value first
        /// and writes only on a difference, so an unchanged configuration causes no parameter
        /// write.
        /// </summary>
        private async Task CheckIfCompassDisturbedAndModifyParam()
        {
            if (Copter != null && (Copter.CopterType == PrireRa.Copters.PrireRaCopterType.EH216_S_SSJ_2 || Copter.CopterType == PrireRa.Copters.PrireRaCopterType.EH216_S_2018||Copter.CopterType==PrireRaCopterType.EH216_S_CANADA_SSJ))
            {
                bool compassDisturbed = LoadControlViewModels.Any(x => x is ICompassInterferencedDevice);
                // For example, a listed device that interferes with the compass gives 0; a list
                // with no such device, or an empty one, gives 1.
                float desiredValue = compassDisturbed ? 0 : 1;

                try
                {
                    // Only a TimeoutException from the read or the write is caught and logged. Any
                    // other exception propagates out to InitLoadControlViewModels and its caller.
                    float oldValue = await Copter.GetParamAsync("VIB_OFFSET_ENABLE");
                    if (oldValue != desiredValue)
                    {
                        await Copter.SetParamAsync("VIB_OFFSET_ENABLE", desiredValue);
                    }
                }
                catch (TimeoutException)
                {
                    LogHelper.MainLog.Error($"modify the param {"VIB_OFFSET_ENABLE"} failed , the desired value is {desiredValue}");
                }

            }
        }
        #endregion
        #endregion LoadControl
        #region Control

        /// <summary>
        /// The four desired stick channels start at MEDIUM_VALUE. TimerForUpdateChannel_Tick sends
        /// them to the copter on each tick.
        /// </summary>
        private ushort _DesireChannel1 = MEDIUM_VALUE;

        public ushort DesireChannel1
        {
            get { return _DesireChannel1; }
            set { this.Set(() => this.DesireChannel1, ref this._DesireChannel1, value); }
        }

        private ushort _DesireChannel2 = MEDIUM_VALUE;

        public ushort DesireChannel2
        {
            get { return _DesireChannel2; }
            set { this.Set(() => this.DesireChannel2, ref this._DesireChannel2, value); }
        }

        private ushort _DesireChannel3 = MEDIUM_VALUE;

        public ushort DesireChannel3
        {
            get { return _DesireChannel3; }
            set { this.Set(() => this.DesireChannel3, ref this._DesireChannel3, value); }
        }

        private ushort _DesireChannel4 = MEDIUM_VALUE;

        public ushort DesireChannel4
        {
            get { return _DesireChannel4; }
            set { this.Set(() => this.DesireChannel4, ref this._DesireChannel4, value); }
        }
        #endregion Control

        #region Simple

        /// <summary>
        /// Times of the last red warning, compass error and IMU error raised from status text.
        /// Copter_PropertyChanged compares them with the current time to clear each flag after
        /// about 3 seconds.
        /// </summary>
        private DateTime _showedRedWarningTime;
        private DateTime _showedCompassErrorTime;
        private DateTime _showedIMUErrorTime;

        /// <summary>
        /// Status texts listed here never raise the red warning in Copter_GotLogData.
        /// </summary>
        private static readonly string[] NotAsErrorStatusTextCollection = new string[]
        {
            "NOT_AS_ERROR_STATUS_TEXT_1",
            "NOT_AS_ERROR_STATUS_TEXT_2",
            "NOT_AS_ERROR_STATUS_TEXT_3",
            "NOT_AS_ERROR_STATUS_TEXT_4",
        };

        /// <summary>
        /// Counts qualifying heartbeats; every fourth one queues a Track upload to the server
        /// uploader.
        /// </summary>
        private int _heartbeatCountToUploader;
        /// <summary>
        /// Counts qualifying location updates; every fourth one queues a Track upload to the cloud
        /// uploader.
        /// </summary>
        private int _countRecord;

        /// <summary>
        /// Created by StartHeartbeatJsonLoopIfNeeded and cancelled by StopHeartbeatJsonLoopIfNeeded
        /// to end the repeated writes early.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Time of the last accepted warning-list refresh in UpdateWarningTexts. Its default of
        /// DateTime.MinValue lets the first call through.
        /// </summary>
        private DateTime _preAddTime;

        private string _Index;
        public string Index
        {
            get { return _Index; }
            set { this.Set(() => this.Index, ref this._Index, value); }
        }


        private bool _IsInSurveyMode;
        public bool IsInSurveyMode
        {
            get { return _IsInSurveyMode; }
            set { this.Set(() => this.IsInSurveyMode, ref this._IsInSurveyMode, value); }
        }

        private int _CopterIndex;
        public int CopterIndex
        {
            get { return _CopterIndex; }
            set { this.Set(() => this.CopterIndex, ref this._CopterIndex, value); }
        }

        private Brush _CopterColor;
        public Brush CopterColor
        {
            get { return _CopterColor; }
            set { Set(() => CopterColor, ref _CopterColor, value); }
        }

        /// <summary>
        /// Selecting the copter also turns voice prompts on for it, and deselecting turns them off.
        /// </summary>
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                Set(() => IsSelected, ref _IsSelected, value);
                // Runs on every assignment, even when Set reports no change, so IsDisabledVoice is
                // always brought back in line with IsSelected.
                IsDisabledVoice = !IsSelected;
            }
        }

        private bool _HasCompassError;

        public bool HasCompassError
        {
            get { return _HasCompassError; }
            set { Set(() => HasCompassError, ref _HasCompassError, value); }
        }
        private bool _HasIMUError;

        public bool HasIMUError
        {
            get { return _HasIMUError; }
            set { Set(() => HasIMUError, ref _HasIMUError, value); }
        }


        private WayLine _WayLine;
        public WayLine WayLine
        {
            get { return _WayLine; }
            set { Set(() => WayLine, ref _WayLine, value); }
        }


        private string _ImageURL;

        public string ImageURL
        {
            get { return _ImageURL; }
            set { Set(() => ImageURL, ref _ImageURL, value); }
        }

        public int GroupId { get; set; }
        public string CopterId { get; set; }



        private double _TotalStretch = 0;
        public double TotalStretch
        {
            get { return _TotalStretch; }
            set { Set(() => TotalStretch, ref _TotalStretch, value); }
        }


        private double _GuidedTotalStretch = 0;
        public double GuidedTotalStretch
        {
            get { return _GuidedTotalStretch; }
            set { Set(() => GuidedTotalStretch, ref _GuidedTotalStretch, value); }
        }
        private double _GuidedStretch = 0;
        public double GuidedStretch
        {
            get { return _GuidedStretch; }
            set { Set(() => GuidedStretch, ref _GuidedStretch, value); }
        }

        private double _LastCanFlyStretch = 0;
        public double LastCanFlyStretch
        {
            get { return _LastCanFlyStretch; }
            set { Set(() => LastCanFlyStretch, ref _LastCanFlyStretch, value); }
        }


        private bool _IsShowHeartbeatMark;
        public bool IsShowHeartbeatMark
        {
            get { return _IsShowHeartbeatMark; }
            set { Set(() => IsShowHeartbeatMark, ref _IsShowHeartbeatMark, value); }
        }

        public bool NeedPair { get; set; }


        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { Set(() => Name, ref _Name, value); }
        }

        public string ConnectParam { get; set; }


        private bool _IsEnabledReadWpList = true;

        public bool IsEnabledReadWpList
        {
            get => _IsEnabledReadWpList;
            set { Set(() => IsEnabledReadWpList, ref _IsEnabledReadWpList, value); }
        }

        private bool _IsEnabledWriteWpList = true;

        public bool IsEnabledWriteWpList
        {
            get => _IsEnabledWriteWpList;
            set { Set(() => IsEnabledWriteWpList, ref _IsEnabledWriteWpList, value); }
        }

        private bool _IsShowSlideToUnlockView;
        public bool IsShowSlideToUnlockView
        {
            get { return _IsShowSlideToUnlockView; }
            set
            {
                Set(() => IsShowSlideToUnlockView, ref _IsShowSlideToUnlockView, value);
            }
        }

        private bool _IsShowImportWayLinePopup;
        public bool IsShowImportWayLinePopup
        {
            get { return _IsShowImportWayLinePopup; }
            set
            {
                Set(() => IsShowImportWayLinePopup, ref _IsShowImportWayLinePopup, value);
            }
        }

        public bool IsEnabledDbRecordLog { get; set; } = true;


        private bool _IsShowUnlockButton = true;
        public bool IsShowUnlockButton
        {
            get { return _IsShowUnlockButton; }
            set { Set(() => IsShowUnlockButton, ref _IsShowUnlockButton, value); }
        }

        public bool IsAutoReadWaypointsOnce { get; set; }

        /// <summary>
        /// Default guided altitude of 50, in whatever units the consumers of this property use.
        /// </summary>
        private float _AltitudeForGuided = 50;

        public float AltitudeForGuided
        {
            get => _AltitudeForGuided;
            set { Set(() => AltitudeForGuided, ref _AltitudeForGuided, value); }
        }


        private float _AltitudeForGuidedTemp;

        public float AltitudeForGuidedTemp
        {
            get => _AltitudeForGuidedTemp;
            set { Set(() => AltitudeForGuidedTemp, ref _AltitudeForGuidedTemp, value); }
        }

        private bool _IsAutoSyncAltitudeForGuided = true;
        public bool IsAutoSyncAltitudeForGuided
        {
            get => _IsAutoSyncAltitudeForGuided;
            set { Set(() => IsAutoSyncAltitudeForGuided, ref _IsAutoSyncAltitudeForGuided, value); }
        }

        /// <summary>
        /// Incremented by AddNewLogInfo, which wraps it back to 0 at ulong.MaxValue.
        /// </summary>
        private ulong _LogCount = 0;
        public ulong LogCount
        {
            get { return _LogCount; }
            set
            {
                Set(() => LogCount, ref _LogCount, value);
            }
        }

        private bool _IsShowedTourProgress;
        public bool IsShowedTourProgress
        {
            get { return _IsShowedTourProgress; }
            set { Set(() => IsShowedTourProgress, ref _IsShowedTourProgress, value); }
        }


        private bool _IsShowedRedWarning;
        public bool IsShowedRedWarning
        {
            get { return _IsShowedRedWarning; }
            set { Set(() => IsShowedRedWarning, ref _IsShowedRedWarning, value); }
        }


        public bool IsDisabledVoice { get; set; }

        private bool _IsInDGPSState;
        public bool IsInDGPSState
        {
            get { return _IsInDGPSState; }
            set { Set(() => IsInDGPSState, ref _IsInDGPSState, value); }


        }

        private bool _IsReloadingLoadDevice;
        public bool IsReloadingLoadDevice
        {
            get { return _IsReloadingLoadDevice; }
            set { Set(() => IsReloadingLoadDevice, ref _IsReloadingLoadDevice, value); }


        }

        private bool _IsEnabledTakeOffBtn = true;
        public bool IsEnabledTakeOffBtn
        {
            get { return _IsEnabledTakeOffBtn; }
            set { Set(() => IsEnabledTakeOffBtn, ref _IsEnabledTakeOffBtn, value); }
        }

        private string _RequestCopterID;
        public string RequestCopterID
        {
            get { return _RequestCopterID; }
            set { Set(() => RequestCopterID, ref _RequestCopterID, value); }
        }

        public bool IsWaylineFromSimpleAction { get; set; }

        private string _LocationName;
        public string LocationName
        {
            get { return _LocationName; }
            set { Set(() => LocationName, ref _LocationName, value); }
        }

        public PointLatLng? HomeWaypointFromFCS { get; set; }

        /// <summary>
        /// Reloads the payload devices unless a reload is already running. bForceToReload skips
        /// that check. The existing view models are disposed first, then rebuilt by
        /// InitLoadControlViewModels.
        /// </summary>
        public async Task RefreshLoadDevicesAsync(bool bForceToReload = false)
        {
            // IsReloadingLoadDevice acts as a simple busy flag so overlapping callers don't
            // rebuild the list at the same time.
            if (!this.IsReloadingLoadDevice || bForceToReload)
            {
                this.IsReloadingLoadDevice = true;

                this.DisposeLoadControlViewModels();
                var cts = new CancellationTokenSource();

                try
                {
                    // The token source is local and never cancelled, so TaskCanceledException
                    // comes only from cancellation inside the initialisation. Exceptions of other
                    // types leave this method before the busy flag is reset.
                    await this.InitLoadControlViewModels(cts.Token);
                }
                catch (TaskCanceledException)
                {

                }
                // The flag is reset only after a normal finish or a TaskCanceledException.
                this.IsReloadingLoadDevice = false;
            }

        }


        /// <summary>
        /// For authorized connections, sends a fixed JSON command five times, one second apart,
        /// over the copter connection on a background task. It does nothing unless the copter is an
        /// EHCopter and both the access token and RequestCopterID are non-empty. The method returns
        /// at once and does not wait for the writes.
        /// </summary>
        public void StartHeartbeatJsonLoopIfNeeded(string accessToken)
        {
            if (this.IsConnectedFromAuthorized)
            {
                var copter = this.Copter;
                // All three preconditions are checked here; failing any of them sends nothing and
                // creates no token source.
                if (copter is EHCopter ehCopter && !string.IsNullOrEmpty(accessToken) && !string.IsNullOrEmpty(RequestCopterID))
                {
                    // The token and copter ID are inserted as they are, with no JSON escaping, and
                    // the doubled braces produce literal braces in the interpolated string.
                    string callingOpCmd = $@"{{""Command"":4096,""HttpAuthorization"":""{accessToken}"",
                        ""Version"":""1.0.0"",""CopterID"":""{RequestCopterID}"",
                        ""Content"":{{""AppOP"":[{{""Param00"":0,""Seq"":65535,""Param30"":0,""Param31"":3,""Param32"":0,
            ""Param60"":0,""Param61"":0,""Param62"":0,""Param90"":0,""FlightRight"":0,""ReplyTimeout"":0,""Timeout"":60,""Type"":11}}],
            ""AppOPServerCtrl"":0,""FlightID"":""""}}}}";
                    // Encoded once and reused for every write.
                    byte[] buffer = Encoding.UTF8.GetBytes(callingOpCmd);

                    // A new source replaces any earlier one, so Stop cancels only the most recent
                    // loop.
                    this._cts = new CancellationTokenSource();

                    // The task is not awaited. A failure in WriteAsync ends the loop without
                    // reaching the caller, because only TaskCanceledException is caught.
                    Task.Run(async () =>
                    {
                        try
                        {
                            // count-- > 0 starting at 5 passes for 5, 4, 3, 2 and 1, giving
                            // exactly five writes.
                            int count = 5;
                            while (count-- > 0)
                            {
                                await ehCopter.Connection.WriteAsync(buffer, 0, buffer.Length);
                                // Cancelling the source ends this delay with
                                // TaskCanceledException, which stops the loop quietly.
                                await Task.Delay(1000, _cts.Token);
                            }
                        }
                        catch (TaskCanceledException)
                        {

                        }
                    });

                }
            }



        }

        /// <summary>
        /// Cancels the pending heartbeat writes. It does nothing when the connection was not
        /// authorized or no loop was ever started.
        /// </summary>
        public void StopHeartbeatJsonLoopIfNeeded()
        {
            if (this.IsConnectedFromAuthorized)
            {
                this._cts?.Cancel();
            }
        }

        /// <summary>
        /// Replaces the bound warning list, keeping at most 12 entries. A null argument clears the
        /// list at once. Non-null updates are throttled to one per second, and updates inside that
        /// second are dropped rather than queued.
        /// </summary>
        public void UpdateWarningTexts(IEnumerable<string> contentList)
        {
            // Clearing with null skips the throttle, so a cleared BMS error removes the texts at
            // once.
            if (contentList == null)
            {
                RunOnUIThread(() =>
                {
                    this.BMSWarningTextList.Clear();
                });
            }
            else
            {
                // For example, calls at 0.0 s, 0.5 s and 1.2 s after the last accepted one: the
                // first and the third pass, and the 0.5 s call is ignored.
                if ((DateTime.Now - this._preAddTime).TotalSeconds > 1)
                {
                    this._preAddTime = DateTime.Now;

                    RunOnUIThread(() =>
                    {
                        // The list is replaced, not appended to, so only the latest accepted batch
                        // is shown.
                        this.BMSWarningTextList.Clear();
                        foreach (var content in contentList)
                        {
                            // Entries past the twelfth are skipped, so a batch of 15 texts shows
                            // its first 12.
                            if (this.BMSWarningTextList.Count < 12)
                            {
                                this.BMSWarningTextList.Add(content);
                            }
                        }
                    });
                }
            }


        }


        /// <summary>
        /// Moves the home marker once per unlock cycle. The point is the home point from the flight
        /// controller, unless isByCopterPosition is set or that point is null, in which case the
        /// copter's current position is used. It also removes the whole drawn flight trail.
        /// HasUpdatedHomePosition blocks repeat runs until Copter_PropertyChanged clears it when
        /// the copter locks.
        /// </summary>
        public void UpdateHomeMarkerIfNeeded(bool isByCopterPosition)
        {
            if (!this.CopterMapContext.HasUpdatedHomePosition)
            {
                double lat;
                double lng;
                // The pattern match also checks that HomeWaypointFromFCS has a value.
                if (!isByCopterPosition && this.HomeWaypointFromFCS is PointLatLng pWgs84Home)
                {
                    lat = pWgs84Home.Lat;
                    lng = pWgs84Home.Lng;
                }
                else
                {
                    lat = this.Copter.Latitude;
                    lng = this.Copter.Longitude;
                }


                // Positions arrive as WGS84 and the map draws in GCJ02, so the point is converted
                // in place before it is used.
                PrireRa.IndustryToolDesktop.Views.MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);


                // Runs synchronously, so the marker and trail are updated before the flag below is
                // set.
                RunOnUIThread(() =>
                {
                    try
                    {
                        var marker = this.CopterMapContext.HomeMarker;

                        if (marker != null)
                        {
                            marker.Position = new PointLatLng(lat, lng);//设置位置
                            if (marker.Shape is PinpointShape pins)
                            {
                                pins.Visibility = Visibility.Visible;
                            }
                        }

                        // The loop walks backwards so RemoveAt does not shift the items still to
                        // be visited. Each point is also removed from the map's marker collection.
                        for (int index = this.CopterMapContext.FloughtTrail.Count - 1; index >= 0; index--)
                        {
                            var flAlt = this.CopterMapContext.FloughtTrail[index];

                            this.CopterMapContext.FloughtTrail.RemoveAt(index);
                            this.CopterMapContext.MapView.Markers.Remove(flAlt);

                        }

                    }
                    catch (Exception ex)
                    {
                        LogHelper.MainLog.Error(ex);
                    }
                });

                // Set even when the UI work threw and was logged, so a failed update is not
                // retried until the flag is reset.
                this.CopterMapContext.HasUpdatedHomePosition = true;

            }
        }

        /// <summary>
        /// Called when the copter's current mission sequence changes. If the way line has a takeoff
        /// waypoint and an EH copter is not in Auto mode, or is in Auto with no inner mode, it
        /// links the copter marker to the first go-to waypoint and fixes the home marker at the
        /// copter's position.
        /// </summary>
        protected static void HandleCurrentMissionIndexChanged(CopterModel copterModel)
        {
            var wayLine = copterModel.WayLine;
            if (wayLine != null)
            {
                // Only the first item that is a MissionEx with a TakeOff action is used.
                var takeOffWaypoint = wayLine.SubItems.FirstOrDefault(x => x is MissionEx mission && mission.ActionType == FlightActionType.TakeOff) as MissionEx;
                if (takeOffWaypoint != null && copterModel.Copter is EHCopter ehCopter)
                {
                    if (ehCopter.Mode != FlightMode.Auto || ehCopter.InnerMode == InnerMode.None)
                    {
                        // The link is made only once the home marker and its shape exist; the call
                        // waits for the UI thread.
                        copterModel.RunOnUIThread(() =>
                        {
                            var homeMarker = copterModel.CopterMapContext.HomeMarker;
                            if (homeMarker != null && homeMarker.Shape != null)
                            {
                                MarkUpdateHelper.LinkCopterMakerToFirstGoToWpIfNeeded(copterModel, takeOffWaypoint);
                            }
                        }, false);
                        // Passing true makes the home marker use the copter's current position
                        // rather than the flight controller's home point.
                        copterModel.UpdateHomeMarkerIfNeeded(true);
                    }
                }
            }
        }
        #endregion Simple

        #region log

        /// <summary>
        /// Newest-first log of status texts, capped at 10 entries by AddNewLogInfo.
        /// </summary>
        private readonly ObservableCollection<LogInfo> _LogInfos = new ObservableCollection<LogInfo>();

        public ObservableCollection<LogInfo> LogInfos => _LogInfos;

        /// <summary>
        /// Inserts a time-stamped entry at the top and marks it as the newest, after clearing that
        /// mark on the previous top entry. When the list goes above 10 it drops the oldest entry.
        /// It also counts each entry, wrapping at ulong.MaxValue. Null is ignored. Callers run this
        /// on the UI thread because the collection is bound.
        /// </summary>
        protected void AddNewLogInfo(LogInfo info)
        {
            if (info != null)
            {
                // The entry at index 0 is the previous newest, because entries are always inserted
                // at the front.
                LogInfo lastLog = LogInfos.FirstOrDefault();
                if (lastLog != null)
                {
                    lastLog.IsNewest = false;
                }
                info.Time = DateTime.Now;
                info.IsNewest = true;
                LogInfos.Insert(0, info);
                // With 10 entries present, the 11th insert pushes the count to 11 and the last
                // (oldest) entry is removed, giving 10 again.
                if (LogInfos.Count > 10)
                {
                    LogInfos.RemoveAt(LogInfos.Count - 1);
                }

                // The wrap to 0 keeps the increment from overflowing an unsigned value.
                LogCount = LogCount < ulong.MaxValue ? LogCount + 1 : 0;
            }

        }
        #endregion log

        #region BMS WarningTexts

        /// <summary>
        /// BMS and status warning texts shown to the user. Filled by UpdateWarningTexts and trimmed
        /// by RemoveLastItemFromBmsTextWarning.
        /// </summary>
        private readonly ObservableCollection<string> bmsWarningTextList = new ObservableCollection<string>();

        public ObservableCollection<string> BMSWarningTextList => bmsWarningTextList;

        /// <summary>
        /// Removes the last shown warning on the UI thread and waits for it. An empty list is left
        /// as it is.
        /// </summary>
        public void RemoveLastItemFromBmsTextWarning()
        {
            RunOnUIThread(() =>
            {
                if (BMSWarningTextList.Any())
                {
                    BMSWarningTextList.RemoveAt(BMSWarningTextList.Count - 1);
                }
            },false);


        }
        #endregion

        #region RepairableWarnings

        /// <summary>
        /// Warnings that the user can act on. It is synchronized with this object as the lock,
        /// because Copter_GotLogData adds to it from the copter's event thread.
        /// </summary>
        private readonly ObservableCollection<RepairableWarningInfo> _RepairableWarnings = new ObservableCollection<RepairableWarningInfo>();

        public ObservableCollection<RepairableWarningInfo> RepairableWarnings => _RepairableWarnings;

        #endregion

        #region 超红色提示

        /// <summary>
        /// Runs action through the UI context. With isAsyncInvoke it is queued with Post and this
        /// returns at once; otherwise it goes through Send and this waits for it to finish. When
        /// the caller is already on the UI context, Current is used for the same Post or Send.
        /// </summary>
        protected void RunOnUIThread(Action action, bool isAsyncInvoke = false)
        {
            // The asynchronous branch is used where the caller must not wait, as in the
            // mode-change and unlock handlers.
            if (isAsyncInvoke)
            {
                if (_uiContext != SynchronizationContext.Current)
                {
                    _uiContext.Post((e) =>
                    {
                        action.Invoke();
                    }, null);
                }
                else
                {
                    SynchronizationContext.Current.Post((e) =>
                    {
                        action.Invoke();
                    }, null);

                }

            }
            else
            {
                // Send blocks the calling event thread until the UI work ends, which is why the
                // map and log updates finish before the next statement.
                if (_uiContext != SynchronizationContext.Current)
                {
                    _uiContext.Send((e) =>
                    {
                        action.Invoke();
                    }, null);
                }
                else
                {

                    SynchronizationContext.Current.Send((e) =>
                    {
                        action.Invoke();
                    }, null);
                }
            }

        }


        #endregion 超红色提示

        #region Copter

        /// <summary>
        /// The live copter connection whose events drive this model.
        /// </summary>
        private ICopter _Copter;

        /// <summary>
        /// Swapping the copter moves every event subscription and the uploaders' copter reference
        /// from the old instance to the new one. Dispose sets it to null to detach everything.
        /// </summary>
        public ICopter Copter
        {
            get { return _Copter; }
            set
            {
                var oldVal = _Copter;
                // Rewiring happens only when Set reports a change, so assigning the same copter
                // again does not subscribe twice.
                if (Set(() => Copter, ref _Copter, value))
                {
                    // Unsubscribing from the old copter first stops its late events from updating
                    // this model.
                    if (oldVal != null)
                    {
                        oldVal.HeartbeatReceived -= Copter_HeartbeatReceived;
                        oldVal.StateChanged -= Copter_StateChanged;
                        oldVal.ModeChanged -= Copter_ModeChanged;
                        oldVal.PropertyChanged -= Copter_PropertyChanged;
                        oldVal.BatteryErrorOccurred -= Copter_BatteryErrorOccurred;
                        oldVal.GotLogData -= Copter_GotLogData;
                        oldVal.LocationChanged -= Copter_LocationChanged;
                        UCloudReportUploader.SetCopter(null);
                        PrireRaServerReportUploader.SetCopter(null);

                        if (oldVal is CopterImplSharedPart oldSharedPart)
                        {
                            oldSharedPart.BMS.PropertyChanged -= Copter_BMSPropertyChanged;
                        }

                    }

                    // Handlers are attached only when the new value is not null; null just leaves
                    // everything detached.
                    if (_Copter != null)
                    {
                        _Copter.HeartbeatReceived += Copter_HeartbeatReceived;
                        _Copter.StateChanged += Copter_StateChanged;
                        _Copter.ModeChanged += Copter_ModeChanged;
                        _Copter.PropertyChanged += Copter_PropertyChanged;
                        _Copter.BatteryErrorOccurred += Copter_BatteryErrorOccurred;
                        _Copter.GotLogData += Copter_GotLogData;
                        _Copter.LocationChanged += Copter_LocationChanged;

                        UCloudReportUploader.SetCopter(_Copter);
                        PrireRaServerReportUploader.SetCopter(_Copter);

                        if (_Copter  is CopterImplSharedPart newSharedPart)
                        {
                            newSharedPart.BMS.PropertyChanged += Copter_BMSPropertyChanged;
                        }
                    }

                    // Runs on every change, including a change to null, so the reply manager sees
                    // the current copter state.
                    ReplyCopterIdManager.SetCopter(this);

                }
            }
        }

        /// <summary>
        /// Setting a manager hands it a back-reference to this model. Setting null just clears the
        /// field and raises no change notification.
        /// </summary>
        public MissionQueueManager MissionQueueManager
        {
            get { return _MissionQueueManager; }
            set
            {
                _MissionQueueManager = value;
                if (_MissionQueueManager != null)
                {
                    _MissionQueueManager.CopterModel = this;
                }
            }
        }


        /// <summary>
        /// The data-entity record behind this model. The constructor sets it to a new entity when
        /// none is passed, so it starts non-null.
        /// </summary>
        private Copter _CopterEx;
        public Copter EFEntity
        {
            get { return _CopterEx; }
            set { _CopterEx = value; }
        }

        /// <summary>
        /// A second copter connection used for the PTZ camera. When one is set, the channel timer
        /// uses SetChannelsAsync for every copter type.
        /// </summary>
        private ICopter _myrangeCrafter;

        public ICopter CopterForPTZCamera
        {
            get { return _myrangeCrafter; }
            set { this.Set(() => this.CopterForPTZCamera, ref  this._myrangeCrafter, value); }
        }
        #endregion Copter

        #region Power
        /// <summary>
        /// Cache of monitored parameters; only stored and announced here.
        /// </summary>
        private MonitoredParamsBase<ParamModel> _FSParamsCache;

        public MonitoredParamsBase<ParamModel> FSParamsCache
        {
            get { return _FSParamsCache; }
            set { this.Set(() => this.FSParamsCache, ref  this._FSParamsCache, value); }
        }


        private PIDParamsBase _PIDParams;

        public PIDParamsBase PIDParams
        {
            get { return this._PIDParams; }
            internal set { this.Set(() => this.PIDParams, ref  this._PIDParams, value); }
        }


        #endregion Power

        #region Adaptation

        /// <summary>
        /// Plain auto-property behaviour with no change notification.
        /// </summary>
        private AdaptationType _Adaptation;

        public AdaptationType Adaptation
        {
            get { return _Adaptation; }
            set { _Adaptation = value; }
        }
        #endregion Adaptation

        #region CameraControl

        /// <summary>
        /// Set by SelectedLoadControlViewModel, or protected subclasses, and disposed in Dispose.
        /// </summary>
        private CameraControlViewModelBase _CameraControlViewModel;
        public CameraControlViewModelBase CameraControlViewModel
        {
            get { return _CameraControlViewModel; }
            protected set
            {
                Set(() => CameraControlViewModel, ref _CameraControlViewModel, value);
            }
        }

        #endregion CameraControl

        #region Image

        public ImageViewModel ImageViewModel { get; protected set; }

        #endregion Image

        #region ReplyCopterId

        public ReplyCopterIdManager ReplyCopterIdManager { get; protected set; }

        #endregion ReplyCopterId

        #region TakeOffAltitude

        /// <summary>
        /// Takeoff altitude starts at 15 within a range of 10 to 500.
        /// </summary>
        private ParamModel _TakeOffAltitude = new ParamModel()
        {
            MinValue = 10,
            MaxValue = 500,
            Value = 15,
        };

        public ParamModel TakeOffAltitude
        {
            get { return _TakeOffAltitude; }
            set { Set(() => TakeOffAltitude, ref _TakeOffAltitude, value); }
        }



        #endregion

        #region IntelliProgressParam

        private IntelliProgressParam _IntelliProgressParam;

        public IntelliProgressParam IntelliProgressParam
        {
            get { return _IntelliProgressParam; }
            protected set { Set(() => IntelliProgressParam, ref _IntelliProgressParam, value); }
        }



        #endregion

        #region TimerForUpdateChannel 

        /// <summary>
        /// Repeatedly sends the desired channels to the copter. InitBasicControl sets its timing
        /// and handlers.
        /// </summary>
        private DelayProcessDispatcherTimer _TimerForUpdateChannel = new DelayProcessDispatcherTimer();


        public DelayProcessDispatcherTimer TimerForUpdateChannel => _TimerForUpdateChannel;


        /// <summary>
        /// Each tick caps channel 3 during low-battery landing and holds channels 1 and 2 at 1500
        /// inside a no-fly zone. It then sends the four values. Only copters that derive from
        /// CopterImplSharedPart get channel updates.
        /// </summary>
        private void TimerForUpdateChannel_Tick(object sender, EventArgs e)
        {
            if (this.Copter is CopterImplSharedPart copterSharedPart)
            {
                // The backing field is passed by ref, so the cap changes the stored value without
                // raising a property change.
                FixChannel3IfLowPowerLanding(this, ref this._DesireChannel3);
                // The no-fly override applies only while the geo guard is enabled and reports the
                // copter inside a no-fly area.
                if (this.GeoGuardMonitor.IsEnabled)
                {
                    if (this.GeoGuardMonitor.IsInNoFly)
                    {
                        _DesireChannel1 = 1500;
                        _DesireChannel2 = 1500;
                    }
                }


                // The send calls are not awaited, so a failed send is not seen here.
                if (CopterForPTZCamera != null)
                {
                    copterSharedPart.SetChannelsAsync(_DesireChannel1, _DesireChannel2, DesireChannel3, DesireChannel4);
                }
                else if (copterSharedPart.CopterType == PrireRaCopterType.EH216)
                {
                    // EH216 copters without a PTZ copter use the inner send method; every other
                    // case uses SetChannelsAsync.
                    copterSharedPart.SetChannelsAsyncInner(_DesireChannel1, _DesireChannel2, DesireChannel3, DesireChannel4);
                }
                else
                {
                    copterSharedPart.SetChannelsAsync(_DesireChannel1, _DesireChannel2, DesireChannel3, DesireChannel4);
                }

               
               
            }
        }

        /// <summary>
        /// While the copter is landing on low battery, limits channel 3 to ChannelTrimValue + 150.
        /// For example, a trim of 1500 gives a limit of 1650, so a desired 1800 becomes 1650 while
        /// 1600 is kept. Nothing changes for a null model, a non-shared copter, or when
        /// LowBatteryLand is false.
        /// </summary>
        private static void FixChannel3IfLowPowerLanding(CopterModel copterModel, ref ushort fixedChannel3)
        {
            if (copterModel != null)
            {
                if (copterModel.Copter is CopterImplSharedPart copterSharedPart)
                {
                    if (copterSharedPart.LowBatteryLand)
                    {
                        ushort limitChannel3 = (ushort)(copterSharedPart.ChannelTrimValue + 150);
                        if (fixedChannel3 > limitChannel3)
                        {
                            fixedChannel3 = limitChannel3;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The timer raises this after it has stopped; it runs the same send logic as a normal
        /// tick.
        /// </summary>
        private void TimerForUpdateChannel_DelayTicked(object sender, EventArgs e)
        {
            this.TimerForUpdateChannel_Tick(sender, e);
        }
       
        /// <summary>
        /// Sets the timer's 200 ms tick interval, its 100 ms delay interval and 40 delayed tries,
        /// then attaches both handlers. The constructor calls this once; DisposeBasicControl undoes
        /// it.
        /// </summary>
        private void InitBasicControl()
        {
            this.TimerForUpdateChannel.DelayTryTimes = 40;
            this.TimerForUpdateChannel.Interval = TimeSpan.FromMilliseconds(200);
            this.TimerForUpdateChannel.DelayInterval = TimeSpan.FromMilliseconds(100);

            this.TimerForUpdateChannel.Tick += TimerForUpdateChannel_Tick;
            this.TimerForUpdateChannel.DelayTickedAfterStopped += TimerForUpdateChannel_DelayTicked;

        }

        /// <summary>
        /// Detaches both handlers before stopping the timer, so stopping cannot trigger one more
        /// send.
        /// </summary>
        private void DisposeBasicControl() 
        {
            this.TimerForUpdateChannel.Tick -= TimerForUpdateChannel_Tick;
            this.TimerForUpdateChannel.DelayTickedAfterStopped -= TimerForUpdateChannel_DelayTicked;

            this.TimerForUpdateChannel.Stop(false);
        }
        #endregion

        #region MissionQueueManager

        private MissionQueueManager _MissionQueueManager;

        #endregion

        #region Map

        /// <summary>
        /// Created on first access and kept for the model's lifetime.
        /// </summary>
        private CopterMapContext _CopterMapContext;

        public CopterMapContext CopterMapContext => _CopterMapContext ?? (_CopterMapContext = new CopterMapContext());

        #endregion

        #region Report

        /// <summary>
        /// Both uploaders are created in the constructor, pointed at the current copter by the
        /// Copter setter, fed upload actions by the event handlers, and disposed in Dispose.
        /// </summary>
        private readonly UCloudReportUploader _UCloudReportUploader;

        private readonly PrireRaServerReportUploader _PrireRaServerReportUploader;

        public UCloudReportUploader UCloudReportUploader => _UCloudReportUploader;

        public PrireRaServerReportUploader PrireRaServerReportUploader => _PrireRaServerReportUploader;

        #endregion

        #region GeoGuardMonitor

        /// <summary>
        /// Created in the constructor. The channel tick reads it to hold channels 1 and 2 in no-fly
        /// areas.
        /// </summary>
        private GeoGuardMonitor _GeoGuardMonitor;

        public GeoGuardMonitor GeoGuardMonitor
        {
            get { return _GeoGuardMonitor; }
            protected set { _GeoGuardMonitor = value; }
        }


        #endregion


        #region structure metho

        /// <summary>
        /// The UI synchronization context used by RunOnUIThread and handed to every load control
        /// view model.
        /// </summary>
        private readonly SynchronizationContext _uiContext;
        /// <summary>
        /// Builds the helpers in an order where each one finds its dependencies ready. Copter is
        /// not set here; assigning it later subscribes to its events. The simple actions, image
        /// view model and geo guard receive this model as their back-reference.
        /// </summary>
        public CopterModel(SynchronizationContext uiContext, Copter copter = null)
        {
            this._uiContext = uiContext;

            // A missing entity is replaced by an empty one so EFEntity is never null after
            // construction.
            EFEntity = copter ?? new Copter();

            _UCloudReportUploader = new UCloudReportUploader();
            _PrireRaServerReportUploader = new PrireRaServerReportUploader();

            RecordHelper.RegisterRecorder(this);


            // Using this object as the lock lets the bound collections be changed from the
            // copter's event threads without cross-thread binding errors.
            BindingOperations.EnableCollectionSynchronization(this.LoadControlViewModels, this);
            BindingOperations.EnableCollectionSynchronization(this.RepairableWarnings, this);
            this.InitSimpleActionData();

            ReplyCopterIdManager = new ReplyCopterIdManager();
            ImageViewModel = new ImageViewModel()
            {
                CopterModel = this,
            };
            this.IntelliProgressParam = new IntelliProgressParam();

            this.GeoGuardMonitor = new GeoGuardMonitor(this);
            InitBasicControl();



        }

        /// <summary>
        /// Stops the mission monitor, disposes both copter connections and then detaches from the
        /// main one. It then disposes the uploaders and helpers and undoes the collection
        /// synchronization and timer wiring.
        /// </summary>
        public void Dispose()
        {
            this.MissionQueueManager?.StopMonitor();

            // Disposal comes before the null assignment, so the setter still unsubscribes from
            // this instance and clears the uploaders' copter reference.
            this.Copter?.Dispose();
            CopterForPTZCamera?.Dispose();
            // This assignment must come before the uploaders are disposed, because the setter
            // calls SetCopter(null) on both of them.
            this.Copter = null;
            UCloudReportUploader.Dispose();
            PrireRaServerReportUploader.Dispose();
            this.CameraControlViewModel?.Dispose();

            RecordHelper.UnregisterRecorder(this);

            BindingOperations.DisableCollectionSynchronization(this.LoadControlViewModels);
            BindingOperations.DisableCollectionSynchronization(this.RepairableWarnings);
            this.DisposeSimpleActionData();
            ReplyCopterIdManager.Dispose();
            this.ImageViewModel.Dispose();
            this.DisposeBasicControl();
        }


        #endregion structure metho

        #region Commands

        // FlightControlViewModel2 (CopterListCommands piece) calls these after its slider dialog; they do what its other pieces do
        // with the copter (Land: the JoysticksAndFlightAssist piece; Hover: the WayLineWriting piece)

        public Task Land() => this.Copter?.LandAsync() ?? Task.FromResult(0);

        /// <summary>
        /// With no copter, a completed task is returned, so callers can await these commands
        /// without a null check.
        /// </summary>
        public Task Hover() => this.Copter?.HoverAsync() ?? Task.FromResult(0);

        public Task ReturnToLaunch() => this.Copter?.ReturnToLaunchAsync() ?? Task.FromResult(0);

        #endregion

        #region EventhHandler
        /// <summary>
        /// Reacts to state changes only from EH copters that are not on the new flight controller.
        /// It refreshes the home marker on recovery into go-to-waypoint, handles a new ESC error,
        /// and toggles the tour progress display. As async void, an exception from the mode switch
        /// does not reach the event source.
        /// </summary>
        protected virtual async void Copter_StateChanged(object sender, ValueChangedEventArgs<CopterState> e)
        {
            // sender is cast again inside the log call; it is known to be an EHCopter here, so the
            // Mode read is valid.
            if (sender is EHCopter eh1 && !eh1.IsNewFCS)
            {
                LogHelper.MainLog.Debug($"{this.Name}: {e.OldValue} -> {e.NewValue} ({(sender as CopterImplSharedPart).Mode})");


                // Leaving an IMU or ESC error straight into go-to-waypoint resets the home marker
                // to the copter's position.
                if (e.OldValue == CopterState.EH216_Error_IMUFatalError ||
                    e.OldValue == CopterState.EH216_Error_ESCError)
                {
                    if (e.NewValue == CopterState.EH216_Control_GoToWayPoint)
                    {
                        this.UpdateHomeMarkerIfNeeded(true);
                    }
                }


                // On a new ESC error the mission monitor may be stopped, the taken-off flag is
                // cleared, and the copter is told to enter go-to-waypoint mode.
                if (e.NewValue == CopterState.EH216_Error_ESCError)
                {
                    // The monitor is stopped only when the error follows the accompany lock state
                    // before takeoff.
                    if (e.OldValue == CopterState.EH216_Control_Accompany_LockHeadingAndPosition && this.MissionQueueManager != null && !this.MissionQueueManager.HasTakenOff)
                    {
                        this.MissionQueueManager?.StopMonitor();
                    }

                    if (this.MissionQueueManager!=null)
                    {
                        this.MissionQueueManager.HasTakenOff = false;
                    }

                    // The mode switch waits up to 2000 and its result is not used.
                    if (sender is EHCopter missionCopter)
                    {
                        bool bSucceed = await missionCopter.SetModeAsync(FlightMode.EH216_GotoWPMode, 2000);
                    }
                }

                // Any state other than these two hides tour progress and zeroes the guided
                // distance.
                if (e.NewValue == CopterState.EH216_Control_Tour_Start || e.NewValue == CopterState.Mission)
                {
                    this.IsShowedTourProgress = true;
                }
                else
                {
                    this.GuidedStretch = 0;
                    this.IsShowedTourProgress = false;
                }
            }
           
        }

        /// <summary>
        /// Runs on each heartbeat. It flips the heartbeat mark so the UI indicator blinks, and
        /// queues a Track upload to the server every fourth heartbeat while the copter is not in an
        /// error or update state.
        /// </summary>
        protected virtual void Copter_HeartbeatReceived(object sender, HeartbeatReceivedEventArgs e)
        {
            this.IsShowHeartbeatMark = !this.IsShowHeartbeatMark;
            // Heartbeats during ESC error, IMU fatal error, update or crash states are not
            // counted, so no track reports are queued then.
            if (sender is ICopter copterState && copterState.State != CopterState.EH216_Error_ESCError
                && copterState.State != CopterState.EH216_Error_IMUFatalError
                && copterState.State != CopterState.UnrecognizedStatus_BeingUpdatedNow
                && copterState.State != CopterState.UnrecognizedStatus_Crushed
                && copterState.State != CopterState.UnrecognizedStatus_PrepareForUpdating)
            {
                // For example, four counted heartbeats take the counter from 0 to 4; it resets to
                // 0 and one Track upload is queued.
                _heartbeatCountToUploader++;
                if (_heartbeatCountToUploader >= 4)
                {
                    _heartbeatCountToUploader = 0;
                    this.PrireRaServerReportUploader.Add(UploadAction.Track);
                }
            }


        }

        /// <summary>
        /// Logs and announces every mode change. For new-flight-controller copters it re-centres
        /// the sticks when switching from a guided or photo mode into quick, accompany-lock or
        /// loiter mode, and moves the home marker when return-home mode starts.
        /// </summary>
        private async void Copter_ModeChanged(object sender, ValueChangedEventArgs<FlightMode> e)
        {

            LogHelper.MainLog.Debug($"{Name}: mode changed from {e.OldValue}-> {e.NewValue}");

            // The voice announcement runs for every copter, whether or not it uses the new flight
            // controller.
            VoiceHelper.VoiceModeChanged(this);


            if (sender is ICopter copter && copter.IsNewFCS)
            {

                // Re-centring happens only for these three target modes and only after one of the
                // three source modes listed below.
                if (e.NewValue == FlightMode.Quick || e.NewValue == FlightMode.EH216_AccompanyLockMode || e.NewValue == FlightMode.EH216_LOITER_MODE)
                {
                    if (e.OldValue == FlightMode.Guide || e.OldValue == FlightMode.EH216_Guide || e.OldValue == FlightMode.EH216_PHOTO)
                    {
                        //一键返航和跟随 模式 混合切换，摇杆控制会偏滞
                        //解决该问题，就是重置摇杆控制的值

                        #region 规避前后摇杆偏高问题
                        DesireChannel1 = 1500;
                        DesireChannel2 = 1500;
                        DesireChannel3 = 1500;
                        DesireChannel4 = 1500;

                        // The copter's own desired channels are centred as well as the model's, so
                        // neither side keeps the old stick values.
                        copter.DesiredChannel1 = DesireChannel1;
                        copter.DesiredChannel2 = DesireChannel2;
                        copter.DesiredChannel3 = DesireChannel3;
                        copter.DesiredChannel4 = DesireChannel4;



                        // Stop(true) is a call on DelayProcessDispatcherTimer, whose stop
                        // behaviour is not shown here.
                        TimerForUpdateChannel.Stop(true);
                        // The UI reset message goes out 100 ms after the timer is stopped.
                        await Task.Delay(100);
                        // Posted, not sent, so this handler does not block on the UI thread.
                        RunOnUIThread(() =>
                        {
                            LogHelper.MainLog.Debug("reset the micro control view");
                            Messenger.Default.Send(new DesireToResetMicroCtrlViewMvvmMsg() { CopterModel = this });
                        },true);


                        #endregion
                    }
                }

                else if(e.NewValue==FlightMode.EH216_RETURN_HOME_MODE)
                {
                    // Return-home mode fixes the home marker at the copter's current position if
                    // it has not been set during this unlock cycle.
                    this.UpdateHomeMarkerIfNeeded(true);
                }
            }


        }
        /// <summary>
        /// Shows and announces BMS errors, but only for the selected copter; events for unselected
        /// copters are ignored. It also hides the slide-to-unlock view.
        /// </summary>
        protected virtual void Copter_BatteryErrorOccurred(object sender, BMSErrorsInfo e)
        {

            if (IsSelected==false)
            {
                return;
            }

            IsShowSlideToUnlockView = false;

            if (sender is CopterImplSharedPart copterSharedPart)
            {
                // The message uses the copter name, or CopterId when Name is null. The error code
                // is formatted as 8 uppercase hex digits, for example 26 becomes 0000001A.
                Messenger.Default.Send<string>($"无人机:{Name??CopterId} ,电池故障：{copterSharedPart.BMS.ErrorsInfo.BMSErrorCode.ToString("X8")}");
                // Only the first warning text is spoken, while up to 12 are shown through the
                // throttled UpdateWarningTexts.
                IEnumerable<string> list = ErrorStatusStaticResourceHelper.GetBMSWarningTexts(copterSharedPart);
                if (list != null && list.Any())
                {
                    UpdateWarningTexts(list);

                    VoiceHelper.VoiceBMSError(this, list.FirstOrDefault());
                }
                LogHelper.MainLog.Debug($"无人机:{Name} ,电池故障：");
            }

        }
        /// <summary>
        /// Clears the warning list when the BMS reports that its error has gone. Other BMS property
        /// changes are ignored.
        /// </summary>
        protected void Copter_BMSPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
            if (sender is CopterImplSharedPart machine)
            {
                // nameof yields the member name "HasBmsError", which is compared with the changed
                // property name.
                if (e.PropertyName == nameof(machine.BMS.HasBmsError))
                {
                    if (!machine.BMS.HasBmsError)
                    {
                        UpdateWarningTexts(null);
                    }

                }
            }
            
        }

        /// <summary>
        /// Processes each status text from the copter. It logs it, raises the compass or IMU error
        /// flags on matching texts, decides the red warning, records the battery-protected warning
        /// once, and speaks and shows a mapped error text. Null or empty text is ignored.
        /// </summary>
        protected virtual void Copter_GotLogData(object sender, EventArgs e)
        {
            if (sender is CopterImplSharedPart copterSharedPart)
            {
                // The text is read once so every check below sees the same value.
                var text = copterSharedPart.StatusText;
                if (text != null && !string.IsNullOrEmpty(text))
                {

                    // Waits for the UI thread so the log entry is added before the flags below are
                    // changed.
                    RunOnUIThread(() =>
                    {
                        AddNewLogInfo(new LogInfo() { Content = text });
                    },false);

                    // Matching is by substring, so any text containing either token raises the
                    // compass error.
                    if (text.Contains("EKF") || text.Contains("EHF"))
                    {
                        HasCompassError = true;
                        _showedCompassErrorTime = DateTime.Now;
                    }

                    // Only this exact string raises the IMU error.
                    if (text == "IMU fatal error: clear props, reboot autopilot")
                    {
                        HasIMUError = true;
                        _showedIMUErrorTime = DateTime.Now;
                    }

                    // Every non-empty text sets the red warning, except listed texts and texts
                    // starting with "Battery", which clear it. The time stamp restarts the
                    // 3-second expiry in Copter_PropertyChanged.
                    IsShowedRedWarning = !NotAsErrorStatusTextCollection.Contains(text) && !text.StartsWith("Battery");
                    _showedRedWarningTime = DateTime.Now;

                    #region BatteryProtected

                    // The flag makes this run once. The Any check also stops a second warning of
                    // this type from being added to RepairableWarnings.
                    if (!IsBatteryPretectedForBat && text.Contains(RepairableWarningType.BatBatteryProtected_KeyWord))
                    {
                        IsBatteryPretectedForBat = true;
                        if (!RepairableWarnings.Any(x => x.Type == RepairableWarningType.BatBatteryProtected))
                        {
                            RepairableWarnings.Add(new RepairableWarningInfo() { Type = RepairableWarningType.BatBatteryProtected });
                        }
                    }
                    

                    #endregion

                    // A text with no mapped error message gives an empty result and is neither
                    // spoken nor shown.
                    string msg = ErrorStatusStaticResourceHelper.GetStatusErrorText(text);

                    if (!string.IsNullOrEmpty(msg))
                    {
                        VoiceHelper.VoiceStatusTextError(this, msg);
                        UpdateWarningTexts(new List<string>() { msg });
                    }
                    
                    
                }
            }
        }


        /// <summary>
        /// On each location update, reads the satellite count of the GPS in use. With 4 or more
        /// satellites it refreshes the map markers and queues a Track upload to the cloud every
        /// fourth such update, except in error or update states.
        /// </summary>
        private void Copter_LocationChanged(object sender, EventArgs e)
        {
            if (sender is CopterImplSharedPart copter)
            {
                byte count = 0;
                // GPSIndexInUsed 1 selects the second receiver; any other value selects the first.
                // A receiver that is not in the list gives a count of 0, so the update is skipped.
                if (copter.GPSIndexInUsed == 1)
                {
                    if (copter.GPSs.Count >= 2)
                    {
                        count = copter.GPSs[1].SatCount;
                    }
                }
                else
                {
                    if (copter.GPSs.Count >= 1)
                    {
                        count = copter.GPSs[0].SatCount;
                    }
                }

                // Fixes with fewer than 4 satellites leave the markers and the track counter
                // unchanged.
                if (count >= 4)
                {
                    RunOnUIThread(() =>
                    {
                        MarkUpdateHelper.UpdateSomeMarkers(this);
                    }, false);


                    // These states match the exclusions in Copter_HeartbeatReceived, so neither
                    // uploader gets tracks while the copter is faulted or updating.
                    if (copter.State != CopterState.EH216_Error_ESCError
                                        && copter.State != CopterState.EH216_Error_IMUFatalError
                                        && copter.State != CopterState.UnrecognizedStatus_BeingUpdatedNow
                                        && copter.State != CopterState.UnrecognizedStatus_Crushed
                                        && copter.State != CopterState.UnrecognizedStatus_PrepareForUpdating)
                    {
                        _countRecord++;
                        // Reaching exactly 4 resets the counter, so a Track upload is queued on
                        // the 4th, 8th, 12th qualifying update and so on.
                        if (_countRecord == 4)
                        {
                            _countRecord = 0;
                            this.UCloudReportUploader.Add(UploadAction.Track);
                        }
                    }
                }



            }
        }


        /// <summary>
        /// Routes selected copter property changes to map, mission, upload, voice and unlock
        /// handling. After that, on every property change, it expires the warning flags that are
        /// over 3 seconds old, or clears them all when the copter is disconnected.
        /// </summary>
        protected virtual void Copter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is CopterImplSharedPart copterSharedPart)
            {
                // A new mission sequence number may move the home marker and link the copter
                // marker to the takeoff waypoint.
                if (e.PropertyName.Equals("CurrentMissionSeq"))
                {
                    LogHelper.MainLog.Debug($"Copter_PropertyChanged,{this.Name}: CurrentMissionSeq = { copterSharedPart.CurrentMissionSeq}");

                    HandleCurrentMissionIndexChanged(this);
                }
                else if (e.PropertyName.Equals("Altitude"))
                {
                    // An altitude of 6 or more marks the mission manager as taken off; falling
                    // back below 6 does not clear it.
                    if (copterSharedPart.Altitude>=6)
                    {
                        if (MissionQueueManager!=null)
                        {
                           MissionQueueManager.HasTakenOff = true;
                        }
                    }


                }
                else if (e.PropertyName.Equals("IsTakingOff"))
                {
                    if (copterSharedPart.IsTakingOff)
                    {
                        this.UCloudReportUploader.Add(UploadAction.TakeOff);
                    }
                }
                else if (e.PropertyName.Equals("OnTheGround"))
                {
                    if (copterSharedPart.OnTheGround)
                    {
                        this.UCloudReportUploader.Add(UploadAction.Land);
                    }
                }
                else if (e.PropertyName.Equals("IsSafeForCast"))
                {
                    VoiceHelper.VoiceUnlockReport(this);
                }
                else if (e.PropertyName.Equals("IsUnlocked"))
                {
                    // Unlocking zeroes the flight distance. Locking shows the unlock button again
                    // and clears both map flags, so the next flight moves the home marker again.
                    if (copterSharedPart.IsUnlocked)
                    {
                        TotalStretch = 0;
                    }
                    else
                    {
                        IsShowUnlockButton = true;
                        CopterMapContext.HasLinkedHomeMarkToTakeOffMark = false;
                        CopterMapContext.HasUpdatedHomePosition = false;
                        var mqm = MissionQueueManager;
                        // A running way line has its monitor stopped through a posted UI call, so
                        // this handler does not wait for it.
                        if (mqm != null && mqm.IsExecutingWayline)
                        {
                            RunOnUIThread(() =>
                            {
                                mqm.StopMonitor();

                            },true);
                        }
                    }
                }

                // The expiry checks run on any property change, so the flags clear on the next
                // change after 3 seconds rather than exactly at 3 seconds.
                if (copterSharedPart.IsConnected)
                {
                    // For example, a red warning raised at t = 0 stays on for a change at 2.9 s
                    // and clears on a change at 3.1 s. The compass flag is cleared along with it,
                    // even if that flag was raised later.
                    if ((DateTime.Now - _showedRedWarningTime).TotalMilliseconds >= 3000)
                    {
                        IsShowedRedWarning = false;
                        HasCompassError = false;
                    }

                    if ((DateTime.Now - _showedCompassErrorTime).TotalMilliseconds >= 3000)
                    {
                        HasCompassError = false;
                    }
                    if ((DateTime.Now - _showedIMUErrorTime).TotalSeconds >= 3)
                    {
                        HasIMUError = false;
                    }
                }
                else
                {
                    // With no connection, all three warning flags are cleared at once, whatever
                    // their age.
                    IsShowedRedWarning = false;
                    HasCompassError = false;
                    HasIMUError = false;
                }

            }
        }
        #endregion EventhHandler

       
    }
}
