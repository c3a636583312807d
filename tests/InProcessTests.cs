// Tests that load the game's scene in this test process: the paid purchase (only a test's own call
// may switch the store to paid), AdMob's test switch, and the rules the jobs rest on. They share one
// scene, since a scene loads once per process, and run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CatDiaryHost;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace CatDiary.Tests
{
    /// <summary>
    /// One instance is shared by every test in the InProcess collection. Its constructor loads the
    /// scene once, with the tutorial done, 5 coins, today's day and trash just updated.
    /// </summary>
    public class GameInProcess
    {
        public readonly Session Session;
        public readonly StringWriter Out = new StringWriter();
        public readonly string TestModeText;

        public GameInProcess()
        {
            // Engine.Out is redirected before the session starts, so every line the game prints
            // during the tests collects in Out.
            Engine.Out = Out;
            string prefs = Path.Combine(Path.GetTempPath(), "catdiary-inprocess-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(prefs, new[] { "tutorial_status\tint\t1", "user_money\tint\t5", "operating_day\tint\t" + DateTime.Now.Day,
                "trash_last_update\tint\t" + HostRun.Now });
            // The callback handed to Session sets isTestMode on the scene's AdMobManager. It is
            // the only place these tests switch AdMob to its test mode.
            Session = new Session(prefs, () => GameObject.Find("AdManager").GetComponent<AdMobManager>().isTestMode = true);
            Session.Frames(3);
            // Read after three frames and before the EnterButton click below, which dismisses what
            // the start shows.
            TestModeText = Text("MainText");
            Session.Execute("click EnterButton");
            File.Delete(prefs);
        }

        /// <summary>
        /// Returns the Text component's string of the named object.
        /// </summary>
        public string Text(string name) => Session.Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// xUnit builds GameInProcess once for this collection and runs its tests one after another.
    /// That matters because the tests change static game state and prefs in the one scene.
    /// </summary>
    [CollectionDefinition("InProcess")]
    public class InProcessCollection : ICollectionFixture<GameInProcess> { }

    [Collection("InProcess")]
    public class InProcessTests
    {
        readonly GameInProcess game;
        public InProcessTests(GameInProcess game) { this.game = game; }

        [Fact]
        public void AdMobTestModeRequestsForThisDeviceAndShowsItsIdAndBannerSize()
        {
            string id = AdMobUtility.GetTestDeviceId();
            // The expected dialog text embeds the device id from AdMobUtility and a 640x100 banner
            // size. The output must show the banner requested for that same id.
            Assert.Equal("テストモードで実行中にゃ\nadmobTestDeviseId:" + id + "\nadsize:640x100", game.TestModeText);
            Assert.Contains("ad: AdMob banner shown (test device " + id + ")", game.Out.ToString());
        }

        [Fact]
        public void APaidPurchaseAddsThePacksCoins()
        {
            int before = int.Parse(game.Text("MoneyText"));
            // Paid answers are switched off again in finally, even if a click throws, so no other
            // test ever sees a paid store.
            StandInStore.AnswerPaid(true);
            try
            {
                foreach (var c in new[] { "click BuyButton", "click PurchaseList/1/Button", "click EnterButton" }) game.Session.Execute(c);
            }
            finally { StandInStore.AnswerPaid(false); }
            // Both the on-screen coin count and the saved money must grow by the pack's 5950
            // coins.
            Assert.Equal(before + 5950, int.Parse(game.Text("MoneyText")));
            Assert.Equal(before + 5950, PlayerPrefs.GetInt(CommonDefine.MONEY));
        }

        [Fact]
        public void PointsOverflowIntoTheNextLevels()
        {
            // Tutorial mode is switched off before points are added, so the level arithmetic below
            // is reached.
            CommonDefine.isTutorialMode = false;
            // level, points, added: the points left in the last level and the bar's width to grow
            foreach (var (level, point, add, left, width) in new[] { (1, 0, 20, 1, 820f), (2, 2, 3, 5, 120f) })
            {
                PlayerPrefs.SetInt(CommonDefine.LEVEL, level);
                PlayerPrefs.SetInt(CommonDefine.POINT, point);
                // Each case first forces the level and points, so the result does not depend on
                // earlier tests.
                PointManager.updatePoint(add);
                Assert.Equal(left, PlayerPrefs.GetInt(CommonDefine.POINT));
                Assert.Equal(width, PlayerPrefs.GetFloat(CommonDefine.ADD_WIDTH), 0);
            }
            // Points and bar width go back to zero for the tests that share this scene.
            PlayerPrefs.SetInt(CommonDefine.POINT, 0);
            PlayerPrefs.SetFloat(CommonDefine.ADD_WIDTH, 0);
        }

        [Fact]
        public void PageCountsGrowOnlyWhenAPageLeavesTheClosedState()
        {
            // All five keys are cleared first, because the shared prefs may hold values from other
            // tests.
            foreach (var key in new[] { "nomal_diary_0", "nomal_diary_3", "special_diary_1", "nomal_diary_4", "special_diary_2" }) PlayerPrefs.SetInt(key, 0);
            PlayerPrefs.SetInt("nomal_diary_0", 1);
            PlayerPrefs.SetInt("nomal_diary_3", 2);
            PlayerPrefs.SetInt("special_diary_1", 1);
            PlayerPrefs.SetInt(CommonDefine.DAY, DateTime.Now.Day);
            // Counting the nonzero entries gives 2 normal pages (indices 0 and 3) and 1 special
            // page.
            CommonDefine.SetDiaryStatus();
            Assert.Equal(2, PlayerPrefs.GetInt(CommonDefine.NOMAL_DIARY_OPEN_STATUS));
            Assert.Equal(1, PlayerPrefs.GetInt(CommonDefine.SPECIAL_DIARY_OPEN_STATUS));

            // Page 5 is index 4. Open takes it from 0 to 1 and the count to 3. The two reads leave
            // the count at 3 with the value 2. A tutorial read does not touch the normal count.
            CommonDefine.SetStatus(5, CommonDefine.diaryType.nomal, CommonDefine.diaryStatus.open);
            CommonDefine.SetStatus(5, CommonDefine.diaryType.nomal, CommonDefine.diaryStatus.read);
            CommonDefine.SetStatus(5, CommonDefine.diaryType.nomal, CommonDefine.diaryStatus.read);
            CommonDefine.SetStatus(1, CommonDefine.diaryType.tutorial, CommonDefine.diaryStatus.read);
            Assert.Equal(3, PlayerPrefs.GetInt(CommonDefine.NOMAL_DIARY_OPEN_STATUS));
            Assert.Equal(2, PlayerPrefs.GetInt("nomal_diary_4"));

            // Special page 2 (index 1) is already open, so reading it adds nothing. Page 3 (index
            // 2) leaves closed, taking the count from 1 to 2.
            CommonDefine.SetStatus(2, CommonDefine.diaryType.special_2, CommonDefine.diaryStatus.read);
            CommonDefine.SetStatus(3, CommonDefine.diaryType.special_3, CommonDefine.diaryStatus.open);
            Assert.Equal(2, PlayerPrefs.GetInt(CommonDefine.SPECIAL_DIARY_OPEN_STATUS));
            Assert.Equal(CommonDefine.diaryStatus.open, CommonDefine.CheckStatus(3, CommonDefine.diaryType.special_3));
        }

        [Fact]
        public void ARandomNewPageIsNeverOneAlreadyOpened()
        {
            // Thirty-five pages are all open except index 16, which is closed, and index 20, which
            // holds 2. Every one of twenty draws must be page 17, index 16 plus one.
            CommonDefine.nomalDiaryStatus = Enumerable.Repeat(1, 35).ToArray();
            CommonDefine.nomalDiaryStatus[16] = 0;
            CommonDefine.nomalDiaryStatus[20] = 2;
            var dialog = Session.Find("Dialog").GetComponent<DialogManager>();
            // getRandomPage is private, so the test reaches it by reflection.
            var pick = typeof(DialogManager).GetMethod("getRandomPage", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < 20; i++) Assert.Equal(17, pick.Invoke(dialog, null));
        }

        [Fact]
        public void ImagePathsPadThePageAndPickTheFolder()
        {
            var dialog = Session.Find("Dialog").GetComponent<DialogManager>();
            // The page number is zero-padded to three digits. Special types use the special folder
            // and the gole prefix, and the false flag picks the image_close folder.
            Assert.Equal("canvas_image/diary/nomal/image_close/thumb_none_img_dialy_007", dialog.dialogImageSource(7, CommonDefine.diaryType.tutorial, false));
            Assert.Equal("canvas_image/diary/special/image_close/thumb_none_img_dialy_gole_012", dialog.dialogImageSource(12, CommonDefine.diaryType.special_4, true));
            Assert.Equal("canvas_image/diary/nomal/image_close/thumb_none_img_dialy_123", dialog.dialogImageSource(123, CommonDefine.diaryType.nomal, false));

            var diary = Session.Find("Diary").GetComponent<DiaryManager>();
            Assert.Equal("canvas_image/diary/nomal/image_open/thumb_img_dialy_035", diary.diaryImageSource(35, CommonDefine.diaryType.nomal, CommonDefine.diaryStatus.read));
            // A null type is expected to choose the special folder. A closed status gives the
            // noimg image whatever the page or type.
            Assert.Equal("canvas_image/diary/special/image_open/thumb_img_dialy_gole_003", diary.diaryImageSource(3, null, CommonDefine.diaryStatus.open));
            Assert.Equal("canvas_image/diary/thumb_img_dialy_noimg", diary.diaryImageSource(3, CommonDefine.diaryType.nomal, CommonDefine.diaryStatus.close));
        }

        [Fact]
        public void OnlyANewerVersionResetsTheReviewFlagAndTheTutorialStoresIt()
        {
            string version = Application.version;
            try
            {
                CommonDefine.isTutorialMode = false;
                // Versions compare part by part as numbers. 1.0.10 beats 1.0.9, even though a
                // string comparison would rank it lower. An older or equal running version resets
                // nothing.
                foreach (var (stored, running, reset) in new[] { ("1.0.9", "1.0.10", true), ("1.2.0", "1.1.9", false), ("1.1.0", "1.1.0", false) })
                {
                    PlayerPrefs.SetString(CommonDefine.REVIEW_ENABLE, stored);
                    Application.version = running;
                    CommonDefine.CheckLatestVersion();
                    // The stored flag is a string, and the stub's GetInt gives the default for a
                    // key of another type. So only a reset that rewrote the key as an int yields
                    // 0, and otherwise this reads -1.
                    Assert.Equal(reset ? 0 : -1, PlayerPrefs.GetInt(CommonDefine.REVIEW_ENABLE, -1));
                }
                CommonDefine.isTutorialMode = true;
                // The loop left Application.version at 1.1.0, and in tutorial mode that version is
                // expected back in the flag as a string.
                CommonDefine.CheckLatestVersion();
                Assert.Equal("1.1.0", PlayerPrefs.GetString(CommonDefine.REVIEW_ENABLE));
            }
            finally
            {
                // Tutorial mode and the version are restored even on failure, for the tests that
                // share the scene.
                CommonDefine.isTutorialMode = false;
                Application.version = version;
            }
        }

        [Fact]
        public void NewTrashNeverLandsOnTheCat()
        {
            var cat = GameObject.Find("CatObject");
            // The cat stands at (-0.5, -1.5). The forbidden box below runs 1 wide and 1.2 high
            // from that point, up and to the right.
            cat.transform.localPosition = new Vector3(-0.5f, -1.5f, 0);
            // makeTrash is private, so reflection invokes it directly 300 times, bypassing the
            // three-second timer.
            var make = typeof(TrashController).GetMethod("makeTrash", BindingFlags.Instance | BindingFlags.NonPublic);
            var trash = GameObject.Find("TrashManager").GetComponent<TrashController>();
            var before = GameObject.FindGameObjectsWithTag("Trash");
            for (int i = 0; i < 300; i++) make.Invoke(trash, null);
            // Only the trash created here is checked, since the scene may already hold some.
            var made = GameObject.FindGameObjectsWithTag("Trash").Except(before).ToList();
            Assert.Equal(300, made.Count);
            foreach (var t in made)
            {
                var p = t.transform.localPosition;
                Assert.False(p.x > -0.5f && p.x < 0.5f && p.y > -1.5f && p.y < -0.3f, $"{t.name} at {p}");
            }
            // The new trash is destroyed and a frame runs, so later tests in the shared scene
            // start without these 300 pieces.
            foreach (var t in made) UnityEngine.Object.Destroy(t);
            game.Session.Frames(1);
        }

        [Fact]
        public void TappingTheWalkingCatStopsItsPendingStop()
        {
            // The cat is put in mid-field, with items allowed and no item animation running,
            // before it starts walking.
            GameObject.Find("CatObject").transform.localPosition = new Vector3(0, -1, 0);
            CatAnimation.allowUseItem = true;
            CatAnimation.doingItemAnimation = false;
            CatAnimation.walkingAnimation();
            GameObject.Find("CatObject").GetComponent<CatAnimation>().meow();
            // A tap during the walk must cancel the stop that the walk had scheduled, so after 75
            // frames the cat is still moving.
            game.Session.Frames(75);
            Assert.True(CatAnimation.isObjMoving);
        }

        [Fact]
        public void AWalkingCatTurnsBackAtTheFenceEdges()
        {
            var cat = GameObject.Find("CatObject");
            var body = cat.GetComponent<Rigidbody>();
            CatAnimation.isObjMoving = true;
            try
            {
                // Near the right edge at x 3.2, one frame must turn the velocity leftward with no
                // upward part. Near the bottom at y -3.2, it must turn rightward with no downward
                // part.
                cat.transform.localPosition = new Vector3(3.2f, 0.5f, 0);
                game.Session.Frames(1);
                Assert.True(body.velocity.x < 0 && body.velocity.y <= 0, body.velocity.ToString());
                cat.transform.localPosition = new Vector3(-1f, -3.2f, 0);
                game.Session.Frames(1);
                Assert.True(body.velocity.x > 0 && body.velocity.y >= 0, body.velocity.ToString());
            }
            finally
            {
                // The flags are reset in finally, so a failed assertion does not leave the cat
                // moving for other tests.
                CatAnimation.isObjMoving = false;
                body.velocity = Vector3.zero;
            }
        }

        [Fact]
        public void TheFullScreenAdShowsAfterMoreThanTwentyCleanups()
        {
            var trash = GameObject.Find("TrashManager").GetComponent<TrashController>();
            // Twenty cleanups with the ad ready must show nothing on the next frame, and the
            // twenty-first must show it once and clear the ready flag.
            for (int i = 0; i < 20; i++) trash.chuckedOut();
            AdManager.isReadyNendInterstisial = true;
            int shown = Count();
            game.Session.Frames(1);
            Assert.Equal(shown, Count());
            trash.chuckedOut();
            game.Session.Frames(1);
            Assert.Equal(shown + 1, Count());
            Assert.False(AdManager.isReadyNendInterstisial);

            // Splitting gives one more piece than there are matches. Only the difference between
            // two counts is asserted, so the extra piece cancels out.
            int Count() => game.Out.ToString().Split("ad: nend interstitial shown").Length;
        }
    }
}
