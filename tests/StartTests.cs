using QFramework.Example;
using Xunit;

public class StartTests
{
    [Fact]
    public void Start_parses_the_app_runs_preload_and_opens_the_mode_choice()
    {
        Lab.Start();
        Assert.NotNull(Global.Instance.appData.Modules);
        Assert.Contains("程序启动", Lab.Logs);
        Assert.True(Lab.Find("UIRoot/UIModeSelect/TechBtn").activeInHierarchy);
    }
}
