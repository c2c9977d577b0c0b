/*
 * Names four UDP connection modes, with fixed numeric values 0 to 3.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public enum UdpIpType
    {
        VRGogglesForIOS = 0,
        UserDefine = 1,
        WIFIDirect=2,
        ExtranetServer =3 //外网Server数据交互方式
    }
}
