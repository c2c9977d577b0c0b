/*
 * Holds battery-management error state as one observable object: a raw 64-bit error code, eleven
 * on/off Boolean flags and thirty-nine alarm properties typed BMSAlarmLevelType. Every public
 * property is a plain getter over a private backing field. Each setter passes the property's name,
 * the field by reference and the new value to the Set method inherited from EHObservableObject, so
 * how a write is stored and announced is decided there. Nothing here derives the flags from
 * BMSErrorCode or the reverse, and each property is written on its own. Reset clears every flag
 * and alarm through those same setters, while the constructor writes the first thirty-one alarm
 * fields directly, bypassing Set.
 */
using System;
using System.Runtime.CompilerServices;

namespace PrireRa.Models
{
    /// <summary>
    /// Adds no logic beyond field storage and Reset; all change handling comes from the Set method
    /// of the EHObservableObject base.
    /// </summary>
    public class BMSErrorsInfo : EHObservableObject
    {
        /// <summary>
        /// Starts at zero and is the only backing field that Reset leaves as it is.
        /// </summary>
        private ulong _BMSErrorCode = 0u;
        /// <summary>
        /// The eleven Boolean backing fields start false through their initializers. The
        /// constructor does not touch them, and only Reset or a property write changes them later.
        /// </summary>
        private Boolean _IsBatteryLow = false;
        private Boolean _IsBatteryTerribleLow = false;
        private Boolean _IsBatteryDischargeCurrentOverload = false;
        private Boolean _IsBatteryVoltageLow = false;
        private Boolean _IsBatterySingleVoltageLow = false;
        private Boolean _IsBatterySingleVoltageTerribleLow = false;
        private Boolean _IsBatteryVoltageDifferenceTooLarge = false;
        private Boolean _IsBatteryVoltageDiffTooLargeBeforeTakeOff = false;
        private Boolean _IsBatteryTemperatureHigh = false;
        private Boolean _IsBatteryTemperatureLow = false;
        private Boolean _IsBatteryTemperatureWarning = false;

        /// <summary>
        /// These thirty-one alarm fields start at NoAlarm through their initializers and are set to
        /// NoAlarm again in the constructor. Both steps give the same starting value.
        /// </summary>
        private BMSAlarmLevelType _IsBatteryCommunicationFailure = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmCellOv = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmCellUv = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmCellOt = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmCellUt = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmCellLbk = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmCellTbk = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmBattDv = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmBattDt = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmBattOv = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmBattUv = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmBattOc = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmBattUc = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmChrgOcs = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmDschOcs = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmChrgOct = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmDschOct = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmBsuOffline = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmBsuFault = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmLeakOc = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmPrechrgFail = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmAuxFail = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmBmuFail = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmVcuOffline = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmHvrelFail = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryAlmHallBreak = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsPMUAlarmErr = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsPMUCommErr = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsBatteryVolDv = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsPCUCommErr = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsPCUAlarmErr = BMSAlarmLevelType.NoAlarm;

        /// <summary>
        /// These eight alarm fields get NoAlarm only from their initializers, because the
        /// constructor stops at _IsPCUAlarmErr. Reset still clears all of them.
        /// </summary>
        private BMSAlarmLevelType _IsMOSHighTemp = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsSampleResisitorHighTemp = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsSerialPortUpStreamTimeout = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsSerailPortDownStreamTimeout = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsSPIInterfaceTimeout = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsIICInterfaceTimeout = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsMOSError = BMSAlarmLevelType.NoAlarm;
        private BMSAlarmLevelType _IsCurrentSensorError = BMSAlarmLevelType.NoAlarm;


        /// <summary>
        /// Raw code kept next to the decoded flags. No member of this class reads it, and Reset
        /// does not clear it, so a caller that wants a fully cleared object must also set this to
        /// zero itself.
        /// </summary>
        public ulong BMSErrorCode
        {
            // NoInlining keeps each accessor as a separate call that the JIT will not fold into
            // its caller. It changes nothing about what the read or write returns or stores.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _BMSErrorCode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // nameof produces the string "BMSErrorCode" at compile time, so the name given to
                // Set stays in step if the property is renamed.
                Set(nameof(BMSErrorCode), ref _BMSErrorCode, value);
                
            }
        }
        /// <summary>
        /// A plain on/off flag with no level. It is false after construction and again after Reset.
        /// </summary>
        public Boolean IsBatteryLow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryLow; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The same three-argument Set call pattern is used by every setter below. Only the
                // name, the field and the value type differ.
                Set(nameof(IsBatteryLow), ref _IsBatteryLow, value);
                
            }
        }
        /// <summary>
        /// Stored independently of IsBatteryLow. Nothing here makes one flag imply the other, so
        /// both, either or neither can be true at once.
        /// </summary>
        public Boolean IsBatteryTerribleLow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryTerribleLow; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryTerribleLow), ref _IsBatteryTerribleLow, value);
                
            }
        }
        /// <summary>
        /// Reset clears this flag first among the Booleans, after all the alarm levels have been
        /// cleared.
        /// </summary>
        public Boolean IsBatteryDischargeCurrentOverload
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryDischargeCurrentOverload; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryDischargeCurrentOverload), ref _IsBatteryDischargeCurrentOverload, value);
                
            }
        }
        /// <summary>
        /// Kept apart from the two single-voltage flags that follow. Each of the three is written
        /// on its own, and Reset clears all three.
        /// </summary>
        public Boolean IsBatteryVoltageLow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryVoltageLow; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryVoltageLow), ref _IsBatteryVoltageLow, value);
                
            }
        }
        /// <summary>
        /// A separate field from IsBatterySingleVoltageTerribleLow. A caller that raises the
        /// stronger flag does not set this one automatically.
        /// </summary>
        public Boolean IsBatterySingleVoltageLow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatterySingleVoltageLow; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatterySingleVoltageLow), ref _IsBatterySingleVoltageLow, value);
                
            }
        }
        /// <summary>
        /// Like IsBatteryTerribleLow, this is an independent Boolean with no link to its milder
        /// counterpart.
        /// </summary>
        public Boolean IsBatterySingleVoltageTerribleLow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatterySingleVoltageTerribleLow; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatterySingleVoltageTerribleLow), ref _IsBatterySingleVoltageTerribleLow, value);
                
            }
        }
        /// <summary>
        /// This flag and the BeforeTakeOff flag below have separate fields, so setting one leaves
        /// the other unchanged.
        /// </summary>
        public Boolean IsBatteryVoltageDifferenceTooLarge
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryVoltageDifferenceTooLarge; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryVoltageDifferenceTooLarge), ref _IsBatteryVoltageDifferenceTooLarge, value);
                
            }
        }
        /// <summary>
        /// The backing field is named _IsBatteryVoltageDiffTooLargeBeforeTakeOff, which is shorter
        /// than the property name. Code that looks the field up by name must use that spelling.
        /// </summary>
        public Boolean IsBatteryVoltageDifferenceTooLargeBeforeTakeOff
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryVoltageDiffTooLargeBeforeTakeOff; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Set receives the full property name from nameof, not the backing field's shorter
                // name. Anything keyed on the name passed here sees the property name.
                Set(nameof(IsBatteryVoltageDifferenceTooLargeBeforeTakeOff), ref _IsBatteryVoltageDiffTooLargeBeforeTakeOff, value);
                
            }
        }
        /// <summary>
        /// The high, low and warning temperature flags are three independent Booleans. A true value
        /// in one does not clear the others.
        /// </summary>
        public Boolean IsBatteryTemperatureHigh
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryTemperatureHigh; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryTemperatureHigh), ref _IsBatteryTemperatureHigh, value);
                
            }
        }
        /// <summary>
        /// Cleared to false by Reset together with IsBatteryTemperatureHigh, so a reset never
        /// leaves one temperature direction still set.
        /// </summary>
        public Boolean IsBatteryTemperatureLow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryTemperatureLow; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryTemperatureLow), ref _IsBatteryTemperatureLow, value);
                
            }
        }
        /// <summary>
        /// The last of the eleven Boolean properties. Every property after it carries a
        /// BMSAlarmLevelType level instead of true/false.
        /// </summary>
        public Boolean IsBatteryTemperatureWarning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryTemperatureWarning; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryTemperatureWarning), ref _IsBatteryTemperatureWarning, value);
                
            }
        }
        /// <summary>
        /// Although named like a yes/no flag, this holds a BMSAlarmLevelType. NoAlarm is the value
        /// it gets from its initializer, the constructor and Reset.
        /// </summary>
        public BMSAlarmLevelType IsBatteryCommunicationFailure
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryCommunicationFailure; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryCommunicationFailure), ref _IsBatteryCommunicationFailure, value);
                
            }
        }
        /// <summary>
        /// The constructor assigns this field directly, so its first value never passes through
        /// Set. Later writes through this setter do pass through Set.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmCellOv
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmCellOv; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmCellOv), ref _IsBatteryAlmCellOv, value);
                
            }
        }
        /// <summary>
        /// Paired with IsBatteryAlmCellOv in name only. The two levels are stored and set
        /// separately.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmCellUv
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmCellUv; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmCellUv), ref _IsBatteryAlmCellUv, value);
                
            }
        }
        /// <summary>
        /// Reset clears this before IsBatteryAlmCellOv because Reset assigns in its own order, not
        /// in declaration order.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmCellOt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmCellOt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmCellOt), ref _IsBatteryAlmCellOt, value);
                
            }
        }
        /// <summary>
        /// Like every alarm property, this accepts any BMSAlarmLevelType value. No range check
        /// happens in this class.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmCellUt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmCellUt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmCellUt), ref _IsBatteryAlmCellUt, value);
                
            }
        }
        /// <summary>
        /// Reset clears this alarm level, and the constructor also writes its field directly to
        /// NoAlarm.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmCellLbk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmCellLbk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmCellLbk), ref _IsBatteryAlmCellLbk, value);
                
            }
        }
        /// <summary>
        /// Each alarm is a separate property, so a caller that sets several of them makes one Set
        /// call per property.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmCellTbk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmCellTbk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmCellTbk), ref _IsBatteryAlmCellTbk, value);
                
            }
        }
        /// <summary>
        /// A separate field from IsBatteryVolDv further down. Writing one leaves the other at its
        /// old level.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmBattDv
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmBattDv; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmBattDv), ref _IsBatteryAlmBattDv, value);
                
            }
        }
        /// <summary>
        /// Read straight from the backing field with no computation, like every getter here.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmBattDt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmBattDt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmBattDt), ref _IsBatteryAlmBattDt, value);
                
            }
        }
        /// <summary>
        /// Has the same type and clearing rule as the cell-level alarms above, but its own
        /// independent field.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmBattOv
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmBattOv; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmBattOv), ref _IsBatteryAlmBattOv, value);
                
            }
        }
        /// <summary>
        /// Reset clears this level to NoAlarm just after IsBatteryAlmBattUc.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmBattUv
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmBattUv; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmBattUv), ref _IsBatteryAlmBattUv, value);
                
            }
        }
        /// <summary>
        /// Stored independently of the Boolean IsBatteryDischargeCurrentOverload. Neither property
        /// updates the other.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmBattOc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmBattOc; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmBattOc), ref _IsBatteryAlmBattOc, value);
                
            }
        }
        /// <summary>
        /// The constructor writes this field directly, so building an object never calls Set for
        /// it.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmBattUc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmBattUc; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmBattUc), ref _IsBatteryAlmBattUc, value);
                
            }
        }
        /// <summary>
        /// The charge and discharge variants of this alarm have four separate fields. Each one is
        /// set through its own property.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmChrgOcs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmChrgOcs; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmChrgOcs), ref _IsBatteryAlmChrgOcs, value);
                
            }
        }
        /// <summary>
        /// Reset clears this level in the same run as IsBatteryAlmChrgOcs, but as a separate Set
        /// call.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmDschOcs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmDschOcs; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmDschOcs), ref _IsBatteryAlmDschOcs, value);
                
            }
        }
        /// <summary>
        /// No relation to IsBatteryAlmChrgOcs is enforced. Both can hold any level at the same
        /// time.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmChrgOct
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmChrgOct; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmChrgOct), ref _IsBatteryAlmChrgOct, value);
                
            }
        }
        /// <summary>
        /// The last of the alarms that keep their getter on one line before the blank-line layout
        /// that follows. Its behaviour is identical to the rest.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmDschOct
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmDschOct; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmDschOct), ref _IsBatteryAlmDschOct, value);
                
            }
        }

        /// <summary>
        /// The getter is written across several lines but still only returns the backing field, the
        /// same as the one-line getters.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmBsuOffline
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _IsBatteryAlmBsuOffline;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Goes through Set like the other alarm setters. The constructor, however, writes
                // this field directly to NoAlarm.
                Set(nameof(IsBatteryAlmBsuOffline), ref _IsBatteryAlmBsuOffline, value);
                
            }
        }

        /// <summary>
        /// Set to NoAlarm by the field initializer, the constructor and Reset.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmBsuFault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmBsuFault; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmBsuFault), ref _IsBatteryAlmBsuFault, value);
                
            }
        }
        /// <summary>
        /// Accepts any BMSAlarmLevelType. Its cleared state is NoAlarm, which Reset restores.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmLeakOc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmLeakOc; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmLeakOc), ref _IsBatteryAlmLeakOc, value);
                
            }
        }
        /// <summary>
        /// Reset clears this alarm alongside the other failure-type alarms as separate Set calls,
        /// so they are not cleared in one step.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmPrechrgFail
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmPrechrgFail; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmPrechrgFail), ref _IsBatteryAlmPrechrgFail, value);
                
            }
        }
        /// <summary>
        /// Among the alarm properties, this is the first one Reset clears.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmAuxFail
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmAuxFail; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmAuxFail), ref _IsBatteryAlmAuxFail, value);
                
            }
        }
        /// <summary>
        /// A separate field from IsBatteryAlmAuxFail. Each is written on its own through its own
        /// Set call.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmBmuFail
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmBmuFail; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmBmuFail), ref _IsBatteryAlmBmuFail, value);
                
            }
        }
        /// <summary>
        /// Initialized to NoAlarm twice, first by the field initializer and then by the
        /// constructor.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmVcuOffline
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmVcuOffline; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmVcuOffline), ref _IsBatteryAlmVcuOffline, value);
                
            }
        }
        /// <summary>
        /// Cleared by Reset to NoAlarm along with every other alarm-level property.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmHvrelFail
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmHvrelFail; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmHvrelFail), ref _IsBatteryAlmHvrelFail, value);
                
            }
        }
        /// <summary>
        /// The constructor writes this field directly, without raising it through Set.
        /// </summary>
        public BMSAlarmLevelType IsBatteryAlmHallBreak
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsBatteryAlmHallBreak; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsBatteryAlmHallBreak), ref _IsBatteryAlmHallBreak, value);
                
            }
        }
        /// <summary>
        /// Although named like a yes/no check, this holds a level. NoAlarm is the cleared value.
        /// </summary>
        public BMSAlarmLevelType IsPMUAlarmErr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsPMUAlarmErr; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsPMUAlarmErr), ref _IsPMUAlarmErr, value);
                
            }
        }
        /// <summary>
        /// Held apart from IsPMUAlarmErr. Reset clears both, but as two independent assignments.
        /// </summary>
        public BMSAlarmLevelType IsPMUCommErr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsPMUCommErr; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsPMUCommErr), ref _IsPMUCommErr, value);
                
            }
        }
        /// <summary>
        /// A separate field from IsBatteryAlmBattDv. The getter returns only this field, and
        /// nothing here combines the two.
        /// </summary>
        public BMSAlarmLevelType IsBatteryVolDv
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _IsBatteryVolDv;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Reset reaches this setter just after IsBatteryCommunicationFailure, so the
                // clearing goes through Set.
                Set(nameof(IsBatteryVolDv), ref _IsBatteryVolDv, value);
                
            }
        }
        /// <summary>
        /// Mirrors IsPMUCommErr in type and clearing, but has its own field.
        /// </summary>
        public BMSAlarmLevelType IsPCUCommErr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsPCUCommErr; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsPCUCommErr), ref _IsPCUCommErr, value);
                
            }
        }
        /// <summary>
        /// The last field that the constructor assigns directly. Every alarm field declared after
        /// it relies on its initializer alone.
        /// </summary>
        public BMSAlarmLevelType IsPCUAlarmErr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsPCUAlarmErr; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsPCUAlarmErr), ref _IsPCUAlarmErr, value);
                
            }
        }

        /// <summary>
        /// The first of the eight alarm properties whose field the constructor does not touch. It
        /// still starts at NoAlarm through its initializer, and Reset clears it.
        /// </summary>
        public BMSAlarmLevelType IsMOSHighTemp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsMOSHighTemp; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsMOSHighTemp), ref _IsMOSHighTemp, value);
                
            }
        }
        /// <summary>
        /// Set sees this exact property name through nameof. Bindings or lookups by name must use
        /// it as spelled.
        /// </summary>
        public BMSAlarmLevelType IsSampleResisitorHighTemp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsSampleResisitorHighTemp; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsSampleResisitorHighTemp), ref _IsSampleResisitorHighTemp, value);
                
            }
        }
        /// <summary>
        /// Reset clears this after IsSPIInterfaceTimeout because Reset does not follow declaration
        /// order.
        /// </summary>
        public BMSAlarmLevelType IsSerialPortUpStreamTimeout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsSerialPortUpStreamTimeout; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsSerialPortUpStreamTimeout), ref _IsSerialPortUpStreamTimeout, value);
                
            }
        }
        /// <summary>
        /// The name passed to Set is this property's exact spelling. Code that matches on the name
        /// must use the same spelling.
        /// </summary>
        public BMSAlarmLevelType IsSerailPortDownStreamTimeout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsSerailPortDownStreamTimeout; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsSerailPortDownStreamTimeout), ref _IsSerailPortDownStreamTimeout, value);
                
            }
        }
        /// <summary>
        /// An independent level with no link to IsIICInterfaceTimeout. Both are cleared by Reset.
        /// </summary>
        public BMSAlarmLevelType IsSPIInterfaceTimeout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsSPIInterfaceTimeout; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsSPIInterfaceTimeout), ref _IsSPIInterfaceTimeout, value);
                
            }
        }
        /// <summary>
        /// The field initializer gives NoAlarm, and only a write through this setter or Reset
        /// changes it afterwards.
        /// </summary>
        public BMSAlarmLevelType IsIICInterfaceTimeout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsIICInterfaceTimeout; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsIICInterfaceTimeout), ref _IsIICInterfaceTimeout, value);
                
            }
        }
        /// <summary>
        /// Held separately from IsMOSHighTemp. A level in one leaves the other unchanged.
        /// </summary>
        public BMSAlarmLevelType IsMOSError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsMOSError; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsMOSError), ref _IsMOSError, value);
                
            }
        }

        /// <summary>
        /// The last property. Reset clears it as the final alarm assignment, just before it moves
        /// on to the Boolean flags.
        /// </summary>
        public BMSAlarmLevelType IsCurrentSensorError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsCurrentSensorError; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(IsCurrentSensorError), ref _IsCurrentSensorError, value);
                
            }
        }


        /// <summary>
        /// Clears all thirty-nine alarm properties to NoAlarm and all eleven Boolean flags to false
        /// through their public setters, so every change goes through Set rather than a silent
        /// field write. BMSErrorCode is the one property it does not touch. Each assignment is a
        /// separate Set call, so the object passes through partly cleared states while this runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            IsBatteryAlmAuxFail = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmBattDt = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmBattDv = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmBattOc = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmBattOv = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmBattUc = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmBattUv = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmBmuFail = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmBsuFault = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmBsuOffline = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmCellLbk = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmCellOt = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmCellOv = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmCellTbk = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmCellUt = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmCellUv = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmChrgOcs = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmChrgOct = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmDschOcs = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmDschOct = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmHallBreak = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmHvrelFail = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmLeakOc = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmPrechrgFail = BMSAlarmLevelType.NoAlarm;
            IsBatteryAlmVcuOffline = BMSAlarmLevelType.NoAlarm;
            IsBatteryCommunicationFailure = BMSAlarmLevelType.NoAlarm;
            IsBatteryVolDv = BMSAlarmLevelType.NoAlarm;
            IsPCUAlarmErr = BMSAlarmLevelType.NoAlarm;
            IsPCUCommErr = BMSAlarmLevelType.NoAlarm;
            IsPMUAlarmErr = BMSAlarmLevelType.NoAlarm;
            IsPMUCommErr = BMSAlarmLevelType.NoAlarm;
            IsMOSHighTemp = BMSAlarmLevelType.NoAlarm;
            IsSampleResisitorHighTemp = BMSAlarmLevelType.NoAlarm;
            IsMOSError = BMSAlarmLevelType.NoAlarm;
            IsIICInterfaceTimeout = BMSAlarmLevelType.NoAlarm;
            IsSPIInterfaceTimeout = BMSAlarmLevelType.NoAlarm;
            IsSerialPortUpStreamTimeout = BMSAlarmLevelType.NoAlarm;
            IsSerailPortDownStreamTimeout = BMSAlarmLevelType.NoAlarm;
            IsCurrentSensorError = BMSAlarmLevelType.NoAlarm;
            // The Boolean flags are cleared only after every alarm level has been set to NoAlarm.
            IsBatteryDischargeCurrentOverload = false;
            IsBatteryLow = false;
            IsBatterySingleVoltageLow = false;
            IsBatterySingleVoltageTerribleLow = false;
            IsBatteryTemperatureHigh = false;
            IsBatteryTemperatureLow = false;
            IsBatteryTemperatureWarning = false;
            IsBatteryTerribleLow = false;
            IsBatteryVoltageDifferenceTooLarge = false;
            IsBatteryVoltageDifferenceTooLargeBeforeTakeOff = false;
            IsBatteryVoltageLow = false;


        }

        /// <summary>
        /// Writes the first thirty-one alarm fields directly, so Set is never called while the
        /// object is being built. The values match what the field initializers have already
        /// assigned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BMSErrorsInfo()
        {
            // The direct writes run in declaration order and stop at _IsPCUAlarmErr. The later
            // alarm fields and every Boolean keep their initializer values.
            _IsBatteryCommunicationFailure = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmCellOv = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmCellUv = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmCellOt = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmCellUt = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmCellLbk = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmCellTbk = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmBattDv = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmBattDt = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmBattOv = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmBattUv = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmBattOc = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmBattUc = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmChrgOcs = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmDschOcs = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmChrgOct = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmDschOct = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmBsuOffline = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmBsuFault = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmLeakOc = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmPrechrgFail = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmAuxFail = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmBmuFail = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmVcuOffline = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmHvrelFail = BMSAlarmLevelType.NoAlarm;
            _IsBatteryAlmHallBreak = BMSAlarmLevelType.NoAlarm;
            _IsPMUAlarmErr = BMSAlarmLevelType.NoAlarm;
            _IsPMUCommErr = BMSAlarmLevelType.NoAlarm;
            _IsBatteryVolDv = BMSAlarmLevelType.NoAlarm;
            _IsPCUCommErr = BMSAlarmLevelType.NoAlarm;
            _IsPCUAlarmErr = BMSAlarmLevelType.NoAlarm;
        }
    }
}
