using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheStartReachesTheEnterButton() => Isolated(() =>
    {
        Assert.Contains("button btnEnterGame", StartToEnterButton());
    });
}
