// One test for each job of the game, each through the host as a player would play it.
using System;
using System.IO;
using System.Linq;
using Xunit;
using static CatDiary.Tests.HostRun;

namespace CatDiary.Tests
{
    public class TutorialTests
    {
        [Fact]
        public void FirstStartRunsTheTutorialAndSavesItsFlag()
        {
            // Null prefs start a brand-new player. The script walks the tutorial: feeding,
            // clearing trash, the reward, the diary page and the closing hint. --version makes the
            // saved review flag the string 1.2.3.
            var run = Start(null, "show;click EnterButton;show;click FoodList/niboshi;show;click EnterButton;swipe scrap;wait 1.5;inspect TrashBox;wait 1;show;"
                + "click EnterButton;click TapImage(Clone);show;wait 7;show;click EnterButton;show;click BackButton;show;click EnterButton", "--version", "1.2.3");
            run.Saw("MoneyText: 9", "MainText: あなたの家に猫がきました", "MainText: お部屋よごしちゃった", "ButtonText: お掃除する",
                "playing=trash-in", "MoneyText: 10", "MainText: ごはんやおもちゃくれると",
                "MoneyText: 0", "particles: HeartParticle", "sound: happy_se", "MainText: 新しい日記が開放されました",
                "DiaryDetail: はじめまして\\nわたしタマといいます\\nよろしくね", "MainText: 条件をクリアしたら");
            // No confirm-before-use prompt may appear during the tutorial's item step.
            Assert.DoesNotContain("を使用しますか", run.Output);
            Assert.Equal(1, run.Int("tutorial_status"));
            Assert.Equal(2, run.Int("nomal_diary_0"));
            Assert.Equal(("string", "1.2.3"), run.Prefs["review_enable"]);

            // A second run with the tutorial flag already 1 must skip the greeting.
            var next = Start(Played(("tutorial_status", 1)), "show");
            Assert.DoesNotContain("あなたの家に猫がきました", next.Output);
        }
    }

    public class CatTests
    {
        [Fact]
        public void TheCatStretchesIdlesAndWalksWithTheBalloonAboveIt()
        {
            // The seed makes the cat's random choices repeat run to run, so stretch, idle and walk
            // occur at these waits.
            var run = Start(Played(), "wait 0.5;inspect CatObject;wait 1;inspect CatObject;wait 7;inspect CatObject;inspect BaloonAd", "--seed", "8");
            run.Saw("playing=cat-nobi", "playing=cat-stay", "playing=cat-walk");
            // Only the last CatObject report is checked, which is the one taken while the cat
            // walks.
            var walk = run.Output.Substring(run.Output.LastIndexOf("CatObject:"));
            Assert.DoesNotContain("velocity: (0, 0, 0)", walk);
            // Returns the coordinates between position=( and ) in the last report for the given
            // name.
            string Pos(string name)
            {
                int at = run.Output.LastIndexOf(name + ": ");
                return run.Output.Substring(run.Output.IndexOf("position=(", at) + 10).Split(')')[0];
            }
            var cat = Pos("CatObject").Split(", ");
            var balloon = Pos("BaloonAd").Split(", ");
            Assert.Equal(cat[0], balloon[0]);
            // The balloon must share the cat's x and sit 1.5 higher, compared to one decimal
            // place.
            Assert.Equal(float.Parse(cat[1]) + 1.5f, float.Parse(balloon[1]), 1);
        }

        [Fact]
        public void TappingTheCatMeowsAndLocksItemsUntilTheMeowEnds()
        {
            // With 100 coins, the first niboshi purchase during the meow must leave 100. The one
            // after waiting a second costs 10 and leaves 90.
            var run = Start(Played(("user_money", 100)), "wait 0.2;tap CatObject;inspect CatObject;click FoodList/niboshi;click EnterButton;show;wait 1;click FoodList/niboshi;click EnterButton;show");
            run.Saw("sound: meow_se on CatSound", "scale=(1, 1, 0)", "playing=cat-nya", "MoneyText: 100", "MoneyText: 90");
        }
    }

    public class TrashTests
    {
        [Fact]
        public void TrashAppearsEveryThreeSecondsAndTimeAwayIsCaughtUp()
        {
            // Nineteen seconds away at one piece every three seconds gives 19 / 3 = 6 pieces on
            // start.
            var run = Start(Played(("trash_last_update", Now - 19)), "wait 0.2", "--seed", "3");
            Assert.Equal(6, run.Int("user_trash"));
            var more = Start(Played(("trash_last_update", Now)), "wait 4.2;pause;wait 5;resume;wait 0.2;pause", "--seed", "3");
            Assert.Equal(2, more.Int("user_trash"));
        }

        [Fact]
        public void CleaningScrapAndFootprintPaysCoins()
        {
            // Forty seconds away gives 40 / 3 = 13 pieces. Cleaning scrap and footprint pays one
            // coin each and leaves 11.
            var run = Start(Played(("trash_last_update", Now - 40)), "wait 0.1;tap scrap;swipe footprint;tap footprint;wait 1.1;show;wait 1.1;show;pause", "--seed", "3");
            run.Saw("sound: trash_throw_se", "sound: trash_in_se", "sound: trash_in_se", "sound: addCoin_se", "MoneyText: 3", "sound: addCoin_se", "MoneyText: 4");
            Assert.Equal(11, run.Int("user_trash"));
        }
    }

    public class ItemTests
    {
        [Fact]
        public void AToyIsPlayedWithAndPaidForAndCancelDoesNothing()
        {
            // Cancel must leave the 600 coins untouched. Using the toy must cost 20 coins, leaving
            // 580, and grant 20 points. The second toy's check confirms the first toy's rotation
            // was reset.
            var run = Start(Played(("user_money", 600), ("user_level", 10)), "click FoodList/niboshi;click CancelButton;show;click ToyList/neko_jarashi;show;click EnterButton;inspect playingItem;inspect CatObject;wait 1.2;show;"
                + "wait 3;click ToyList/keito;click EnterButton;inspect playingItem", "--seed", "1");
            run.Saw("MoneyText: 600", "MainText: ねこじゃらし\\nを使用しますか？", "rotation=(0.38, 0, 0, 0.92)", "sprite: 1_item_thumb_hand", "playing=cat-play",
                "particles: HeartParticle", "sound: happy_se", "MoneyText: 580", "rotation=(0, 0, 0, 1)", "sprite: 1_item_thumb_ball");
            Assert.Equal(20, run.Int("user_point"));
        }

        [Fact]
        public void ShortOfCoinsOffersCoinsOrAVideoAndNoVideoWithoutStock()
        {
            // Five coins cannot buy catfood, so the shortage dialog offers coins or a video. With
            // --ads-offline, the video button reads out of stock and is not interactable.
            var run = Start(Played(("user_money", 5)), "click FoodList/catfood;click EnterButton;show;click FirstButton;show");
            run.Saw("DoubleMainText: コインが足りないにゃ！", "Text: コインを購入する", "Text: CMを見てコインをGETする", "Price: 1,400");
            var offline = Start(Played(("user_money", 5)), "click FoodList/catfood;click EnterButton;show;inspect SecondButton", "--ads-offline");
            offline.Saw("Text: CM在庫切れ", "interactable=False");
        }

        [Fact]
        public void PointsFillTheBarAndALevelUpOpensAPageAndTheReviewFlag()
        {
            var run = Start(Played(("user_money", 10), ("user_level", 1), ("review_count", 3), ("review_enable", "1.0.0")),
                "click FoodList/niboshi;click EnterButton;wait 1.3;inspect Progress_on;wait 6;show;pause", "--seed", "1");
            // The bar width is sampled mid-animation, 1.3 seconds after feeding, and must lie
            // between start and finish.
            float growing = float.Parse(run.Output.Split("Progress_on: ")[1].Split("size=(")[1].Split(",")[0]);
            Assert.InRange(growing, 2.5f, 100f);
            run.Saw("MainText: 新しい日記が開放されました");
            Assert.Equal(2, run.Int("user_level"));
            Assert.Equal(1, run.Int("user_point"));
            Assert.Equal(1, run.Int("review_enable"));
            Assert.Equal(1, run.Int("nomal_diary_status"));
            Assert.InRange(float.Parse(run.Prefs["status_width"].value), 40f, 42.5f);

            // Starting level 2 at 0 points, one niboshi is expected to reach the next level
            // exactly, leaving 0 points on level 3.
            var exact = Start(Played(("user_money", 10), ("user_level", 2), ("user_point", 0)), "click FoodList/niboshi;click EnterButton;wait 7;pause");
            Assert.Equal(3, exact.Int("user_level"));
            Assert.Equal(0, exact.Int("user_point"));
        }
    }

    public class DiaryTests
    {
        [Fact]
        public void AnOpenPageShowsItsTextAndIsMarkedReadAndALockedPageItsHint()
        {
            // nomal_diary_4 holds page 5. Opening that page must show its text and raise the value
            // from 1 to 2, marking it read. Special page 2 is still closed, so it shows its hint
            // and no image.
            var run = Start(Played(("nomal_diary_4", 1)), "click DiaryListButton;click NomalGrid/nomal[5];show;inspect DiaryImage;click BackButton;inspect DiaryList;click SpecialGrid/special[2];show;inspect DiaryImage");
            run.Saw("DiaryDetail: 仕方ないから\\n遊んであげました", "sprite=thumb_img_dialy_005", "DiaryList: active=True",
                "DiaryDetail: 金のねずみ\\n沢山くれたら…\\n見せてあげるにゃ", "sprite=thumb_img_dialy_noimg");
            Assert.Equal(2, run.Int("nomal_diary_4"));
        }

        [Fact]
        public void TheListShowsEveryPageWithItsImageAndNewBadge()
        {
            // The badge shows while page 3 is unread. nomal[36] must not exist beyond the 35
            // pages. Opening page 3 closes the list and clears the badge.
            var run = Start(Played(("nomal_diary_2", 1), ("special_diary_0", 2)),
                "inspect DiaryBadge;click DiaryListButton;inspect SpecialGrid/special[1]/1;inspect SpecialGrid/special[5]/5;inspect NomalGrid/nomal[3]/3;inspect NomalGrid/nomal[3]/NewBadge;inspect NomalGrid/nomal[35]/35;inspect NomalGrid/nomal[36];click NomalGrid/nomal[3];inspect DiaryList;click BackButton;inspect DiaryBadge");
            run.Saw("DiaryBadge: active=True", "sprite=thumb_img_dialy_gole_001", "sprite=thumb_none_img_dialy_gole_005", "sprite=thumb_img_dialy_003",
                "NewBadge: active=True", "sprite=thumb_none_img_dialy_035", "no object NomalGrid/nomal[36]", "DiaryList: active=False", "DiaryBadge: active=False");
        }

        [Fact]
        public void OpeningPagesLeadsToSpecialPagesFiveAndFourThenCompletion()
        {
            // All 35 normal pages and special pages 1 and 2 are read, with five gold cans. The
            // openings are expected in the order special 1, 5 and 4, then the completion message.
            var prefs = Played(("user_money", 500), ("gold_can_count", 5), ("special_diary_1", 2), ("special_diary_2", 2));
            for (int i = 0; i < 35; i++) prefs.Add(("nomal_diary_" + i, 2));
            var run = Start(prefs, "click FoodList/gold_nekokan;click EnterButton;inspect MainImage;click CancelButton;wait 3.2;inspect MainImage;click CancelButton;wait 3.2;inspect MainImage;click CancelButton;wait 3.2;show;click EnterButton;inspect CompleteImage");
            run.Saw("sprite=thumb_none_img_dialy_gole_001", "sprite=thumb_none_img_dialy_gole_005", "sprite=thumb_none_img_dialy_gole_004",
                "MainText: おめでとう！\\nすべての日記が解放されました", "CompleteImage: active=True");
            Assert.Equal(1, run.Int("complete"));
            Assert.Equal(5, run.Int("special_diary_status"));
            // The second run starts from the first run's saved prefs, with int entries parsed back
            // to ints. It must show the completed state without the congratulation.
            var next = Start(run.Prefs.Select(p => (p.Key, p.Value.type == "int" ? (object)int.Parse(p.Value.value) : p.Value.value)).ToList(), "wait 0.1;show;inspect CompleteImage;inspect Progress_on");
            next.Saw("CompleteImage: active=True", "Progress_on: active=True", "size=(400, 45)");
            Assert.DoesNotContain("おめでとう", next.Output);
        }
    }

    public class ShopTests
    {
        [Fact]
        public void BuyingAPackAsksTheStoreWhichAnswersUnpaid()
        {
            var run = Start(Played(("user_money", 5)), "click BuyButton;show;click PurchaseList/2/Button;show;click EnterButton;show");
            run.Saw("Price: 1,400", "Text: 120円", "Price: 17,500", "Text: 1,200円", "MainText: 11000コイン 追加するにゃ？",
                "store: jp.catdiary.point.item3 (840円) not paid", "MoneyText: 5");
            Assert.Equal(5, run.Int("user_money"));
        }

        [Fact]
        public void TheBalloonVideoPaysTenCoins()
        {
            // Starting with operating_time_itemad at 400, the balloon video is expected to pay 10
            // coins, taking 5 to 15.
            var run = Start(Played(("user_money", 5), ("operating_time_itemad", 400)), "wait 0.3;click BaloonAd;show;click EnterButton;wait 0.2;show", "--seed", "2");
            run.Saw("MainText: にゃにゃにゃ〜にゃなやにゃ？", "ad: SMA video played", "MoneyText: 15", "MainText: 10コインゲットしたにゃ♪");
        }

        [Fact]
        public void PosterAfterPlayTimeAndFlyerOnANewDayShowTheInterstitial()
        {
            // The poster's interstitial must reset operating_time_itemad to 0. The flyer run
            // pretends the last play day was yesterday.
            var poster = Start(Played(("operating_time_itemad", 400)), "wait 0.3;click PosterAd;show;click EnterButton", "--seed", "1");
            poster.Saw("MainText: おすすめの情報が有ります", "ad: AdMob interstitial shown");
            Assert.Equal(0, poster.Int("operating_time_itemad"));
            var flyer = Start(Played(("operating_day", DateTime.Now.AddDays(-1).Day)), "wait 0.3;click FlyerAd;show;click EnterButton", "--seed", "5");
            flyer.Saw("MainText: にゃにゃにゃにゃにゃ〜ん", "ad: AdMob interstitial shown");
        }

        [Fact]
        public void TheAppListPaysTwoCoinsAndOpensTheStore()
        {
            // Opening the app list is expected to pay 2 coins, taking 5 to 7.
            var run = Start(Played(("user_money", 5)), "click BookButton;show;click EnterButton;show");
            run.Saw("MainText: おすすめの\\n無料マンガアプリがあります。", "open url: https://play.google.com/store/apps/developer", "MoneyText: 7");
        }
    }

    public class MenuTests
    {
        [Fact]
        public void MenuTogglesSoundAndPushOpensLinksTermsAndLicence()
        {
            // The music starts muted. The sound toggle must unmute it and save sound_status 1.
            // Terms open in the web view with insets, and the licence shows in the main text.
            var run = Start(Played(), "inspect Music;click MenuButton;click SoundButton;inspect SoundButton;inspect SoundButton/Text;inspect HappySound;click PushButton;click ComicAppButton;click PotHunterButton;"
                + "click TermsButton;inspect WebViewBase;click WebCloseButton;click MenuButton;click LicenceButton;show;click EnterButton;click MenuButton;click MenuCloseButton;inspect Menu");
            run.Saw("mute=True", "web view: hidden terms.html", "color=RGBA(0.329, 0.737, 0.953, 1)", "text: ON", "mute=False", "open url: https://play.google.com/store/apps/details?id=com.example.comicportal",
                "open url: https://store.example/apps/pothunter", "web view: shown terms.html insets top=60 bottom=100", "WebViewBase: active=True",
                "web view: hidden", "MainText: BGM : MusMus", "Menu: active=False");
            Assert.Equal(1, run.Int("sound_status"));
            Assert.Equal(1, run.Int("push_status"));
        }

        [Fact]
        public void SharingAPageSendsItsTextAndImageAndTheStickerLinkOpens()
        {
            var run = Start(Played(("nomal_diary_4", 1), ("special_diary_4", 2)),
                "click DiaryListButton;click SpecialGrid/special[5];click LineStickerButton;click BackButton;click SpecialGrid/special[2];inspect LineStickerButton;click BackButton;click NomalGrid/nomal[5];click ShareButton");
            // Sharing is expected to copy the page image into the temporary cache. The copy must
            // match the StreamingAssets source byte for byte.
            string copy = Path.Combine(Path.GetTempPath(), "catdiary-cache", "twitterImage.png");
            // The shared text has the page's line break replaced by a space. The sticker button is
            // hidden on a page without a sticker.
            run.Saw("open url: http://line.me/S/sticker/1287893", "LineStickerButton: active=False", "share: 仕方ないから 遊んであげました | url: (none) | image: " + copy);
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "thumb_img_dialy_005.png")), File.ReadAllBytes(copy));
        }

        [Fact]
        public void TheReviewPromptOpensTheStoreAndSetsTheFlag()
        {
            // review_enable 1 lets the prompt appear after the gold can. Its cancel button is
            // disabled, and the first button opens the store and saves 2.
            var run = Start(Played(("user_money", 500), ("gold_can_count", 5), ("review_enable", 1)), "click FoodList/gold_nekokan;click EnterButton;click EnterButton;click BackButton;show;inspect DoubleCancelButton;click FirstButton");
            run.Saw("DoubleMainText: いつもお世話してくれてありがとうにゃ。", "button: enabled=False", "open url: https://play.google.com/store/apps/details?id=com.example.catdiary");
            Assert.Equal(2, run.Int("review_enable"));
        }

        [Fact]
        public void ANewerAppVersionResetsTheReviewFlag()
        {
            // A stored 1.0.0 with 1.0.1 running must reset the flag to the int 0.
            var run = Start(Played(("review_enable", "1.0.0")), "wait 0.1", "--version", "1.0.1");
            Assert.Equal(0, run.Int("review_enable"));
        }

        [Fact]
        public void TheNoAdImageShowsWhenTheBannerCannotLoad()
        {
            // The NoAd image stays hidden while the banner loads and shows when ads are offline.
            Assert.Contains("NoAd: active=False", Start(Played(), "wait 0.1;inspect NoAd").Output);
            Assert.Contains("NoAd: active=True", Start(Played(), "wait 0.1;inspect NoAd", "--ads-offline").Output);
        }
    }
}

namespace CatDiary.Tests
{
    public class RuleTests
    {
        [Fact]
        public void TrashStopsAtFifteen()
        {
            // A thousand seconds away would give 1000 / 3 = 333 pieces, but the count must stop at
            // 15.
            var run = HostRun.Start(HostRun.Played(("trash_last_update", HostRun.Now - 1000)), "wait 0.3;pause");
            Assert.Equal(15, run.Int("user_trash"));
        }

        [Fact]
        public void ADialogAskedForWhileTheScreenIsBusyWaitsForIt()
        {
            // The book dialog asked for while the diary list is open must stay hidden. It is
            // expected to appear only some seconds after the list closes.
            var run = HostRun.Start(HostRun.Played(), "click DiaryListButton;click BookButton;inspect DialogView;click ListCloseButton;wait 1;inspect DialogView;wait 2.5;inspect DialogView;show");
            run.Saw("DialogView: active=False", "DialogView: active=False", "DialogView: active=True", "MainText: おすすめの\\n無料マンガアプリがあります。");
        }
    }
}
