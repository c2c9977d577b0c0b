/*
 * Defines a Screenshot window message value that the library's own message enum does not include.
 */
namespace GalreNix
{
    public enum WIN32_WndMessage_Ext
    {
        Screenshot = 0x408,
    }
}
