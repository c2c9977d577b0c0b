/*
 * Builds copters: one reached over Bluetooth by host name, or a fake one. Both take default
 * identifying strings when the arguments are omitted.
 */
namespace PrireRa.CopterManagement
{
    using PrireRa.Copters;
    using System.Runtime.Versioning;



    public interface ICopterFactory
    {
        ICopter CreateBluetoothCopter(string hostName, string name = "GHOSTDRONE");
        IFakeCopter CreateFakeCopter(string id = "FakeCopter", string name = "Demo Pilot's Drone");
    }
}
