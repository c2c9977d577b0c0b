/*
 * Holds one set of drone parameters as bindable properties for the desktop UI, plus a reference to
 * a DroneParm entity that is either passed in or newly created. Each setter except EFEntity's goes
 * through MvvmLight's Set, which stores the value and raises PropertyChanged only when the value
 * changes. Nothing in this class copies values between its properties and EFEntity.
 */
using PrireRa.CommercialServices.Models;
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class DroneParmSetting : ObservableObject
    {
        /// <summary>
        /// Both constructors write the backing field instead of CanModify, so no change
        /// notification fires during construction; this one starts editable with a fresh empty
        /// DroneParm.
        /// </summary>
        public DroneParmSetting()
        {
            _canModify = true;
            EFEntity = new DroneParm();
        }
        /// <summary>
        /// Stores the given entity as is, with no null check.
        /// </summary>
        public DroneParmSetting(DroneParm context)
        {
            _canModify = true;
            EFEntity = context;
        }


        //当清空时调用此方法，清空引用的EFEntity
        public void Dispose()
        {
            // Afterwards EFEntity is null, so any later reader of it must check for null first.
            EFEntity = null;
        }

        #region Properties


        /// <summary>
        /// Starts false, and nothing in this class sets it except the setter.
        /// </summary>
        private bool _isModified;
        public bool IsModified
        {
            get { return _isModified; }
            set { Set(() => IsModified, ref _isModified, value); }
        }

        private bool _canModify;
        public bool CanModify
        {
            get { return _canModify; }
            set { Set(() => CanModify, ref _canModify, value); }
        }

        private DroneParm _efEntity;
        public DroneParm EFEntity
        {
            get { return _efEntity; }
            // Plain assignment with no PropertyChanged, so bindings to EFEntity do not refresh
            // when it is replaced.
            set { _efEntity = value; }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { Set(() => Name, ref _name, value); }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set { Set(() => Description, ref _description, value); }
        }


        private double _takeOffHeight;
        public double TakeOffHeight
        {
            get { return _takeOffHeight; }
            set { Set(() => TakeOffHeight, ref _takeOffHeight, value); }
        }

        private double _returnHeight;
        public double ReturnHeight
        {
            get { return _returnHeight; }
            set { Set(() => ReturnHeight, ref _returnHeight, value); }
        }

        private double _horizontalCruiseSpeed;
        public double HorizontalCruiseSpeed
        {
            get { return _horizontalCruiseSpeed; }
            set { Set(() => HorizontalCruiseSpeed, ref _horizontalCruiseSpeed, value); }
        }

        private double _maxMicroControlFlySpeed;
        public double MaxMicroControlFlySpeed
        {
            get { return _maxMicroControlFlySpeed; }
            set { Set(() => MaxMicroControlFlySpeed, ref _maxMicroControlFlySpeed, value); }
        }

        private string _ledStatus;
        /// <summary>
        /// Stored as free text; no parsing or validation happens here.
        /// </summary>
        public string LedStatus
        {
            get { return _ledStatus; }
            set { Set(() => LedStatus, ref _ledStatus, value); }
        }

        private string _lowBatteryReturn;
        public string LowBatteryReturn
        {
            get { return _lowBatteryReturn; }
            set { Set(() => LowBatteryReturn, ref _lowBatteryReturn, value); }
        }

        private string _disConnectReturn;
        public string DisConnectReturn
        {
            get { return _disConnectReturn; }
            set { Set(() => DisConnectReturn, ref _disConnectReturn, value); }
        }

        private string _autoVideo;
        public string AutoVideo
        {
            get { return _autoVideo; }
            set { Set(() => AutoVideo, ref _autoVideo, value); }
        }

        #endregion
    }
}
