using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
    static void Tap(SceneMain scene, Tile tile)
    {
        TestScene.Do(scene, "tap " + Scene.Path(tile.gameObject));
    }

    static SceneMain PlayBoard(int row)
    {
        SceneMain scene = TestScene.Start();
        TestScene.Do(scene, "click SceneMain ButtonBoards");
        // Rows are named by 0-based index, so PlayBoard(2) opens standard/003.
        TestScene.Do(scene, "click Item-" + row.ToString("000") + " ButtonSelect");
        return scene;
    }

    [Fact]
    public void TutorialRunsFromTouchToLastMatch()
    {
        SceneMain scene = TestScene.Start();
        Tutorial tutorial = scene.TheTutorial;
        // A tap on the start screen starts the tutorial board.
        TestScene.Do(scene, "tap 5 5");
        Board board = scene.TheBoard;
        Assert.Equal("standard/tutorial", board.BoardFile);
        Assert.True(tutorial.IsActive && tutorial.TutorialMatchMessage && !scene.GoButtonMenu.activeSelf);
        Assert.True(tutorial.GoTutorialHintMessage.activeSelf);

        Tile[] pair = board.FreePairs()[0];
        Tap(scene, pair[0]);
        Tap(scene, pair[1]);
        Assert.True(tutorial.GoTutorialUndoMessage.activeSelf);
        FrameLoop.Run(0.5f);
        TestScene.Do(scene, "tap " + Scene.Path(board.UndoList[0].TransformUndoListItem.gameObject));
        Assert.Empty(board.UndoList);
        Assert.True(Globals.TheOptions.TutorialUndoShown);

        TestScene.Do(scene, "click SceneMain ButtonHint");
        Assert.True(Globals.TheOptions.TutorialHintShown);
        // The hint message is gone within 0.6 seconds of the hint.
        FrameLoop.Run(0.6f);
        Assert.False(tutorial.GoTutorialHintMessage.activeSelf);

        // The undone match counted: one more brings the last message, the next ends it.
        for (int i = 0; i < 2; i++)
        {
            pair = board.FreePairs()[0];
            Tap(scene, pair[0]);
            Tap(scene, pair[1]);
            FrameLoop.Run(0.6f);
            Assert.Equal(i == 0, tutorial.TutorialLastMessage);
        }
        Assert.False(tutorial.IsActive);
        Assert.False(tutorial.GoTutorialMessage.activeSelf);
        Assert.True(scene.GoButtonMenu.activeSelf);

        // Left for another board, the tutorial gives the menu button back too.
        scene = TestScene.Start();
        TestScene.Do(scene, "tap 5 5");
        TestScene.Do(scene, "click SceneMain ButtonBoards");
        TestScene.Do(scene, "click Item-001 ButtonSelect");
        // Leaving the tutorial for Item-001 opens standard/002.
        Assert.Equal("standard/002", scene.TheBoard.BoardFile);
        Assert.True(scene.GoButtonMenu.activeSelf);
    }

    [Fact]
    public void APickedBoardIsPlayedToTheEnd()
    {
        SceneMain scene = PlayBoard(2);
        Board board = scene.TheBoard;
        Assert.Equal("standard/003", board.BoardFile);
        Assert.Equal(62, board.ListTiles.Count);
        Assert.False(scene.TransformPanelRightStartup.gameObject.activeSelf);

        // A blocked tile only darkens when tapped; it is not selected.
        Tile blocked = board.ListTiles.First(t => !board.IsFree(t));
        Tap(scene, blocked);
        Assert.Equal(Globals.TheOptions.Tileset, scene.TheTileset.ID);
        Assert.Equal(scene.TheTileset.ColorDarken, blocked.Sprite.color);

        // The cap of 500 turns makes a board that never ends fail instead of hang. With no free
        // pair, the loop shuffles.
        for (int i = 0; i < 500 && board.BoardState == Board.BOARD_STATE.PLAYING; i++)
        {
            Tile[] pair = board.FreePairs().FirstOrDefault();
            if (pair == null)
            {
                TestScene.Do(scene, "click TheGameMenuBehaviour ButtonShuffle");
                continue;
            }
            Tap(scene, pair[0]);
            Assert.Equal(Board.COLOR_SELECTED, pair[0].Sprite.color);
            Tap(scene, pair[1]);
            Assert.True(pair[1].IsRemoved);
            Assert.True(board.StartedTime);
            // Matches left is the number of free pairs after the move.
            Assert.Equal("Matches left: " + board.FreePairs().Count, scene.TextMatchesLeft.text);
        }

        Assert.Equal(Board.BOARD_STATE.STOPPED, board.BoardState);
        Assert.True(scene.TransformPanelFinished.gameObject.activeSelf);
        BoardItem item = scene.TheBoardList.CurrentBoardItem;
        Assert.True(item.Completed && item.CompletedStars[0] && item.CompletedStars[2]);
        // Using hint or shuffle costs the second star, and the loop above shuffles when stuck.
        Assert.Equal(!board.UsedHintOrShuffle, item.CompletedStars[1]);
        // The record begins with "1," and the time: for 95 seconds that is "1,95", 2 + 2
        // characters.
        Assert.Equal("1," + item.CompletedTime, PlayerPrefs.GetString("s.b.standard-003").Substring(0, 2 + item.CompletedTime.ToString().Length));
        // The default is true, so a missing key fails here too.
        Assert.False(Globals.TheSavegame.save.GetBool("s.s.state", true));

        FrameLoop.Run(0.5f);
        TestScene.Do(scene, "click SceneMain ButtonNext");
        Assert.Equal("standard/004", board.BoardFile);
        Assert.False(scene.TransformPanelFinished.gameObject.activeSelf);
    }

    [Fact]
    public void HintShuffleUndoAndRestartBoard()
    {
        SceneMain scene = PlayBoard(0);
        Board board = scene.TheBoard;
        int[] dealt = board.ListTiles.Select(t => t.Face).ToArray();

        TestScene.Do(scene, "click SceneMain ButtonHint");
        Tile[] hinted = board.ListTiles.Where(t => t.Sprite.color == Board.COLOR_HINT).ToArray();
        Assert.Equal(2, hinted.Length);
        Assert.True(board.IsFree(hinted[0]) && board.IsFree(hinted[1]) && hinted[0].Face == hinted[1].Face);

        Tap(scene, hinted[0]);
        Tap(scene, hinted[1]);
        FrameLoop.Run(0.5f);
        TestScene.Do(scene, "tap " + Scene.Path(board.UndoList[0].TransformUndoListItem.gameObject));
        Assert.False(hinted[0].IsRemoved || hinted[1].IsRemoved);
        Assert.True(board.UsedUndo);

        TestScene.Do(scene, "click SceneMain ButtonShuffle");
        // Shuffling reorders the faces but keeps the same set.
        Assert.Equal(dealt.OrderBy(f => f), board.ListTiles.Select(t => t.Face).OrderBy(f => f));

        TestScene.Do(scene, "click SceneMain ButtonRestartBoard");
        TestScene.Do(scene, "click TheMessageBoxBehaviour Button0");
        // Restart deals the first order back exactly.
        Assert.Equal(dealt, board.ListTiles.Select(t => t.Face));
        Assert.False(board.UsedUndo || board.UsedHintOrShuffle);
    }

    [Fact]
    public void NoMoreMatchesPanelGoesWithUndoOrRestart()
    {
        SceneMain scene = TestScene.Start();
        Board board = scene.TheBoard;
        TestScene.Do(scene, "tap 5 5");
        // Tiles 0 and 1 share face 0 and every other face is unique, so after that one match no
        // pair is left.
        for (int i = 0; i < board.ListTiles.Count; i++)
        {
            board.ListTiles[i].Face = i < 2 ? 0 : i;
        }

        Tap(scene, board.ListTiles[0]);
        Tap(scene, board.ListTiles[1]);
        FrameLoop.Run(1.0f);
        Assert.True(scene.TransformPanelNoMoreMatches.gameObject.activeSelf);
        Assert.True(scene.IsShowingUndoList);
        // With all faces distinct, shuffling cannot make a pair, so the panel stays.
        TestScene.Do(scene, "click SceneMain ButtonShuffle");
        FrameLoop.Run(0.6f);
        Assert.True(scene.TransformPanelNoMoreMatches.gameObject.activeSelf);

        // Undo returns the pair and with it a match, so the panel goes.
        TestScene.Do(scene, "tap " + Scene.Path(board.UndoList[0].TransformUndoListItem.gameObject));
        FrameLoop.Run(0.6f);
        Assert.False(scene.TransformPanelNoMoreMatches.gameObject.activeSelf);
        Assert.False(scene.IsShowingUndoList);

        Tap(scene, board.ListTiles[0]);
        Tap(scene, board.ListTiles[1]);
        FrameLoop.Run(0.6f);
        // Restart puts every removed tile back, 8 on this board.
        board.RestartBoard();
        FrameLoop.Run(0.6f);
        Assert.False(scene.TransformPanelNoMoreMatches.gameObject.activeSelf);
        Assert.Equal(8, board.ListTiles.Count(t => !t.IsRemoved));
    }

    /// <summary>
    /// Tiles 0 and 1 sit 2 × TileWidth apart, e.g. 36 for classic at 1x. The 4x platform gives
    /// smaller tiles.
    /// </summary>
    [Theory]
    [InlineData("1x", "classic", 18.0f, 40.0f)]
    [InlineData("4x", "classic", 14.5f, 33.0f)]
    [InlineData("1x", "classic2", 21.0f, 48.1f)]
    [InlineData("1x", "classic3", 18.0f, 41.8f)]
    [InlineData("1x", "classic4", 20.5f, 48.075f)]
    [InlineData("1x", "classic5", 18.0f, 41.8f)]
    [InlineData("1x", "flags", 17.5f, 40.75f)]
    [InlineData("1x", "alphabet", 18.0f, 41.8f)]
    [InlineData("1x", "colors", 17.5f, 39.0f)]
    public void EachTilesetRedrawsTheBoard(string platform, string id, float tileWidth, float colliderWidth)
    {
        SceneMain scene = PlayBoard(0);
        tk2dSystem.CurrentPlatform = platform;
        scene.LoadTileset(id);

        Assert.Equal(tileWidth, scene.TheTileset.TileWidth);
        Assert.NotNull(scene.TheTileset.SpriteCollectionData);
        Tile tile = scene.TheBoard.ListTiles[1];
        Assert.Equal(colliderWidth, tile.ColliderSize.x, 3);
        Assert.Same(scene.TheTileset.SpriteCollectionData, tile.Sprite.Collection);
        Assert.Equal(tileWidth * 2, tile.transform.localPosition.x - scene.TheBoard.ListTiles[0].transform.localPosition.x, 3);
    }

    [Fact]
    public void DragPansAndPinchZoomsTheBoard()
    {
        SceneMain scene = PlayBoard(0);
        Transform board = scene.TheBoard.transform;
        Vector3 position = board.localPosition;
        float scale = board.localScale.x;

        TestScene.Do(scene, "drag 30 -20");
        TestScene.Do(scene, "pinch 10");

        // "drag 30 -20" moves the board by exactly that, and "pinch 10" multiplies its scale by
        // 1.1.
        Assert.Equal(position + new Vector3(30, -20, 0), board.localPosition);
        Assert.Equal(scale * 1.1f, board.localScale.x, 3);
    }

    [Fact]
    public void AnUnknownTilesetLoadsNull()
    {
        SceneMain scene = PlayBoard(0);
        scene.LoadTileset("marble");

        // An unknown tileset leaves no sprite collection but does not stop play.
        Assert.Null(scene.TheTileset.SpriteCollectionData);
        Assert.Equal(Board.BOARD_STATE.PLAYING, scene.TheBoard.BoardState);
    }

    [Fact]
    public void FreeTilesHaveNothingOnTopAndAnOpenSide()
    {
        SceneMain scene = PlayBoard(0);
        Board board = scene.TheBoard;
        // Side neighbours are 2 apart in x, as (0,0,0) and (2,0,0).
        Tile Find(int x, int y, int z) => board.ListTiles.Single(t => t.X == x && t.Y == y && t.Z == z);

        Assert.True(board.IsFree(Find(0, 0, 0)));
        Assert.False(board.IsFree(Find(2, 0, 0)));
        Assert.False(board.IsFree(Find(4, 4, 0)));
        Assert.True(board.IsFree(Find(4, 4, 2)));
        Assert.False(board.IsFree(Find(6, 4, 2)) && board.IsFree(Find(8, 4, 2)));

        // An inactive tile counts as gone, so hiding the left neighbour opens that side.
        Find(0, 0, 0).gameObject.SetActive(false);
        Assert.True(board.IsFree(Find(2, 0, 0)));
    }

    [Fact]
    public void ABoardSavedInPlayComesBack()
    {
        SceneMain scene = PlayBoard(4);
        Board board = scene.TheBoard;
        Tile[] pair = board.FreePairs()[0];
        Tap(scene, pair[0]);
        Tap(scene, pair[1]);
        FrameLoop.Run(1.0f);
        int[] faces = board.ListTiles.Select(t => t.Face).ToArray();
        // Pausing saves the board in play for the restart below to read back.
        FrameLoop.Pause(true);

        scene = TestScene.Start(keepSave: true);
        board = scene.TheBoard;
        Assert.Equal(Board.BOARD_STATE.PLAYING, board.BoardState);
        Assert.Equal("standard/005", scene.TheBoardList.CurrentBoardItem.BoardFile);
        Assert.Equal(faces, board.ListTiles.Select(t => t.Face));
        Assert.Single(board.UndoList);
        // The tile of the undo entry is still removed after the reload.
        Assert.True(board.ListTiles[board.ListTiles.IndexOf(board.UndoList[0].TileA)].IsRemoved);
        // The second of play before the pause counts toward PlayTime.
        Assert.True(board.PlayTime >= 1.0f);
    }
}
