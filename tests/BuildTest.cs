using Xunit;

public class BuildTest
{
    [Fact]
    public void Builds() { Assert.True(true); }
}
