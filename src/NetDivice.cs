/*
 * Maps the phone's current connection type to a short lowercase name.
 */
using Microsoft.Phone.Net.NetworkInformation;

namespace VOA
{
    public class NetDivice
    {
        public static string GetNetStates()
        {
            // HomePage compares the result with "none" and "wifi"; unlisted types become "other".
            switch(NetworkInterface.NetworkInterfaceType)
            {
                case NetworkInterfaceType.None:         
                    return "none";
                case NetworkInterfaceType.Ethernet:
                    return "ethernet";
                case NetworkInterfaceType.Wireless80211:
                    return "wifi";
                case NetworkInterfaceType.MobileBroadbandCdma:
                    return "cdma";
                case NetworkInterfaceType.MobileBroadbandGsm:
                    return "csm";
                default:
                    return "other";        
            }
        }
    }
}
