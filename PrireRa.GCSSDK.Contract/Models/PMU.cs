/*
 * Holds one sensor reading as properties: voltages, current, temperatures, counters, state enums
 * and a group of alarm levels. Every setter passes the property name, the backing field by
 * reference and the new value to the base class's Set method. The AlarmBits setter is the only one
 * that does more than store its own value. When Set reports true for a new 64-bit word, that
 * setter splits the word into bytes and decodes fields from bytes 0 to 4 into nineteen separate
 * alarm properties. The constructor seeds AlarmLevel and every alarm field to NoAlarm through the
 * backing fields, while numeric readings start at zero.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Text;

// ReSharper disable RedundantUsingDirective
using PrireRa.Helpers;
using System.Runtime.CompilerServices;
// ReSharper restore RedundantUsingDirective

// ReSharper disable once CheckNamespace
namespace PrireRa.Models
{
    /// <summary>
    /// Each setter depends on SensorBase's Set(name, ref field, value). Only AlarmBits uses Set's
    /// bool result; every other setter ignores it.
    /// </summary>
    public class PMU : SensorBase
    {
        #region Properties 

        private int _Index;
        public int Index
        {
            // Every accessor in the class carries NoInlining, so the JIT keeps each getter and
            // setter as its own call instead of folding it into the caller.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Index;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(Index), ref _Index, value);
            }
        }
        /// <summary>
        /// Raw alarm word. The individual Alm properties below are decoded from its low five bytes
        /// whenever the setter sees Set return true.
        /// </summary>
        private ulong _AlarmBits;
        public ulong AlarmBits
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlarmBits;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Decoding is gated on Set's result. A write for which Set returns false leaves
                // all nineteen alarm properties exactly as they were, even if they were changed
                // directly since the last decode.
                if (Set(nameof(AlarmBits), ref _AlarmBits, value))
                {
                    // BitConverter.GetBytes on a ulong yields eight bytes in the host's byte
                    // order. On a little-endian host bytes[0] holds bits 0–7 of AlarmBits and
                    // bytes[4] holds bits 32–39, so bits 40–63 never influence any alarm property
                    // here.
                    var bytes = BitConverter.GetBytes(_AlarmBits);
                    // Byte 0 is read four times with the flag true, at positions 6, 4, 2 and 0.
                    // Each int result is narrowed to byte and then cast straight to
                    // BMSAlarmLevelType. For example, a read returning 2 becomes (byte)2, then
                    // enum value 2, with no check that 2 is a defined member.
                    AlmCellOV = (BMSAlarmLevelType)(byte)bytes[0].GetBitsAsInt(6, true);
                    AlmCellUV = (BMSAlarmLevelType)(byte)bytes[0].GetBitsAsInt(4, true);
                    AlmCellOT = (BMSAlarmLevelType)(byte)bytes[0].GetBitsAsInt(2, true);
                    AlmCellUT = (BMSAlarmLevelType)(byte)bytes[0].GetBitsAsInt(0, true);
                    // These two reads use the flag false and invert the sense. A result equal to 1
                    // maps to NoAlarm, and any other result maps to FirstAlarm. So if position 7
                    // of byte 1 reads 0, AlmCellLbk becomes FirstAlarm.
                    AlmCellLbk = bytes[1].GetBitsAsInt(7, false) == 1 ? BMSAlarmLevelType.NoAlarm : BMSAlarmLevelType.FirstAlarm;
                    AlmCellTbk = bytes[1].GetBitsAsInt(6, false) == 1 ? BMSAlarmLevelType.NoAlarm : BMSAlarmLevelType.FirstAlarm; ;
                    // Byte 1 positions 4 and 0 are read with the flag true and cast to the enum,
                    // like byte 0. Positions 7 and 6 of the same byte were taken just above with
                    // the inverted one-or-not mapping.
                    AlmBattDv = (BMSAlarmLevelType)(byte)bytes[1].GetBitsAsInt(4, true);
                    AlmBattOv = (BMSAlarmLevelType)(byte)bytes[1].GetBitsAsInt(0, true);
                    // Byte 2 is read at positions 6, 2 and 0, all with the flag true and all cast
                    // directly to the enum.
                    AlmBattUv = (BMSAlarmLevelType)(byte)bytes[2].GetBitsAsInt(6, true);
                    AlmBattUc = (BMSAlarmLevelType)(byte)bytes[2].GetBitsAsInt(2, true);
                    AlmChrgOcs = (BMSAlarmLevelType)(byte)bytes[2].GetBitsAsInt(0, true);
                    // Byte 3 is read at positions 6, 4 and 2 with the flag true; position 0 of
                    // this byte feeds no property.
                    AlmDschOcs = (BMSAlarmLevelType)(byte)bytes[3].GetBitsAsInt(6, true);
                    AlmChrgOct = (BMSAlarmLevelType)(byte)bytes[3].GetBitsAsInt(4, true);
                    AlmDschOct = (BMSAlarmLevelType)(byte)bytes[3].GetBitsAsInt(2, true);
                    // Byte 4 mixes both styles. Position 4 is read with the flag true and cast to
                    // the enum. Positions 3, 2, 1 and 0 below use the flag false with the inverted
                    // mapping, where 1 means NoAlarm and anything else means FirstAlarm.
                    AlmBsuOffline= (BMSAlarmLevelType)(byte)bytes[4].GetBitsAsInt(4, true);
                    AlmBsuFault = bytes[4].GetBitsAsInt(3, false) == 1 ? BMSAlarmLevelType.NoAlarm : BMSAlarmLevelType.FirstAlarm; ;
                    AlmPrechrgFail = bytes[4].GetBitsAsInt(2, false) == 1 ? BMSAlarmLevelType.NoAlarm : BMSAlarmLevelType.FirstAlarm; ;
                    AlmMosDischg = bytes[4].GetBitsAsInt(1, false) == 1 ? BMSAlarmLevelType.NoAlarm : BMSAlarmLevelType.FirstAlarm; ;
                    AlmBmuFail = bytes[4].GetBitsAsInt(0, false) == 1 ? BMSAlarmLevelType.NoAlarm : BMSAlarmLevelType.FirstAlarm; ;
                }
            }
        }
        /// <summary>
        /// Like most of the alarm properties, this one has a public setter. A direct write can
        /// therefore make it differ from what AlarmBits encodes until the next AlarmBits write for
        /// which Set returns true.
        /// </summary>
        private BMSAlarmLevelType _AlmMosDischg;
        public BMSAlarmLevelType AlmMosDischg
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmMosDischg;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmMosDischg), ref _AlmMosDischg, value);
            }
        }

        /// <summary>
        /// Written by the AlarmBits decoder from byte 4 position 0 using the inverted one-or-not
        /// mapping.
        /// </summary>
        private BMSAlarmLevelType _AlmBmuFail;
        public BMSAlarmLevelType AlmBmuFail
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmBmuFail;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmBmuFail), ref _AlmBmuFail, value);
            }
        }

        /// <summary>
        /// Written by the decoder from byte 4 position 2; a read of 1 yields NoAlarm.
        /// </summary>
        private BMSAlarmLevelType _AlmPrechrgFail;
        public BMSAlarmLevelType AlmPrechrgFail
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmPrechrgFail;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmPrechrgFail), ref _AlmPrechrgFail, value);
            }
        }

        /// <summary>
        /// Written by the decoder from byte 4 position 3, with the same inverted mapping as the
        /// other single-position reads of byte 4.
        /// </summary>
        private BMSAlarmLevelType _AlmBsuFault;
        public BMSAlarmLevelType AlmBsuFault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmBsuFault;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmBsuFault), ref _AlmBsuFault, value);
            }
        }

        /// <summary>
        /// Written from byte 4 position 4 via a direct enum cast, unlike the other byte 4 alarms.
        /// </summary>
        private BMSAlarmLevelType _AlmBsuOffline;
        public BMSAlarmLevelType AlmBsuOffline
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmBsuOffline;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmBsuOffline), ref _AlmBsuOffline, value);
            }
        }

        private BMSAlarmLevelType _AlmDschOct;
        public BMSAlarmLevelType AlmDschOct
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmDschOct;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmDschOct), ref _AlmDschOct, value);
            }
        }

        private BMSAlarmLevelType _AlmChrgOct;
        public BMSAlarmLevelType AlmChrgOct
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmChrgOct;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmChrgOct), ref _AlmChrgOct, value);
            }
        }

        private BMSAlarmLevelType _AlmDschOcs;
        public BMSAlarmLevelType AlmDschOcs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmDschOcs;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmDschOcs), ref _AlmDschOcs, value);
            }
        }

        private BMSAlarmLevelType _AlmChrgOcs;
        public BMSAlarmLevelType AlmChrgOcs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmChrgOcs;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmChrgOcs), ref _AlmChrgOcs, value);
            }
        }

        private BMSAlarmLevelType _AlmBattUc;
        public BMSAlarmLevelType AlmBattUc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmBattUc;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmBattUc), ref _AlmBattUc, value);
            }
        }

        private BMSAlarmLevelType _AlmBattUv;
        public BMSAlarmLevelType AlmBattUv
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmBattUv;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmBattUv), ref _AlmBattUv, value);
            }
        }

        private BMSAlarmLevelType _AlmBattOv;
        public BMSAlarmLevelType AlmBattOv
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmBattOv;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmBattOv), ref _AlmBattOv, value);
            }
        }

        private BMSAlarmLevelType _AlmBattDv;
        public BMSAlarmLevelType AlmBattDv
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmBattDv;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmBattDv), ref _AlmBattDv, value);
            }
        }

        /// <summary>
        /// Written from byte 1 position 6 using the inverted mapping, so it can only ever be
        /// NoAlarm or FirstAlarm after a decode.
        /// </summary>
        private BMSAlarmLevelType _AlmCellTbk;
        public BMSAlarmLevelType AlmCellTbk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmCellTbk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmCellTbk), ref _AlmCellTbk, value);
            }
        }

        private BMSAlarmLevelType _AlmCellUT;
        public BMSAlarmLevelType AlmCellUT
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmCellUT;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmCellUT), ref _AlmCellUT, value);
            }
        }

        /// <summary>
        /// Written from byte 1 position 7. As with AlmCellTbk, the decoder can produce only NoAlarm
        /// or FirstAlarm here.
        /// </summary>
        private BMSAlarmLevelType _AlmCellLbk;
        public BMSAlarmLevelType AlmCellLbk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmCellLbk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmCellLbk), ref _AlmCellLbk, value);
            }
        }

        private BMSAlarmLevelType _AlmCellOT;
        public BMSAlarmLevelType AlmCellOT
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmCellOT;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmCellOT), ref _AlmCellOT, value);
            }
        }

        private BMSAlarmLevelType _AlmCellOV;
        public BMSAlarmLevelType AlmCellOV
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmCellOV;
            }
            // This is the only alarm property whose setter is protected. Outside code cannot set
            // it directly, so outside this class and derived types it changes only through
            // AlarmBits.
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                Set(nameof(AlmCellOV), ref _AlmCellOV, value);
            }
        }

        private BMSAlarmLevelType _AlmCellUV;
        public BMSAlarmLevelType AlmCellUV
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlmCellUV;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlmCellUV), ref _AlmCellUV, value);
            }
        }

        private float _Voltage;
        public float Voltage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Voltage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(Voltage), ref _Voltage, value);
            }
        }
        private float _Current;
        public float Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Current;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(Current), ref _Current, value);
            }
        }
        private float _MaxCellVoltage;
        public float MaxCellVoltage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _MaxCellVoltage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(MaxCellVoltage), ref _MaxCellVoltage, value);
            }
        }
        private float _MinCellVoltage;
        public float MinCellVoltage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _MinCellVoltage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(MinCellVoltage), ref _MinCellVoltage, value);
            }
        }
        private float _CellTemp;
        public float CellTemp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _CellTemp;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(CellTemp), ref _CellTemp, value);
            }
        }
        private float _BoardTemp;
        public float BoardTemp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _BoardTemp;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(BoardTemp), ref _BoardTemp, value);
            }
        }
        private float _AvgCellVoltage;
        public float AvgCellVoltage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AvgCellVoltage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AvgCellVoltage), ref _AvgCellVoltage, value);
            }
        }
        private float _CellVoltageDiff;
        public float CellVoltageDiff
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _CellVoltageDiff;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(CellVoltageDiff), ref _CellVoltageDiff, value);
            }
        }
        /// <summary>
        /// Stored as received; this class does not split it into bits the way AlarmBits is split.
        /// </summary>
        private ushort _SwitchState;
        public ushort SwitchState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _SwitchState;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(SwitchState), ref _SwitchState, value);
            }
        }
        /// <summary>
        /// Unsigned 16-bit, so the stored value ranges from 0 to 65535 with no scaling applied
        /// here.
        /// </summary>
        private ushort _MAh;
        public ushort MAh
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _MAh;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(MAh), ref _MAh, value);
            }
        }
        private ushort _Cycle;
        public ushort Cycle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Cycle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(Cycle), ref _Cycle, value);
            }
        }
        /// <summary>
        /// Signed 16-bit, so negative values can be stored. The same holds for RemainChargeTime
        /// below.
        /// </summary>
        private Int16 _RemainDischargeTime;
        public Int16 RemainDischargeTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _RemainDischargeTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(RemainDischargeTime), ref _RemainDischargeTime, value);
            }
        }
        private Int16 _RemainChargeTime;
        public Int16 RemainChargeTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _RemainChargeTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(RemainChargeTime), ref _RemainChargeTime, value);
            }
        }
        /// <summary>
        /// Stored as a plain byte; nothing in this class compares successive values or reacts to a
        /// change.
        /// </summary>
        private byte _Heartbeat;
        public byte Heartbeat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Heartbeat;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(Heartbeat), ref _Heartbeat, value);
            }
        }
        /// <summary>
        /// Set only through its own setter. The class never recomputes it from the individual alarm
        /// properties, so it can disagree with them.
        /// </summary>
        private BMSAlarmLevelType _AlarmLevel;
        public BMSAlarmLevelType AlarmLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _AlarmLevel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(AlarmLevel), ref _AlarmLevel, value);
            }
        }
        private BMSStateType _BmsState;
        public BMSStateType BmsState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _BmsState;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(BmsState), ref _BmsState, value);
            }
        }
        private ChargeStateType _ChargeState;
        public ChargeStateType ChargeState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ChargeState;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(ChargeState), ref _ChargeState, value);
            }
        }
        /// <summary>
        /// The byte type bounds the value to 0–255. No further range check is applied before Set,
        /// and the same applies to Soh.
        /// </summary>
        private byte _Soc;
        public byte Soc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Soc;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(Soc), ref _Soc, value);
            }
        }
        private byte _Soh;
        public byte Soh
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Soh;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(Soh), ref _Soh, value);
            }
        }
        #endregion

        #region Constructors and Destructors 

        /// <summary>
        /// Fields are written directly rather than through the properties, so Set is not called for
        /// any of them during construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PMU()
        {
            // AlarmLevel and all nineteen per-alarm fields start at NoAlarm, while _AlarmBits
            // stays 0. If a zero byte later decodes to a value other than 1 for the
            // single-position reads, an AlarmBits write of 0 that Set accepts would turn those
            // five alarms into FirstAlarm.
            _AlarmLevel = BMSAlarmLevelType.NoAlarm;
            _AlmCellOV = BMSAlarmLevelType.NoAlarm;
            _AlmCellUV = BMSAlarmLevelType.NoAlarm;
            _AlmCellOT = BMSAlarmLevelType.NoAlarm;
            _AlmCellUT = BMSAlarmLevelType.NoAlarm;
            _AlmCellTbk = BMSAlarmLevelType.NoAlarm;
            _AlmBattDv = BMSAlarmLevelType.NoAlarm;
            _AlmBattOv = BMSAlarmLevelType.NoAlarm;
            _AlmBattUv = BMSAlarmLevelType.NoAlarm;
            _AlmBattUc = BMSAlarmLevelType.NoAlarm;
            _AlmChrgOcs = BMSAlarmLevelType.NoAlarm;
            _AlmDschOcs = BMSAlarmLevelType.NoAlarm;
            _AlmChrgOct = BMSAlarmLevelType.NoAlarm;
            _AlmDschOct = BMSAlarmLevelType.NoAlarm;
            _AlmBsuOffline = BMSAlarmLevelType.NoAlarm;
            _AlmBsuFault = BMSAlarmLevelType.NoAlarm;
            _AlmPrechrgFail = BMSAlarmLevelType.NoAlarm;
            _AlmBmuFail= BMSAlarmLevelType.NoAlarm;
            _AlmMosDischg = BMSAlarmLevelType.NoAlarm;
            // AlmCellLbk is seeded last but on the same footing as the others. The order of these
            // assignments has no effect because none reads another.
            _AlmCellLbk = BMSAlarmLevelType.NoAlarm;
        }
        #endregion
    }
}
