namespace DeviceUdpLocator;

using System.Net;

/// <summary>
/// Holds the parameters of a unique device by it's IP Address and the IP address of its NIC.
/// </summary>
public class IpAddressIdentity
{
    /// <summary>
    /// Identity is the pair of device and NIC addresses. DeviceId and DeviceType are mutable and
    /// ignored by equality.
    /// </summary>
    public readonly IPAddress DeviceIpAddress;

    public readonly IPAddress NicIpAddress;

    public string DeviceId;

    /// <summary>
    ///  Gets or sets the type of the device.
    /// </summary>
    public string DeviceType;

    public IpAddressIdentity(IPAddress deviceIpAddress, IPAddress nicIpAddress, string deviceType, string deviceId)
    {
        DeviceIpAddress = deviceIpAddress;
        NicIpAddress = nicIpAddress;
        DeviceId = deviceId;
        DeviceType = deviceType;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        // Exact type match is required, so an IpAddressIdentityEx never equals a base instance
        // with the same addresses. LittleEndian is never compared.
        if (this.GetType() != obj.GetType())
        {
            return false;
        }

        var other = (IpAddressIdentity)obj;

        // object.Equals tolerates null addresses here.
        if (object.Equals(this.DeviceIpAddress, other.DeviceIpAddress) && object.Equals(this.NicIpAddress, other.NicIpAddress))
        {
            return true;
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Both addresses must be non-null here. The sum is symmetric, so swapped device and NIC
        // addresses hash alike.
        return this.DeviceIpAddress.GetHashCode() + this.NicIpAddress.GetHashCode();
    }

    public static bool operator == (IpAddressIdentity objA, IpAddressIdentity objB)
    {
        // object.Equals is used for the null checks so that this operator does not call itself
        // recursively.
        if (object.Equals(objA, null) && object.Equals(objB, null))
        {
            return true;
        }

        if (object.Equals(objA, null) || object.Equals(objB, null))
        {
            return false;
        }

        return objA.Equals(objB);
    }

    public static bool operator !=(IpAddressIdentity objA, IpAddressIdentity objB)
    {
        return !(objA == objB);
    }
}

/// <summary>
/// Holds the parameters of a unique device by it's IP Address and the IP address of its NIC. 
/// This class allows littleEndian member.
/// </summary>
/// <seealso cref="DeviceUdpLocator.IpAddressIdentity" />
public class IpAddressIdentityEx : IpAddressIdentity
{
    public bool LittleEndian;

    public IpAddressIdentityEx(
        IPAddress deviceIpAddress,
        IPAddress nicIpAddress,
        string deviceType,
        string deviceId,
        bool littleEndian)
        : base(deviceIpAddress, nicIpAddress, deviceType, deviceId)
    {
        this.LittleEndian = littleEndian;
    }

    /// <summary>
    /// When LittleEndian is not given, it comes from UdpLocator.IsPmas applied to the device ID.
    /// </summary>
    public IpAddressIdentityEx(
        IPAddress deviceIpAddress,
        IPAddress nicIpAddress,
        string deviceType,
        string deviceId)
        : this(deviceIpAddress, nicIpAddress, deviceType, deviceId, UdpLocator.IsPmas(deviceId))
    {
    }
}
