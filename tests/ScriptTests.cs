/*
 * Text types in over time: after 0.4 s only the start of the line shows, and a tap completes it at
 * once.
 */
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class ScriptTests
	{
		[Fact]
		public void TextTypesInAndATapCompletesIt()
		{
			using (TestGame G = new TestGame("text Hello there, this line types slowly enough to be tapped.", "hold").Start())
			{
				G.Do("wait 0.4");
				Text Label = InGamePanel.Instance.TextBoxLabel;
				Assert.DoesNotContain("tapped.", Label.text);
				Assert.Contains("Hel", Label.text);
				string Screen = G.Do("tap", "show");
				Assert.Contains("Hello there, this line types slowly enough to be tapped.", Screen);
			}
		}
	}
}
