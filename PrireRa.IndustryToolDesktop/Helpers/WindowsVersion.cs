namespace PrireRa.IndustryToolDesktop.Helpers
{
    // The Windows versions OSystemInfo.GetInfo tells apart (written from its use).
    public enum WindowsVersion
    {
        Windows2000,
        WindowsXP,
        Windows2003,
        Windows2008,
        Windows7,
        Windows8,
        Windows81,
        Windows10
    }
}
