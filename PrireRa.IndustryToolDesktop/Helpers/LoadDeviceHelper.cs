/*
 * Provides an extension on LoadDevice that merges its sub-board firmware and RC versions into one
 * "firmware_rc" string. It walks SubFirmwareVersions in order and returns a localized
 * inconsistency message as soon as two boards differ. For serial codes in SNListWith4Boards it can
 * return a localized local-E message instead. A null device, or a list without a version, gives an
 * empty string.
 */
using static PrireRa.Copters.EHCopter;
using System.Linq;
namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// 机载配置相关
    /// </summary>
    public static class LoadDeviceHelper
    {
        /// <summary>
        /// These are serial codes compared exactly with SNCode. For them, an Initialized state or
        /// any null sub-board entry yields the local-E message instead of a version.
        /// </summary>
        public static readonly string[] SNListWith4Boards = new string[] {
            #region F系列
            "303",
            "305",
            "E002",
            "E003",
            "E004",
            "E006",
            "E007",
            "E008",
            "E010",
            "F001",
            #endregion
        };
        /// <summary>
        /// 组合从板的固件版本号
        /// </summary>
        /// <param name="loadDevice"></param>
        /// <returns></returns>
        public static string CombineSubFirmwareVersion(this LoadDevice loadDevice)
        {
            if (loadDevice!=null)
            {
                //已经保证了所有板子都有找到软件包的信息
                string fmVersion = null;
                string rcVersion = null;
                // Each field keeps the first non-null value seen. A null version leaves the field
                // unset, so a later board's value is adopted without being counted as a mismatch.
                foreach (var item in loadDevice.SubFirmwareVersions)
                {
                    // Null entries are skipped for comparison, but for listed serial codes their
                    // presence still triggers the local-E result once any non-null entry is
                    // reached.
                    if (!(item is null))
                    {
                        //固件版本
                        if (fmVersion == null)
                            fmVersion = item.FirmwareVersion;
                        else if (fmVersion != item.FirmwareVersion)
                            return App.LangMgr.GetResource("/PrireRa.IndustryToolDesktop.Resource.Lang.FirmwareVersionInconsistency");
                        //RC版本
                        if (rcVersion == null)
                            rcVersion = item.RCVersion;
                        else if (rcVersion != item.RCVersion)
                            return App.LangMgr.GetResource("/PrireRa.IndustryToolDesktop.Resource.Lang.FirmwareVersionInconsistency");
                        //前面已经逐一判断版本号，所以此处判断飞机是不是本地E
                        if (SNListWith4Boards.Any(x => x == loadDevice.SNCode))
                        {
                            //从板没有连接，也认为是本地E
                            if (loadDevice.State == LoadDeviceState.Initialized ||
                                loadDevice.SubFirmwareVersions.Any(x => x is null))
                                return App.LangMgr.GetResource("/PrireRa.IndustryToolDesktop.Resource.Lang.GcsisLocalE");
                        }
                    }
                }
                // For example, boards reporting firmware "1.2" with RC "R3" give "1.2_R3". A null
                // RC gives "1.2_".
                if (fmVersion == null)
                    return string.Empty;
                else
                    return fmVersion + "_" + (rcVersion ?? string.Empty);
            }
            else
                return string.Empty;
        }

    }
}
