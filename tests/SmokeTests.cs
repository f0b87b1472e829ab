using Xunit;
namespace Tests { public class SmokeTests { [Fact] public void Runs() { Assert.True(true); } } }
