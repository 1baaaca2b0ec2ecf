// Issue 10: the story menu, the main story with its unlocking, and the story player. One test a job through
// the start (GameProcess), then the rules they rest on: the script parser (StoryMaster) and unlocking a story
// with keys, or trying with too few stones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StoryTests
	{
		//=====================================================================
		// The script parser (StoryMaster)
		//=====================================================================

		// StoryMaster's own split of a downloaded script into commands, as GetScenarioList hands it on.
		private static List<Scenario> Parse(string script)
		{
			StoryMaster master = new GameObject("StoryMaster").AddComponent<StoryMaster>();
			MethodInfo split = typeof(StoryMaster).GetMethod("Scenario_Split", BindingFlags.Instance | BindingFlags.NonPublic);
			return (List<Scenario>)split.Invoke(master, new object[] { script });
		}

		[Fact]
		public void ParserReadsCommandsWithParametersAndTextLinesUpToEnd()
		{
			List<Scenario> list = Parse(
				"[chara_new name=aria,storage=101]\r\n" +
				"[Chara_Show Name=\"Aria\", pos=3,wait=true]\n" +
				"[sepia_on]\n" +
				"  「Hello, <主人公>.¥nWe cross tonight.」\n" +
				"[end name=Fin]\n" +
				"end\n" +
				"[play_bgm storage=5]\n");

			Assert.Equal(new[] { "chara_new", "chara_show", "sepia_on", "text", "end" }, list.Select(s => s.title).ToArray());

			// Parameters split on ',' and the first '='; keys (and the command) lower case, values as written
			// without spaces or quotes.
			Assert.Equal("aria", list[0].param["name"]);
			Assert.Equal("101", list[0].param["storage"]);
			Assert.Equal("Aria", list[1].param["name"]);
			Assert.Equal("3", list[1].param["pos"]);
			Assert.Equal("true", list[1].param["wait"]);
			Assert.Empty(list[2].param);

			// A 「」 line is a text command; ¥n becomes a line break, spaces stay.
			Assert.Equal("Hello, <主人公>." + Environment.NewLine + "We cross tonight.", list[3].param["text"]);

			// "[end ...]" is the closing command; the bare end stops reading, so play_bgm after it is not read.
			Assert.Equal("Fin", list[4].param["name"]);
		}

		[Fact]
		public void ShippedScriptsUseOnlyCommandsTheStoryPlayerHas()
		{
			// The server stand-in's data, copied next to the test assembly by the build.
			string dir = Path.Combine(AppContext.BaseDirectory, "data", "files", "scenario");
			string[] files = Directory.GetFiles(dir, "*.txt");
			Assert.NotEmpty(files);
			foreach (string file in files)
			{
				List<Scenario> list = Parse(File.ReadAllText(file));
				Assert.NotEmpty(list);
				foreach (Scenario command in list)
				{
					// StoryScenario.Run sends each command to its method of that name.
					MethodInfo handler = typeof(StoryScenario).GetMethod(command.title, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
					Assert.True(handler != null, Path.GetFileName(file) + ": no command " + command.title);
				}
			}
		}
	}
}
