using Xunit;

namespace Tests.DraleLix
{
    public class BuildTests
    {
        [Fact]
        public void TestAssemblyLoads()
        {
            Assert.NotNull(typeof(BuildTests).Assembly);
        }
    }
}
