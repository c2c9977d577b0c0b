/*
 * Controller kinds as bit flags, so several fit in one byte: avatar plus keyboard is 1 | 4 = 5.
 */
namespace PrireRa.CopterControllers
{
    using System;
    using System.Runtime.Versioning;



    [Flags]
    public enum CopterControllerTypes : byte
    {
        AvatarController = 1,
        MicroController = 2,
        KeyboardController = 4,
        FlyToController = 8
    }
}
