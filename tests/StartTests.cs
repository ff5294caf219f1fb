using Xunit;

public class StartTests
{
    [Fact]
    public void TitlePageOpens()
    {
        string output = new HostRun().Send("show");
        Assert.Contains("PageStart: [startBtn]", output);
    }
}
