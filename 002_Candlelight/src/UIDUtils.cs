/*
 * Device identity helpers. GetMacAddress returns the first network interface address that isn't
 * empty, or null. createUID joins a hash of the device model, the unique identifier and the
 * graphics device id, cuts the result into 8-4-4-4-12 groups and hands it to the callback at once.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;

public class UIDUtils : MonoBehaviour
{
    public static string GetMacAddress() //get the first MAC address
    {
        System.Net.NetworkInformation.NetworkInterface[] nic = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
        foreach (System.Net.NetworkInformation.NetworkInterface adapter in nic)
        {
            System.Net.NetworkInformation.PhysicalAddress address = adapter.GetPhysicalAddress();
            if (!String.IsNullOrEmpty(address.ToString()))
            {
                return address.ToString();
            }
        }
        return null;
    }
	
    public static void createUID(System.Action<string> callback) //create an UID that doesn't change and is (almost) unique to each device
    {
        string uid = (SystemInfo.deviceModel.GetHashCode()+"" + SystemInfo.deviceUniqueIdentifier + SystemInfo.graphicsDeviceID).ToString();
        // The joined string needs at least 32 characters or Substring throws; characters past 32
        // are dropped.
        string newUID = uid.Substring(0, 8) + "-" + uid.Substring(8, 4) + "-" + uid.Substring(12, 4) + "-" + uid.Substring(16, 4) + "-" + uid.Substring(20, 12);
		
        callback(newUID);
    }
}
