/*
 * Saves a finished game's score and any new achievement, then shows the result on the page passed
 * in. Dispatch maps the game type to an achievement and localized text, saves to the local store
 * and, when Game Center is logged in, to Game Center too; scores of 100 or more also record an
 * achievement. DisplayScoreAlert shows an achievement page first when one is new, then the score
 * alert, and finishes once the player picks play again or leave.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brain_O.Localization;
using Xamarin.Forms;
using Xamarinos;
using Xamarinos.GameCenter.Forms;
using Page = Xamarin.Forms.Page;

namespace BrainO
{
	public class ScoreHandler : IDisposable
	{
		Page _pageReference;

		public ScoreHandler(Page page)
		{
			_pageReference = page;
		}

		/// <summary>
		/// Dispatch uses the page, so it must run before Dispose.
		/// </summary>
		public void Dispose()
		{
			_pageReference = null;
		}

		public async Task Dispatch(ScoreModel scoremodel)
		{
			// For a game type with no case below, these stay 0 and empty.
			AchievementType achievementType = 0;
			string PtsIntGameText = string.Empty;
			switch (scoremodel.Type)
			{
				case GameType.Colors:
					{
						achievementType = AchievementType.ColorRockStar;
						PtsIntGameText = Localizator.Localize("PtsIntGameColorsText");
					}
					break;
				case GameType.Math:
					{
						achievementType = AchievementType.MathGladiator;
						PtsIntGameText = Localizator.Localize("PtsIntGameMathText");
					}
					break;
				case GameType.Memory:
					{
						achievementType = AchievementType.EideticMaster;
						PtsIntGameText = Localizator.Localize("PtsIntGameMemoryText");
					}
					break;
				case GameType.Letter:
					{
						achievementType = AchievementType.TrueDetective;
						PtsIntGameText = Localizator.Localize("PtsIntGameLetterText");
					}
					break;
			}

			IScoreManager sManager;
			IScoreManager[] sManagers = Xamarinos.DependencyService.GetAll<IScoreManager>(Xamarinos.DependencyFetchTarget.GlobalInstance);

			// FirstOrDefault gives null when no manager of that kind is registered, and the ?.
			// then skips the save.
			sManager = sManagers.Where(x => x.GetScoreManagerType() == ScoreManagerType.LocalDB).FirstOrDefault();
			sManager?.AddScore(Constants.Strings.UserId, scoremodel);

			long score = (long)scoremodel.Score;

			if (CrossGameCenterManager.Current.IsGameCenterLoggedIn)
			{
				sManager = sManagers.Where(x => x.GetScoreManagerType() == ScoreManagerType.GameCenter).FirstOrDefault();
				sManager?.AddScore(Constants.Strings.UserId, scoremodel);
			}

			//Find if new achievement is completed
			AchievementPage achievementPage = null;
			//Check if score is at least 100 to start achievement
			if (score >= 100)
			{
				// The count is read before this achievement is added, so 0 means it is the first
				// of its type and earns the achievement page.
				int scoreAchievementCount = await Helpers.GetAchievementsTotal.GetTotalAchievements(achievementType);

				UserAchievement userAchievement = new UserAchievement()
				{
					Type = achievementType,
					IdScoreModel = scoremodel.Id
				};

				IAchievementManager aManager;
				IAchievementManager[] aManagers = Xamarinos.DependencyService.GetAll<IAchievementManager>(Xamarinos.DependencyFetchTarget.GlobalInstance);

				aManager = aManagers.Where(x => x.GetAchievementManagerType() == AchievementManagerType.LocalDB).FirstOrDefault();
				aManager?.AddAchievement(Constants.Strings.UserId, userAchievement);

				if (CrossGameCenterManager.Current.IsGameCenterLoggedIn)
				{
					aManager = aManagers.Where(x => x.GetAchievementManagerType() == AchievementManagerType.GameCenter).FirstOrDefault();
					aManager?.AddAchievement(Constants.Strings.UserId, userAchievement);
				}

				if (scoreAchievementCount == 0)
				{
					achievementPage = new AchievementPage(userAchievement);
				}
			}

			await DisplayScoreAlert(scoremodel, PtsIntGameText, achievementPage);
		}

		private async Task<bool> DisplayScoreAlert(ScoreModel scoremodel, string PtsIntGameText, AchievementPage achievementPage = null)
		{
			var gamePageType = _pageReference.GetType();
			// The returned task completes only when a callback below sets a result.
			var task = new TaskCompletionSource<bool>();

			if (achievementPage != null)
			{
				// Once the achievement page finishes, the plain alert is shown, and this call
				// returns true after that alert ends, whatever the player chose there.
				achievementPage.AchievementShownFinished = async () =>
				{
					await DisplayScoreAlert(scoremodel, PtsIntGameText);

					task.TrySetResult(true);
				};

				await _pageReference.Navigation.PushModalAsync(achievementPage);
			}
			else
			{
				string messageText = string.Empty;

				if (scoremodel.Type == GameType.Memory)
				{
					messageText = @"Max Points: " + scoremodel.Score;
				}
				else
				{
					messageText = Localizator.Localize("YouWonText") + " " + scoremodel.Score + " " + PtsIntGameText;
				}

				await Xamarin.Forms.DependencyService.Get<IDisplayAlertService>().ShowAlert("BainO", messageText, Localizator.Localize("PlayAgain"),
					Localizator.Localize("LeaveGameAlertExit"), x =>
				{
					if (x)
					{
						// Reflection looks for a public method with this name on the concrete page
						// type; if none exists, nothing is reset but the result is still true.
						var methodInfo = gamePageType.GetMethod("ResetGameIndicators");
						if (methodInfo != null)
						{
							methodInfo.Invoke(_pageReference, null);
						}

						task.TrySetResult(true);
					}
					else
					{
						// The pop is not awaited, and leaving returns false.
						_pageReference.Navigation.PopAsync();
						task.TrySetResult(false);
					}
				});
			}

			return await task.Task;
		}
	}
}
