/*
 * Finds the device MAC address stored in the ApmData template.
 */
using System.Net.NetworkInformation;

namespace ApmDataCollection
{
    public static class HardwareUtil
    {
        internal static string GetDeviceMAC()
        {
            // 获取第一个up状态的网卡物理地址
            var macAddress = string.Empty;
            foreach (var item in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (item.OperationalStatus == OperationalStatus.Up)
                {
                    // PhysicalAddress.ToString gives hex digits with no separators; if no
                    // interface is up, the result stays empty.
                    macAddress = item.GetPhysicalAddress().ToString();
                    break;
                }
            }

            return macAddress;
        }
    }
}
