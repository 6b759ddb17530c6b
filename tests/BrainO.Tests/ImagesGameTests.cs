using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BrainO.Models;
using BrainO.Pages;
using Xunit;

namespace BrainO.Tests
{
    public class ImagesGameTests : PhoneTest
    {
        /// <summary>
        /// Home → Images → pre-game → Start, as a guest.
        /// </summary>
        private ImagesGamePage StartImages()
        {
            Screen.Tap(Localize("SkipLogin"));
            Screen.Tap(Localize("ButtonImagesGame").Trim());
            Screen.Tap(Localize("StartGameButton"));
            return Assert.IsType<ImagesGamePage>(Screen.VisiblePage);
        }

        private static T Private<T>(ImagesGamePage page, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            FieldInfo field = typeof(ImagesGamePage).GetField(name, flags);
            // A private instance field is tried first, then a private property of the same name. A
            // name that is neither makes GetProperty return null, and the call fails on it.
            return (T)(field != null ? field.GetValue(page) : typeof(ImagesGamePage).GetProperty(name, flags).GetValue(page));
        }

        private static ImagesGameQuestion Question(ImagesGamePage page)
        {
            // The current question is Questions[CurrentQuestion], so it changes as soon as the
            // page moves CurrentQuestion on.
            return Private<List<ImagesGameQuestion>>(page, "Questions")[Private<int>(page, "CurrentQuestion")];
        }

        private static int Right(ImagesGamePage page)
        {
            // The zero-based index of the answer marked correct.
            return Question(page).Answers.FindIndex(answer => answer.IsCorrectAnswer);
        }

        private static int Wrong(ImagesGamePage page, int skip = 0)
        {
            // Returns the skip-th wrong answer in order. With the right answer at 0, skip 0 gives
            // 1 and skip 1 gives 2.
            return Enumerable.Range(0, 4).Where(index => !Question(page).Answers[index].IsCorrectAnswer).ElementAt(skip);
        }

        /// <summary>
        /// The four pictures on screen (touchable 1 is Close; each picture is followed by its frame).
        /// </summary>
        private List<string> Pictures()
        {
            // In the zero-based list Close is at 0, so the pictures sit at the odd indices 1, 3, 5
            // and 7, with their frames between them.
            return Screen.Touchables.Where((text, index) => index % 2 == 1).Take(4).ToList();
        }

        private void TapPicture(int index)
        {
            // Tap numbers are one-based, so picture i is tap 2 + 2i; picture 2 is tap 6.
            Screen.Tap(2 + (2 * index));
        }

        private void Choose(int index)
        {
            // The frame comes right after its picture, at tap 3 + 2i, and the choose button then
            // confirms it.
            Screen.Tap(3 + (2 * index));
            Screen.Tap(Localize("ImagesPageChooseButton"));
        }

        private string Points()
        {
            // Exactly one rendered line must end with " Pts.", since Single fails on none or
            // several.
            return Screen.Render().Split('\n').Select(line => line.Trim()).Single(line => line.EndsWith(" Pts."));
        }

        [Fact]
        public void StartAsksFiveQuestionsEachWithFourPictures()
        {
            ImagesGamePage page = StartImages();
            var asked = new List<string>();

            Assert.Equal(Localize("WhoIsGame"), page.Title);
            // Answering right each round deals the next question. Each question's right answer
            // carries the question text as its name, and the five texts must all differ.
            for (int round = 0; round < 5; round++)
            {
                ImagesGameQuestion question = Question(page);
                asked.Add(question.Text);
                Assert.Contains(Localize("HeaderAskWhoIs") + " " + question.Text, Screen.Render());
                Assert.Equal(question.Answers.Select(answer => answer.ImageUrl), Pictures());
                Assert.Equal(question.Text, question.Answers.Single(answer => answer.IsCorrectAnswer).Name);
                TapPicture(Right(page));
            }

            Assert.Equal(5, asked.Distinct().Count());
        }

        [Fact]
        public void TappingAWrongPictureFadesItAndTheRightOneAddsWhatIsLeftOfTwenty()
        {
            ImagesGamePage page = StartImages();
            ImagesGameQuestion first = Question(page);

            // One wrong picture is tapped twice and another once. The wrong picture fades to 0.3
            // and the question stays. The right tap then scores 20 less 5 for each different wrong
            // picture, here 10, with the repeated tap costing nothing.
            TapPicture(Wrong(page));
            TapPicture(Wrong(page));
            TapPicture(Wrong(page, 1));
            Assert.Equal(0.3, Private<LargeImage>(page, "Answer" + (Wrong(page) + 1)).Opacity);
            Assert.Same(first, Question(page));
            TapPicture(Right(page));
            Assert.Equal(10, Private<double>(page, "Points"));
            Assert.NotSame(first, Question(page));
            // The new question shows its picture at full opacity again.
            Assert.Equal(1, Private<LargeImage>(page, "Answer" + (Wrong(page) + 1)).Opacity);

            TapPicture(Right(page));
            Assert.Equal(30, Private<double>(page, "Points"));
        }

        [Fact]
        public void ChoosingAFrameScoresTheSameAndThePointsLabelAndBarFollow()
        {
            ImagesGamePage page = StartImages();
            int wrong = Wrong(page);

            Choose(wrong);
            // A wrong frame choice fades both the frame and its picture. The bar follows points
            // over 100: one wrong choice then a right one gives 20 − 5 = 15 points and 0.15, and a
            // perfect second question adds 20, making 35 and 0.35.
            Assert.Equal(0.3, Private<BtnImgRender>(page, "AnswerFrame" + (wrong + 1)).Opacity);
            Assert.Equal(0.3, Private<LargeImage>(page, "Answer" + (wrong + 1)).Opacity);
            Assert.Equal("0 Pts.", Points());
            Choose(Right(page));
            Assert.Equal("15 Pts.", Points());
            Assert.Equal(0.15, Private<CustomProgressBar>(page, "PointsProgress").Progress, 6);

            Choose(Right(page));
            Assert.Equal("35 Pts.", Points());
            Assert.Equal(0.35, Private<CustomProgressBar>(page, "PointsProgress").Progress, 6);
        }

        [Fact]
        public void TappingTheRightPictureShowsThePointsOnTheLabelAndBar()
        {
            ImagesGamePage page = StartImages();

            TapPicture(Right(page));

            Assert.Equal("20 Pts.", Points());
            Assert.Equal(0.2, Private<CustomProgressBar>(page, "PointsProgress").Progress, 6);
        }

        [Fact]
        public void AFrameChosenWrongIsClearAgainWhenATapMovesToTheNextQuestion()
        {
            ImagesGamePage page = StartImages();
            int wrong = Wrong(page);
            Choose(wrong);
            TapPicture(Right(page));
            int toasts = Phone.Toasts.Shown.Count;

            // The same index is chosen again on the new question and gives no toast. The earlier
            // wrong choice therefore does not carry over to the next question.
            Choose(wrong);

            Assert.Equal(toasts, Phone.Toasts.Shown.Count);
        }

        [Fact]
        public void ANewQuestionStartsWithNothingConfirmed()
        {
            ImagesGamePage page = StartImages();

            Choose(Right(page));

            // After a right choice, the private chose field is an empty string for the freshly
            // dealt question.
            Assert.Equal(string.Empty, Private<string>(page, "chose"));
        }

        [Fact]
        public void ChoosingNothingOrAFrameJudgedWrongShowsAToast()
        {
            ImagesGamePage page = StartImages();
            int wrong = Wrong(page);

            // Pressing choose with no frame selected shows one toast. Choosing the same wrong
            // frame twice shows a different toast, and the repeat costs nothing, so the right
            // choice still scores 15.
            Screen.Tap(Localize("ImagesPageChooseButton"));
            Assert.Equal(Localize("ChooseOptionAsk"), Phone.Toasts.Shown.Last());
            Choose(wrong);
            Choose(wrong);
            Assert.Equal(Localize("ChooseOtherOptionAsk"), Phone.Toasts.Shown.Last());
            Choose(Right(page));
            Assert.Equal("15 Pts.", Points());
        }

        [Fact]
        public void APerfectGameEndsThroughScoreHandlerWithTheAchievementOnceAndPlayAgainDealsANewSet()
        {
            ImagesGamePage page = StartImages();
            // The dealt list is kept so the test can check that play again deals a new list
            // object.
            List<ImagesGameQuestion> dealt = Private<List<ImagesGameQuestion>>(page, "Questions");

            for (int round = 0; round < 5; round++)
            {
                TapPicture(Right(page));
            }

            // Five right taps reach 100 points and show the achievement page. Closing it shows the
            // won alert, and the stored score is found under GameType.Letter.
            Assert.IsType<AchievementPage>(Screen.VisiblePage);
            Screen.Tap(Localize("CloseTag"));
            Assert.Equal(Localize("YouWonText") + " 100 " + Localize("PtsIntGameLetterText"), Screen.Alert.Message);
            IScoreManager scores = Xamarinos.DependencyService.GetAll<IScoreManager>(Xamarinos.DependencyFetchTarget.GlobalInstance).Single(manager => manager.GetScoreManagerType() == ScoreManagerType.LocalDB);
            Assert.Equal(100, scores.GetScores(Constants.Strings.UserId).Single(score => score.Type == GameType.Letter).Score);
            // Play again keeps the same page but resets the questions, the index, the points and
            // the pictures.
            Screen.Answer(Localize("PlayAgain"));
            Assert.Same(page, Screen.VisiblePage);
            Assert.NotSame(dealt, Private<List<ImagesGameQuestion>>(page, "Questions"));
            Assert.Equal(5, Private<List<ImagesGameQuestion>>(page, "Questions").Count);
            Assert.Equal(0, Private<int>(page, "CurrentQuestion"));
            Assert.Equal("0 Pts.", Points());
            Assert.Equal(Question(page).Answers.Select(answer => answer.ImageUrl), Pictures());

            for (int round = 0; round < 5; round++)
            {
                Choose(Right(page));
            }

            // The second perfect game is played through frames. It shows the won alert again with
            // no achievement page, so that page comes only once.
            Assert.Same(page, Screen.VisiblePage);
            Assert.Equal(Localize("YouWonText") + " 100 " + Localize("PtsIntGameLetterText"), Screen.Alert.Message);
        }
    }
}
