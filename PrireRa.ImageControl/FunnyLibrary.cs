namespace PrireRa.ImageControl
{
    public static class FunnyLibrary
    {
        public enum WM
        {
            USER = 0x400
        }
    }
}
