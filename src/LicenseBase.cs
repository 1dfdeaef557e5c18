using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// What every licence has: a validity check, and the id of the computer it is bound to.
/// </summary>
internal abstract class LicenseBase
{
    public abstract bool IsValid();

    /// <summary>
    /// An id of this machine, from its name and the hardware addresses of its network cards, as
    /// four groups of four hex digits.
    /// </summary>
    public static string GetComputerId()
    {
        string addresses = string.Join(",", NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(n => n.GetPhysicalAddress().ToString())
            .Where(a => a.Length > 0)
            .OrderBy(a => a));
        byte[] hash;
        using (SHA256 sha = SHA256.Create())
        {
            hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + addresses));
        }
        string hex = BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty);
        return hex.Substring(0, 4) + "-" + hex.Substring(4, 4) + "-" + hex.Substring(8, 4) + "-" + hex.Substring(12, 4);
    }
}
