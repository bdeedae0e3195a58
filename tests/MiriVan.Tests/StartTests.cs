/*
 * Checks the first run and that the salon choice persists: a new storage shows the salon picker,
 * picking a salon opens the main tiles, and relaunching with the same storage skips the picker.
 */
using Xunit;

namespace MiriVan.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task FirstRunAsksForTheSalonThenShowsTheTilesAndRemembersTheChoice()
        {
            var storage = Harness.NewStorage();
            var phone = await Harness.Start(storage: storage);
            var screen = phone.Render();
            Assert.Contains("SelectSalonPage", screen);
            screen = await phone.Run("tap Miri Van Soho");
            Assert.Contains("== MainPage2", screen);
            Assert.Contains("MY SALON", screen);

            phone = await Harness.Launch(storage);
            Assert.Contains("== MainPage2", phone.Render());
        }
    }
}
