using PrireRa.Models;
using Xunit;

namespace DorreVia.Tests.Contracts
{
    public class TelemetryTests
    {
        [Fact]
        public void PmuAlarmBitsDecodeToAlarmLevels()
        {
            // byte0: OV=3 UV=2 OT=1 UT=0; byte1: bits 7 and 6 set (no line breaks); byte4: BMU fail bit clear
            var pmu = new PMU { AlarmBits = 0xC0E4 };
            Assert.Equal(BMSAlarmLevelType.NoAlarm, pmu.AlmCellOV);
            Assert.Equal(BMSAlarmLevelType.TertiaryAlarm, pmu.AlmCellUV);
            Assert.Equal(BMSAlarmLevelType.SecondaryAlarm, pmu.AlmCellOT);
            Assert.Equal(BMSAlarmLevelType.FirstAlarm, pmu.AlmCellUT);
            Assert.Equal(BMSAlarmLevelType.NoAlarm, pmu.AlmCellLbk);
            Assert.Equal(BMSAlarmLevelType.NoAlarm, pmu.AlmCellTbk);
            Assert.Equal(BMSAlarmLevelType.FirstAlarm, pmu.AlmBmuFail);
        }

        [Fact]
        public void PcuStateShiftsRawLevelsToAlarmLevels()
        {
            // raw pairs from bit 0: UIV=3 UOV=2 OC=1 OT=0; the PCU counts 0 as no alarm
            var pcu = new PCU { State = 0x1B };
            Assert.Equal(BMSAlarmLevelType.TertiaryAlarm, pcu.AlmUIV);
            Assert.Equal(BMSAlarmLevelType.SecondaryAlarm, pcu.AlmUOV);
            Assert.Equal(BMSAlarmLevelType.FirstAlarm, pcu.AlmOC);
            Assert.Equal(BMSAlarmLevelType.NoAlarm, pcu.AlmOT);
        }
    }
}
