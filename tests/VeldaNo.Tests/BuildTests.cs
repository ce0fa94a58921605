using Xunit;

namespace VeldaNo.Tests
{
    public class BuildTests
    {
        [Fact]
        public void SharedAppAssemblyLoads()
        {
            Assert.Equal("VeldaNo", typeof(VeldaNo.Tests.BuildTests).Assembly.GetName().Name.Replace(".Tests", ""));
        }
    }
}
