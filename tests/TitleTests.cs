// Job test: from the start, the game boots (Startup, Boot, Splash) to the title screen.
using Xunit;

namespace Tests
{
	public class TitleTests
	{
		[Fact]
		public void TitleScreenShowsAppVersionAndTakesTheStartTap()
		{
			using (var game = new GameProcess())
			{
				string output = game.Run("wait 5\nscreen\ntap TitleMenu.OnClickGameStart\nwait 1\nscreen\nquit\n");
				string[] screens = output.Split("> done");

				// The first screen: the title with its app version, no popup in the way of the start prompt.
				string title = screens[1];
				Assert.Contains("TitleMenu/m_AppVersionLbl: APPver=1.0.0", title);
				Assert.Contains("menu: TitleMenu", title);
				Assert.Matches(@"popups:\s*$", title.TrimEnd());
				Assert.DoesNotContain("m_UserIdLbl", title);

				// The start prompt answers: a new player (no account) is shown the terms of service.
				Assert.Contains("popups: PopupTermsOfService", screens[4]);
			}
		}
	}
}
