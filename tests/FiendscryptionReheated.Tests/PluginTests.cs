using DiskCardGame;
using Xunit;

namespace FiendscryptionReheated.Tests
{
    public class PluginTests
    {
        [Fact]
        public void AwakeRegistersEveryCard()
        {
            Assert.NotNull(Loaded.Plugin);
            foreach (string name in new[] { "FF_GolemTalking", "FF_SlippyTalking", "FF_GasCloud", "FF_FiendTalking", "FF_Eye1", "FF_Eye2", "FF_Eye3", "FF_Contraband" })
            {
                Assert.True(CardLoader.GetCardByName(name) != null, name + " is not registered");
            }
        }
    }
}
