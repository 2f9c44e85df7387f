using Xunit;
public class Smoke : GameTest
{
	[Fact]
	public void MenuStarts()
	{
		Start();
		Assert.Contains("energyNumLabel: 15/15", Show());
	}
}
