using Xunit;
using Xunit.Abstractions;

namespace MiriVan.Tests
{
    public class ShopJobsTests
    {
        readonly ITestOutputHelper Out;
        public ShopJobsTests(ITestOutputHelper output) { Out = output; }

        [Fact]
        public async Task Scratch()
        {
            var phone = await Harness.Start("Miri Van Camden");
            foreach (var c in new[] { "tap GIFT CARDS", "tap £50.00", "tap LOG IN", "type 4 client@example.com", "type 5 Passw0rd!", "tap SUBMIT", "tap 7", "type 9 Sam Smith", "type 10 sam@example.com", "type 11 Happy birthday", "tap BUY NOW", "type 4 4242424242424242", "type 5 12/30", "type 6 123", "tap MAKE PAYMENT", "tap MAYBE LATER" })
                await phone.Run(c);
            await Task.Delay(5000);
            Out.WriteLine(await phone.Run("show"));
        }
    }
}
