/*
 * Models a power control unit as a SensorBase with voltages, current, temperature and a packed
 * state byte. Writing State is the one place with logic: when Set reports a change, four bit
 * groups are read from the byte, each is cast to BMSAlarmLevelType, remapped by FixAlarmLeveType
 * and assigned through the matching alarm property. The alarm properties therefore follow State,
 * but their setters are also public and can be written directly. The constructor sets the four
 * alarm fields to NoAlarm so they start out not alarming before any State arrives.
 */
using System;
using System.Runtime.CompilerServices;
using PrireRa.Helpers;

namespace PrireRa.Models
{
    public class PCU : SensorBase
    {
        #region private Members

        /// <summary>
        /// Index is an int, so the unit number is not limited to a byte range here.
        /// </summary>
        private int _Index;
        private float _InputVoltage;

        private float _OutputVoltage;

        private float _Current;

        /// <summary>
        /// Temperature is signed, so readings run from -128 to 127; a value outside that range must
        /// be converted before assignment.
        /// </summary>
        private sbyte _Temperature;

        /// <summary>
        /// The state byte packs four alarm fields; it is the only input the alarm properties are
        /// derived from.
        /// </summary>
        private byte _State;
        /// <summary>
        /// These four fields hold the remapped alarm levels, not the raw values read from State.
        /// </summary>
        private BMSAlarmLevelType _AlmUIV;

        private BMSAlarmLevelType _AlmUOV;

        private BMSAlarmLevelType _AlmOC;

        private BMSAlarmLevelType _AlmOT;
        #endregion

        #region Public Members

        /// <summary>
        /// 电源管理系统索引
        /// </summary>
        public int Index
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Index; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(Index), ref _Index, value); }
        }

        /// <summary>
        /// 电池输入电压
        /// </summary>
        public float InputVoltage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _InputVoltage; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(InputVoltage), ref _InputVoltage, value); }
        }

        /// <summary>
        /// 电池输出电压
        /// </summary>
        public float OutputVoltage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _OutputVoltage; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(OutputVoltage), ref _OutputVoltage, value); }
        }

        /// <summary>
        /// 电池电流
        /// </summary>
        public float Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Current; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(Current), ref _Current, value); }
        }

        /// <summary>
        /// 电池温度
        /// </summary>
        public sbyte Temperature
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Temperature; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(Temperature), ref _Temperature, value); }
        }

        /// <summary>
        /// PCU 状态位
        /// </summary>
        public byte State
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _State; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Decoding only runs when Set returns true, so if it returns false the alarms keep
                // their previous levels; _State is read after Set has stored the new byte, so the
                // bits come from the incoming value. The groups start at bits 0, 2, 4 and 6 and
                // feed AlmUIV, AlmUOV, AlmOC and AlmOT in that order.
                if (this.Set(nameof(State), ref _State, value))
                {
                    // 格式化报警
                    AlmUIV = FixAlarmLeveType((BMSAlarmLevelType)(byte)GetBitValueHelper.GetBitsAsInt(_State, 0, true));
                    // Each result goes through the alarm property's own setter, so every alarm
                    // gets its own Set call.
                    AlmUOV = FixAlarmLeveType((BMSAlarmLevelType)(byte)GetBitValueHelper.GetBitsAsInt(_State, 2, true));
                    AlmOC = FixAlarmLeveType((BMSAlarmLevelType)(byte)GetBitValueHelper.GetBitsAsInt(_State, 4, true));
                    AlmOT = FixAlarmLeveType((BMSAlarmLevelType)(byte)GetBitValueHelper.GetBitsAsInt(_State, 6, true));
                }
            }
        }

        /// <summary>
        /// 电源异常告警_温度过高告警
        /// </summary>
        public BMSAlarmLevelType AlmOT
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _AlmOT; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(AlmOT), ref _AlmOT, value); }
        }

        /// <summary>
        /// 电源异常告警_输出过流告警
        /// </summary>
        public BMSAlarmLevelType AlmOC
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _AlmOC; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(AlmOC), ref _AlmOC, value); }
        }

        /// <summary>
        /// 电源异常告警_输出电压过高告警
        /// </summary>
        public BMSAlarmLevelType AlmUOV
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _AlmUOV; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(AlmUOV), ref _AlmUOV, value); }
        }

        /// <summary>
        /// 电源异常告警_输入电压过低告警
        /// </summary>
        public BMSAlarmLevelType AlmUIV
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _AlmUIV; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(AlmUIV), ref _AlmUIV, value); }
        }


        /// <summary>
        /// 格式化报警等级
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BMSAlarmLevelType FixAlarmLeveType(BMSAlarmLevelType type)
        {
            // The raw enum is shifted one step down, with NoAlarm wrapping to the top: for
            // example, a group that casts to SecondaryAlarm is stored as FirstAlarm, and one that
            // casts to NoAlarm is stored as TertiaryAlarm.
            switch (type)
            {
                case BMSAlarmLevelType.FirstAlarm:
                    return BMSAlarmLevelType.NoAlarm;
                case BMSAlarmLevelType.SecondaryAlarm:
                    return BMSAlarmLevelType.FirstAlarm;
                case BMSAlarmLevelType.TertiaryAlarm:
                    return BMSAlarmLevelType.SecondaryAlarm;
                case BMSAlarmLevelType.NoAlarm:
                    return BMSAlarmLevelType.TertiaryAlarm;
            }
            // Any raw value that matches none of the four named levels is treated as NoAlarm.
            return BMSAlarmLevelType.NoAlarm;
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// The alarm fields are set directly, not through their properties, so no Set call runs
        /// during construction; without this they would hold default(BMSAlarmLevelType) instead of
        /// NoAlarm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PCU()
        {
            //初始默认等级值（不报警）
            _AlmUIV = BMSAlarmLevelType.NoAlarm;
            _AlmUOV = BMSAlarmLevelType.NoAlarm;
            _AlmOC = BMSAlarmLevelType.NoAlarm;
            _AlmOT = BMSAlarmLevelType.NoAlarm;
        }
        #endregion
    }
}
