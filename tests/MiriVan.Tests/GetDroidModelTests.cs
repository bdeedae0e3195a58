/*
 * Checks that DeviceHardware.GetModel turns the PHONE_MODEL environment variable into a marketing
 * name, returns the default when no row matches, and can put the manufacturer in front. ModelOf
 * sets the variable and then calls GetModel. Every test overwrites the variable, so the class
 * saves its value when built and writes it back in Dispose.
 */
using GetDroidModel;
using Xunit;

namespace MiriVan.Tests
{
    /// <summary>DeviceHardware.GetModel on the phone stand-in: Build.Model is the PHONE_MODEL setting, the asset is supported_devices.csv.</summary>
    public class GetDroidModelTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so this holds the value from before each test. It
        /// may be null, and writing null back in Dispose removes the variable.
        /// </summary>
        readonly string Saved = Environment.GetEnvironmentVariable("PHONE_MODEL");

        public void Dispose() => Environment.SetEnvironmentVariable("PHONE_MODEL", Saved);

        static string ModelOf(string phoneModel, string defaultValue = "Unknown", bool includeManufacturer = false)
        {
            Environment.SetEnvironmentVariable("PHONE_MODEL", phoneModel);
            return DeviceHardware.GetModel(defaultValue, includeManufacturer);
        }

        [Fact]
        public void AnswersTheMarketingNameOfTheRowWhoseModelOrDeviceIsThePhonesModel()
        {
            Assert.Equal("Galaxy S23", ModelOf("SM-S911B"));
            // The phone's model can match a row's device column as well as its model column.
            Assert.Equal("Galaxy A54 5G", ModelOf("a54x"));
        }

        [Fact]
        public void AnUnknownModelGetsTheDefault()
        {
            Assert.Equal("Android phone", ModelOf("XT-0000", "Android phone"));
        }

        [Fact]
        public void TheManufacturerIsPutInFrontWhenAsked()
        {
            // The README's example.
            Assert.Equal("samsung Galaxy S23", ModelOf("SM-S911B", includeManufacturer: true));
        }
    }
}
