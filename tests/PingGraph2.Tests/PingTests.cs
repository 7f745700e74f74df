using PingGraph2;
using Xunit;

namespace PingGraph2.Tests
{
	/// <summary>
	/// These run the stand-in stubs/PING.EXE, which must be first on PATH.
	/// </summary>
	public class PingTests
	{
		[Fact]
		public void LocalhostAnswersForSmallAndLargePayloads()
		{
			Assert.True(Ping.PingViaEXE("localhost", 16, 1000) > 0);
			Assert.True(Ping.PingViaEXE("localhost", 1024, 1000) > 0);
		}

		[Fact]
		public void UnknownOrMalformedNameGivesMinusOne()
		{
			Assert.Equal(-1, Ping.PingViaEXE("nosuchhost.invalid", 16, 1000));
			Assert.Equal(-1, Ping.PingViaEXE("-n", 16, 1000));
		}
	}
}
