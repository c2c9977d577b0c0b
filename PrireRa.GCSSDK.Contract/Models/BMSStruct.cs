/*
 * Selects which battery-management variant is in use; Common is 0, the enum's default value.
 */
namespace PrireRa.Models
{
    public enum BMSVersionType
    {
        // 一般的飞控连接的都是这个
        Common = 0,

        // 如果是自建的电池组G1,G2飞控，需要手动设置为这个
        STGSelfBMSG1 = 1,

        STGSelfBMSG2 = 2,

        // G2.5的飞控，可以自动识别
        STGSelfBMSG25 = 3
    }
}
