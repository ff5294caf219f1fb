using Xunit;

public class StartTests
{
    [Fact]
    public void TitlePageOpens()
    {
        using var game = new Game();
        Assert.Contains("PageStart: [startBtn]", game.Do("show"));
    }
}
