using Xunit;

public class SmokeTests
{
    [Fact]
    public void StartShowsAdminLoginWhenNoBusinessIsCached()
    {
        TestScene.Business();
        Assert.Contains("UserLogin/Admin/Title: 商家登录", TestScene.Screen);
    }
}
