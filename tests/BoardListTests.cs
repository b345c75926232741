using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardListTests
{
    /// <summary>
    /// Today's daily, numbered from 1: with NUM_DAILY 90, day 95 gives 95 % 90 + 1 = 6, so
    /// PATH_DAILY + "006".
    /// </summary>
    static string TodaysDaily
    {
        get { return BoardList.PATH_DAILY + (DateTime.Now.DayOfYear % BoardList.NUM_DAILY + 1).ToString("000"); }
    }

    /// <summary>
    /// Trial ends on the upsell row and Full on the last daily. Demo starts and ends on upsell and
    /// keeps the 90 dailies apart in ListDailyExclusiveItems.
    /// </summary>
    [Theory]
    [InlineData(NorvitiaPlatform.RegistrationType.Trial, 401, "standard/001", "upsell")]
    [InlineData(NorvitiaPlatform.RegistrationType.Full, 400, "standard/001", "daily/daily-090")]
    [InlineData(NorvitiaPlatform.RegistrationType.Demo, 13, "upsell", "upsell")]
    public void TheSetsPerBuild(NorvitiaPlatform.RegistrationType registration, int count, string first, string last)
    {
        SceneMain scene = TestScene.Start(NorvitiaPlatform.PlatformType.Linux, registration);
        BoardList list = scene.TheBoardList;

        Assert.Equal(count, list.ListAllBoardItems.Count);
        Assert.Equal(first, list.ListAllBoardItems.First().BoardFile);
        Assert.Equal(last, list.ListAllBoardItems.Last().BoardFile);
        Assert.Equal(registration == NorvitiaPlatform.RegistrationType.Demo ? 90 : 0, list.ListDailyExclusiveItems.Count);
    }

    [Fact]
    public void ThePromoCodeAndPremiumAddBoards()
    {
        SceneMain scene = TestScene.Start(NorvitiaPlatform.PlatformType.Linux, NorvitiaPlatform.RegistrationType.Demo);
        Globals.TheOptions.SortOnStars = true;
        scene.TheBoardList.ShowList(Board.LIST_TYPE.FINISHED);
        // No board is finished yet, so the finished list is empty.
        Assert.Empty(scene.TheBoardList.ListCurrentBoardItems);
        Globals.TheOptions.PromoCode = "code";
        scene.TheBoardList.AddPromoCodeBoards();
        // The promo boards take the 13 Demo boards to 112; premium adds 210 more.
        Assert.Equal(112, scene.TheBoardList.ListAllBoardItems.Count);

        Globals.TheOptions.KulKar = true;
        scene.TheBoardList.ShowList(Board.LIST_TYPE.ALL);
        Assert.All(scene.TheBoardList.ListCurrentBoardItems, b => Assert.Contains(b, scene.TheBoardList.ListAllBoardItems));
        Assert.Equal(112 + 210, scene.TheBoardList.ListAllBoardItems.Count);
        // Premium drops the upsell item, and any row whose number still has a TextBehavior must be
        // the upsell one.
        Assert.Null(scene.TheBoardList.UpsellItem);
        Assert.All(scene.TheBoardList.ListAllBoardItems.Where(b => b.TextBoardNumber.GetComponent<TextBehavior>() != null), b => Assert.Equal("upsell", b.BoardFile));
    }

    [Fact]
    public void TodaysDailyBoardKeepsItsRecordAndTheOthersAreDeleted()
    {
        TestScene.Start(NorvitiaPlatform.PlatformType.Linux, NorvitiaPlatform.RegistrationType.Demo);
        // A second daily that is surely not today's, so its record should be deleted on load.
        string other = TodaysDaily.EndsWith("001") ? "daily/daily-002" : "daily/daily-001";
        // Records live under "s.b." plus the file with / turned into -, e.g.
        // "s.b.daily-daily-006". This one is completed, in 70 seconds.
        PlayerPrefs.SetString("s.b." + TodaysDaily.Replace("/", "-"), "1,70,1,1,0");
        PlayerPrefs.SetString("s.b." + other.Replace("/", "-"), "1,80,1,1,1");
        PlayerPrefs.Save();

        // keepSave restarts on the stored prefs, so the records above are read.
        SceneMain scene = TestScene.Start(NorvitiaPlatform.PlatformType.Linux, NorvitiaPlatform.RegistrationType.Demo, true);
        BoardList list = scene.TheBoardList;

        Assert.Equal(TodaysDaily, list.DailyItem.BoardFile);
        Assert.True(list.DailyItem.Completed);
        Assert.Equal(70, list.DailyItem.CompletedTime);
        Assert.False(PlayerPrefs.HasKey("s.b." + other.Replace("/", "-")));
        Assert.Same(list.DailyItem, list.FindDailyExclusiveBoard(TodaysDaily));
        // The index counts from 0, while the file number counts from 1.
        Assert.Equal(DateTime.Now.DayOfYear % 90, list.GetDailyExclusiveBoardIndex(list.DailyItem));
        Assert.Equal(0, list.CountNumAllStarsCompletedBoards());
    }

    [Fact]
    public void RecordsAreSavedLoadedAndCleared()
    {
        SceneMain scene = TestScene.Start();
        // Row 2 is standard/003, stored as "s.b.standard-003".
        BoardItem item = scene.TheBoardList.ListAllBoardItems[2];
        item.Completed = true;
        item.CompletedTime = 95;
        item.CompletedStars[0] = item.CompletedStars[1] = item.CompletedStars[2] = true;
        Globals.TheSavegame.Save();

        scene = TestScene.Start(keepSave: true);
        BoardList list = scene.TheBoardList;
        item = list.ListAllBoardItems[2];
        Assert.True(item.Completed);
        Assert.Equal(95, item.CompletedTime);
        Assert.Equal(1, list.CountNumAllStarsCompletedBoards());
        Assert.Equal(1, Globals.TheGoalManager.NumCompletedBoards);

        list.ClearBoards();
        Assert.False(item.Completed || item.CompletedStars[0]);
        // Clearing removes the stored record as well as the item's state.
        Assert.False(PlayerPrefs.HasKey("s.b.standard-003"));
    }

    [Fact]
    public void FiltersSortAndRows()
    {
        SceneMain scene = TestScene.Start(NorvitiaPlatform.PlatformType.Linux, NorvitiaPlatform.RegistrationType.Demo);
        BoardList list = scene.TheBoardList;
        BoardItem done = list.ListAllBoardItems[3];
        done.Completed = true;
        // 125 seconds, shown below as "02:05".
        done.CompletedTime = 125;
        done.CompletedStars[0] = true;

        TestScene.Do(scene, "click SceneMain ButtonBoards");
        TestScene.Do(scene, "click TheBoardList ButtonListFinished");
        Assert.Equal(new[] { done }, list.ListCurrentBoardItems);
        Assert.Contains("TextBestTime: \"02:05\"", Scene.Look(list.gameObject));
        Assert.True(list.SpriteSelectedButtonListFinished.gameObject.activeSelf);

        TestScene.Do(scene, "click TheBoardList ButtonListUnfinished");
        Assert.DoesNotContain(done, list.ListCurrentBoardItems);

        Globals.TheOptions.SortOnStars = true;
        TestScene.Do(scene, "click TheBoardList ButtonListAll");
        // Sorted on stars, today's daily and the upsell row come first and the done board second
        // to last.
        Assert.Equal(new[] { TodaysDaily, "upsell" }, list.ListCurrentBoardItems.Take(2).Select(b => b.BoardFile));
        Assert.Equal(done, list.ListCurrentBoardItems[list.ListCurrentBoardItems.Count - 2]);
        // Rows are ITEM_HEIGHT apart going down from 0, with 47 of extra length.
        Assert.Equal(BoardList.ITEM_HEIGHT * list.ListCurrentBoardItems.Count + 47, list.ScrollableArea.ContentLength);
        Assert.Equal(-BoardList.ITEM_HEIGHT * 2, list.ListCurrentBoardItems[2].trans.localPosition.y);
    }

    [Fact]
    public void TheUpsellItemOpensTheUpgradePanel()
    {
        SceneMain scene = TestScene.Start();
        TestScene.Do(scene, "click SceneMain ButtonBoards");
        // Rows are named by 0-based index, so Item-400 is the 401st row, the upsell item.
        TestScene.Do(scene, "click Item-400 ButtonSelect");

        Assert.Same(scene.TheUpgradeBehaviour, scene.CurrentRightPanel);
        Assert.True(scene.TransformPanelRightUpgrade.gameObject.activeSelf);
    }

    [Fact]
    public void APickedBoardAsksFirstWhileABoardIsInPlay()
    {
        SceneMain scene = TestScene.Start();
        TestScene.Do(scene, "click SceneMain ButtonBoards");
        TestScene.Do(scene, "click Item-001 ButtonSelect");
        Tile[] pair = scene.TheBoard.FreePairs()[0];
        TestScene.Do(scene, "tap " + Scene.Path(pair[0].gameObject));
        TestScene.Do(scene, "tap " + Scene.Path(pair[1].gameObject));
        FrameLoop.Run(0.5f);

        TestScene.Do(scene, "click SceneMain ButtonBoards");
        // While a board is in play, the message box asks first and the board stays until Button0
        // confirms.
        TestScene.Do(scene, "click Item-005 ButtonSelect");
        Assert.True(scene.TheMessageBoxBehaviour.IsActive);
        Assert.Equal("standard/002", scene.TheBoard.BoardFile);

        TestScene.Do(scene, "click TheMessageBoxBehaviour Button0");
        Assert.Equal("standard/006", scene.TheBoard.BoardFile);
        Assert.Null(scene.CurrentRightPanel);

        TestScene.Do(scene, "click SceneMain ButtonBoards");
        // Shown again, the list scrolls so the current row, index 5, sits two rows below the panel
        // top.
        Assert.Equal(-BoardList.ITEM_HEIGHT * 2, scene.TheBoardList.ListCurrentBoardItems[5].trans.position.y - scene.TransformPanelRightBoards.position.y);
    }

    /// <summary>
    /// Next goes past the end back to the start and never lands on the upsell row. In Demo, whose
    /// first row is upsell, it goes on to today's daily.
    /// </summary>
    [Theory]
    [InlineData(NorvitiaPlatform.RegistrationType.Trial, "standard/tutorial", "standard/001")]
    [InlineData(NorvitiaPlatform.RegistrationType.Demo, "standard/tutorial", "today")]
    [InlineData(NorvitiaPlatform.RegistrationType.Trial, "daily/daily-090", "standard/001")]
    public void NextWrapsAndSkipsTheUpsellItem(NorvitiaPlatform.RegistrationType registration, string current, string next)
    {
        SceneMain scene = TestScene.Start(NorvitiaPlatform.PlatformType.Linux, registration);
        BoardList list = scene.TheBoardList;
        list.CurrentBoardItem = current == "standard/tutorial" ? list.TutorialBoardItem : list.ListAllBoardItems.First(b => b.BoardFile == current);

        list.SelectNextBoard();

        Assert.Equal(next == "today" ? TodaysDaily : next, scene.TheBoard.BoardFile);
    }
}
