// Stand-in for Plugin.DeviceInfo (not served here): CrossDeviceInfo.Current answers for the phone
// stand-in, from its settings PHONE_OS_VERSION, PHONE_ID and PHONE_MODEL.
using System;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        static readonly IDeviceInfo current = new PhoneDeviceInfo();

        public static IDeviceInfo Current
        {
            get { return current; }
        }
    }

    /// <summary>
    /// Unlike the plugin, which asks the device, this stub always answers Android and Phone, and
    /// reads version, id and model from environment variables, with fixed fallbacks.
    /// </summary>
    internal class PhoneDeviceInfo : IDeviceInfo
    {
        public Platform Platform
        {
            get { return Platform.Android; }
        }

        public Idiom Idiom
        {
            get { return Idiom.Phone; }
        }

        public string Version
        {
            get { return Setting("PHONE_OS_VERSION", "13"); }
        }

        public string Id
        {
            get { return Setting("PHONE_ID", "phone-0001"); }
        }

        public string Model
        {
            get { return Setting("PHONE_MODEL", "Pixel 7"); }
        }

        static string Setting(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrWhiteSpace(value) ? fallback : value;
        }
    }
}

namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        Platform Platform { get; }
        Idiom Idiom { get; }
        string Version { get; }
        string Id { get; }
        string Model { get; }
    }

    public enum Platform
    {
        Android,
        iOS,
        WindowsPhone,
        Windows,
        Unknown
    }

    public enum Idiom
    {
        Unknown,
        Phone,
        Tablet,
        Desktop,
        TV,
        Watch,
        Car
    }
}
