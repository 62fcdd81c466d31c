using Xunit;

namespace GalteVio.Tests
{
    [Collection("phone")]
    public class StartTests
    {
        readonly PhoneFixture f;
        public StartTests(PhoneFixture f) => this.f = f;

        [Fact]
        public void PhoneStartsOnTheHomeScreen()
        {
            var screen = f.Launch();
            Assert.Contains("== MainPage", screen);
            Assert.Contains("button#BvMore [Sign in]", screen);
        }
    }
}
