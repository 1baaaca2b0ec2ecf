// Stand-in for the game server (not the real server): tutorial/* records — first-tutorial progress, the
// later hint dialogs seen, and the header values the tutorial shows. (The tutorial's gacha, story and battle
// endpoints belong with the tutorial job.)
using System.Collections.Generic;

namespace GameServer
{
	internal static class TutorialEndpoints
	{
		public static void Register(EndpointTable table)
		{
			table.Add("tutorial/progress", Progress);
			table.Add("tutorial/dialogProgress", DialogProgress);
			table.Add("tutorial/userHeader", UserHeader);
		}

		/// <summary>
		/// P progress (TutorialManager.eFirstProgress; End = 999999). Progress only moves forward. A player
		/// reaching End without cards gets the cards of the tutorial's union.
		/// </summary>
		private static object Progress(ApiContext ctx)
		{
			UserState user = ctx.User;
			int progress = ctx.Params.GetInt("progress");
			if (progress > user.TutorialProgress)
			{
				user.TutorialProgress = progress;
			}
			if (user.TutorialProgress == Rules.TUTORIAL_END && user.Cards.Count == 0)
			{
				Rules.GrantUnionCards(ctx.State, ctx.Data, user, user.UnionId, ctx.Now);
				Rules.Normalize(ctx.State, ctx.Data, user, ctx.Now);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["tutorialProgress"] = user.TutorialProgress;
			return result;
		}

		/// <summary>
		/// P tutorialNo: 1..12 = that later hint dialog seen (eSecondProgress + 1); 99 = the beginner
		/// missions explained (common/userLogin's beginnerMissionFlg).
		/// </summary>
		private static object DialogProgress(ApiContext ctx)
		{
			UserState user = ctx.User;
			int no = ctx.Params.GetInt("tutorialNo");
			if (no == Rules.DIALOG_BEGINNER_MISSION)
			{
				user.BeginnerMissionExplained = true;
			}
			else if (no >= 1 && no <= user.DialogProgress.Count)
			{
				user.DialogProgress[no - 1] = true;
			}
			else
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Unknown tutorial number.");
			}
			return new Dictionary<string, object>();
		}

		/// <summary>R userItemDataList, stone (free + paid), user_max_bp, user_bp.</summary>
		private static object UserHeader(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["userItemDataList"] = Views.ItemList(user);
			result["stone"] = user.FreeStone + user.PayStone;
			result["user_max_bp"] = ctx.Data.MaxBp(user.Level);
			result["user_bp"] = Rules.CurrentBp(ctx.Data, user, ctx.Now);
			return result;
		}
	}
}
