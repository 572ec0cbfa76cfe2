using Xunit;

public class StringUtilsTests
{
	[Fact]
	public void Placeholder() { }
}
