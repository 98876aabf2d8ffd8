/*
 * Plays the puzzle scene through Host taps, presses and drags and through World.Seconds, then
 * reads the board state in myNote, the clue texts and the scene's transforms. PenGame builds a
 * stage in pen mode, Stroke marks cells by moving the pen over them one frame at a time, and Clue
 * reads a clue with its colour tags removed. The rows given to World.Game are the solution, listed
 * top row first. The tests cover clue building, clue colouring, automatic crossing, the pad's
 * repeat and edge stop, pen bounds, stage clears, zoom and the clue panels.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    // Row y = 0 is the bottom one: y4 "2 1", y3 "0", y2 "5", y1 "1 2", y0 "1".
    static readonly string[] picture = { "##.#.", ".....", "#####", "#..##", ".#..." };

    static GameManager PenGame(params string[] rows)
    {
        World.Boot();
        // penMode is set before World.Game builds the scene; the pen test below finds a Pen and no
        // PadRight in a scene built this way.
        Host.penMode = true;
        return World.Game("1001", 0, rows);
    }

    /// <summary>Marks the cells in one pen stroke: pen drag on, the pen over each cell for a
    /// frame, pen drag off.</summary>
    static void Stroke(GameManager game, params int[] cells)
    {
        Host.Find("Pen").GetComponent<PenDrag>().OnPointerDown(null);
        for (int i = 0; i < cells.Length; i += 2)
        {
            // Cell centres sit one unit apart from -2 on a 5 by 5 board, so cell (0, 4) maps to
            // world (-2, 2) before going to screen space; each Run(1) lets the pen mark the cell
            // under it.
            game.pen.position = Camera.main.WorldToScreenPoint(new Vector3(-2.5f + cells[i] + 0.5f, -2.5f + cells[i + 1] + 0.5f, 0));
            PlayerLoop.Run(1);
        }
        // The second OnPointerDown switches the drag off again and ends the stroke.
        Host.Find("Pen").GetComponent<PenDrag>().OnPointerDown(null);
    }

    static string Clue(GameObject clue)
    {
        // Tags go first, then Trim removes the leading space, so " <color=#ffffff>2</color>
        // <color=#000000>1</color>" reads "2 1".
        return Regex.Replace(clue.GetComponent<TextMesh>().text, "<.*?>", string.Empty).Trim();
    }

    [Fact]
    public void CluesListTheRunsOfEachRowAndColumn()
    {
        GameManager game = PenGame(picture);

        // Row clues run from y 0 upward; column clues read top down, one run per line: column 0 is
        // #, ., #, #, . from the top, giving 1 then 2, hence "1\n2".
        Assert.Equal(new[] { "1", "1 2", "5", "0", "2 1" }, game.lineSetting.yTextObjSet.Select(Clue));
        Assert.Equal(new[] { "1\n2", "1\n1\n1", "1", "1\n2", "2" }, game.lineSetting.xTextObjSet.Select(Clue));

        DataBase.MapData data = Singleton<DataBase>.GetInstance.mapData["1002"];
        data.width = 7;
        data.height = 12;
        // Only one row is given for a 7 by 12 map, and column 6 has no filled cell, so its clue is
        // "0".
        game = World.Game("1002", 0, "#");
        Assert.Equal("0", Clue(game.lineSetting.xTextObjSet[6]));
        Assert.Equal(2, game.lineSetting.yTextLineObjSet.Length);
        Transform[] tiles = game.lineSetting.gameBoard.transform.Cast<Transform>().Where(t => t.name == "Tile").ToArray();
        // Tiles come column by column, twelve to a column here, so tiles[1] is the neighbour in y
        // and tiles[12] the neighbour in x; the first line of each set lies halfway between them.
        Assert.Equal((tiles[0].position.y + tiles[1].position.y) / 2, game.lineSetting.lineXSet[0].position.y, 4);
        Assert.Equal((tiles[0].position.x + tiles[12].position.x) / 2, game.lineSetting.lineYSet[0].position.x, 4);
    }

    [Fact]
    public void AClueTurnsAnswerColouredRunByRunThenWhole()
    {
        GameManager game = PenGame(picture);
        TextMesh row = game.lineSetting.yTextObjSet[4].GetComponent<TextMesh>();

        Stroke(game, 0, 4, 1, 4);
        // Filling (0,4) and (1,4) completes the first run of row 4, so the 2 turns white while the
        // 1 stays black.
        Assert.Equal(" <color=#ffffff>2</color> <color=#000000>1</color>", row.text);

        game.partNumMark = false;
        // With partNumMark off, a recheck leaves each run black even though the 2 is done.
        game.lineSetting.AxisYCheck(4);
        Assert.Equal(" <color=#000000>2</color> <color=#000000>1</color>", row.text);

        Stroke(game, 3, 4);
        // Adding (3,4) completes the row, so the whole clue is wrapped in one white tag.
        Assert.Equal("<color=#ffffff> 2 1</color>", row.text);
    }

    [Fact]
    public void AFinishedRowIsAutoCrossedOnlyWithAutoFillAndTileFill()
    {
        GameManager game = PenGame(picture);
        // Row 3 has clue 0, so all its cells are crossed before any move.
        Assert.All(Enumerable.Range(0, 5), x => Assert.Equal(GameManager.TILEINFO.CHECK, game.myNote[x, 3]));

        // Row 0's only filled cell is (1,0); once it is marked the rest of the row is crossed, as
        // both ends show.
        Stroke(game, 1, 0);
        Assert.Equal(GameManager.TILEINFO.CHECK, game.myNote[0, 0]);
        Assert.Equal(GameManager.TILEINFO.CHECK, game.myNote[4, 0]);

        game.autoFillCloss = false;
        Stroke(game, 0, 1);
        // With autoFillCloss off, finishing row 1 (cells 0, 3 and 4) leaves its gap at (1,1)
        // unmarked.
        Stroke(game, 3, 1, 4, 1);
        Assert.Equal(GameManager.TILEINFO.EMPTY, game.myNote[1, 1]);

        game.autoFillCloss = true;
        game.tileFill = false;
        game.lineSetting.AxisYCheck(1);
        PlayerLoop.Run(1);
        // tileFill off also blocks the crossing, even when the row is checked again.
        Assert.Equal(GameManager.TILEINFO.EMPTY, game.myNote[1, 1]);

        game.tileFill = true;
        game.lineSetting.AxisYCheck(1);
        PlayerLoop.Run(1);
        // With both on, the gap is crossed while the filled (0,1) keeps TRUE.
        Assert.Equal(GameManager.TILEINFO.CHECK, game.myNote[1, 1]);
        Assert.Equal(GameManager.TILEINFO.TRUE, game.myNote[0, 1]);
    }

    [Fact]
    public void ThePadMovesRepeatsStopsAtTheEdgeAndMarksWhileTheButtonIsHeld()
    {
        World.Boot();
        GameManager game = World.Game("1001", 0, picture);
        LineSetting lines = game.lineSetting;

        Host.Tap("PadRight");
        // The tap moves the cursor from column 0 to column 1 and moves the highlighted column clue
        // with it; after the release the pad sprite is back to off.
        Assert.Same(lines.selectLineSpr, lines.xTextObjSet[1].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.Same(lines.nonSelectLineSpr, lines.xTextObjSet[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("padOff_Right", Host.Find("PadRight").GetComponent<UnityEngine.UI.Image>().sprite.name);

        Host.Down("FillBtn");
        Host.Down("PadDown");
        Assert.Equal("padOn_Down", Host.Find("PadDown").GetComponent<UnityEngine.UI.Image>().sprite.name);
        World.Seconds(0.15f);
        Host.Up("PadDown");
        Host.Up("FillBtn");
        World.Seconds(0.5f);
        // Holding Fill with Down for 0.15 s moves the cursor two rows, from world y 2 (row 4) to y
        // 0 (row 2); rows 4 and 2 are filled, crossed row 3 stays crossed, and the half second
        // after release adds nothing.
        Assert.Equal(new[] { 2, 4 }, Enumerable.Range(0, 5).Where(y => game.myNote[1, y] == GameManager.TILEINFO.TRUE));
        Assert.Equal(GameManager.TILEINFO.CHECK, game.myNote[1, 3]);
        Assert.Equal(-1f, game.padCursor.position.x, 4);
        Assert.Equal(0f, game.padCursor.position.y, 4);

        Host.Down("CrossBtn");
        Host.Down("PadDown");
        World.Seconds(1);
        Host.Up("PadDown");
        Host.Up("CrossBtn");
        // A one second hold runs the cursor down to row 0 and stops there; crossing (1,0) is
        // allowed although it is a filled cell of the picture.
        Assert.Equal(GameManager.TILEINFO.CHECK, game.myNote[1, 1]);
        Assert.Equal(GameManager.TILEINFO.CHECK, game.myNote[1, 0]);
        // The highlighted row clue follows the cursor to row 0.
        Assert.Same(lines.selectLineSpr, lines.yTextObjSet[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("crossOn", Host.Find("CrossBtn").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void ThePadDoesNothingOutsidePadMode()
    {
        World.Boot();
        GameManager game = World.Game("1001", 0, picture);
        game.controllerType = GameManager.CONTROLLERTYPE.PEN;

        Host.Down("PadRight");
        World.Seconds(0.5f);
        Host.Up("PadRight");

        Assert.Equal("padOff_Right", Host.Find("PadRight").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // In pen mode the pad neither changes its sprite nor moves the cursor, which stays on
        // column 0's centre at x -2.
        Assert.Equal(-2f, game.padCursor.position.x, 4);
    }

    [Fact]
    public void TheFillButtonEndsTheStrokeAndSwitchesPadDragOff()
    {
        World.Boot();
        GameManager game = World.Game("1001", 0, picture);
        game.UsePadDrag();
        Host.Tap("PadRight");
        Host.Tap("PadRight");
        // With pad drag on, each tap adds a cell to dragList.
        Assert.Equal(2, game.dragList.Count);

        Host.Down("FillBtn");

        // Pressing Fill ends the pad stroke at once: drag mode goes off, the list drops to one
        // entry, and the cursor cell (2,4) is not filled.
        Assert.False(game.padDragOn);
        Assert.Single(game.dragList);
        Assert.Equal(GameManager.TILEINFO.EMPTY, game.myNote[2, 4]);
        Host.Up("FillBtn");
        Assert.False(game.padClickOn);
    }

    [Fact]
    public void APenStrokeMarksTheCellsItPassesAndThePenStaysInItsBounds()
    {
        GameManager game = PenGame(picture);
        Assert.True(Host.Find("Pen").activeInHierarchy);
        Assert.Null(Host.Find("PadRight"));

        Host.Drag("PenHandle", 104, 816);
        // Before Pen is tapped, dragging the handle starts no stroke, so dragList stays null.
        Assert.Null(game.dragList);
        Host.Tap("Pen");
        Host.Drag("PenHandle", 470, 816);
        PlayerLoop.Run(1);

        Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 5).Where(x => game.myNote[x, 4] == GameManager.TILEINFO.TRUE));
        Assert.Equal(4, game.dragList.Count);
        // A drag to (470, 816) leaves the pen at (488, 896), having passed over cells 0 to 3 of
        // row 4.
        Assert.Equal(new Vector3(488, 896, 0), game.pen.position);

        Host.Tap("Pen");
        Host.Drag("PenHandle", 2000, -500);
        // The second tap on Pen ends the stroke, so the pen, held inside its bounds at (680, 320),
        // marks nothing at (4,0).
        Assert.Equal(new Vector3(680, 320, 0), game.pen.position);
        Assert.Equal(GameManager.TILEINFO.EMPTY, game.myNote[4, 0]);
    }

    [Fact]
    public void SolvingAStageOrABigMapTileSavesItAndGoesBackToTheList()
    {
        DataBase dataBase = World.Boot();
        // The two-cell solution is not solved by one fill, so the scene is still Game until the
        // second cell is filled.
        World.Game("1001", 0, "##");
        Host.Tap("FillBtn");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Host.Tap("PadRight");
        Host.Tap("FillBtn");

        Assert.Equal("List", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("1001"));
        // A clear saves the stage key as 1 and asks the list scene for its fade-in.
        Assert.True(dataBase.listFadeInEffectOn);

        World.Game("1901", 2, "#");
        Host.Tap("FillBtn");

        Assert.Equal("List", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("1901_2"));
        // A big-map tile is saved under its own key with the tile index, not under the map's key,
        // and ClearCount counts both clears.
        Assert.False(PlayerPrefs.HasKey("1901"));
        Assert.Equal(2, PlayerPrefs.GetInt("ClearCount"));
    }

    [Fact]
    public void ZoomKeepsTheBoardInThePanelAndInnerLinesOnePixelThick()
    {
        World.Boot();
        GameManager game = World.Game("1009", 0, "#");
        Transform board = game.lineSetting.gameBoard.transform;
        GameObject marker = game.lineSetting.xTextLineObjSet[0];
        Assert.False(marker.activeSelf);

        board.localPosition = new Vector3(0.9f, -0.3f, 0);
        Host.Tap("ZoomInBtn");

        // Zooming in pulls x 0.9 back to 0.5 to keep the board in the panel, while y -0.3 stays.
        Assert.Equal(new Vector3(0.5f, -0.3f, 0), board.localPosition);
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), game.miniMapViewObj.localScale);
        // The minimap view is halved and sits at minus half the board offset: -0.5 × 0.5 = -0.25
        // and 0.3 × 0.5 = 0.15.
        Assert.Equal(new Vector3(-0.25f, 0.15f, 0), game.miniMapViewObj.localPosition);
        Assert.True(marker.activeSelf);
        // Every grid line ends 640 / Screen.height world units thick across its length once
        // zoomed.
        Assert.All(game.lineSetting.lineXSet, line => Assert.Equal(640f / Screen.height, line.lossyScale.y, 5));
        Assert.All(game.lineSetting.lineYSet, line => Assert.Equal(640f / Screen.height, line.lossyScale.x, 5));

        Host.Tap("ZoomOutBtn");
        // Zooming out recentres the board and hides the marker again.
        Assert.Equal(Vector3.zero, board.localPosition);
        Assert.False(marker.activeSelf);
    }

    [Fact]
    public void EachCluePanelSlidesOutAndBack()
    {
        World.Boot();
        GameManager game = World.Game("1001", 0, picture);
        Transform rows = game.lineSetting.yTextSet.transform, columns = game.lineSetting.xTextSet.transform;

        Host.Tap("RowClueBtn");
        Host.Tap("ColumnClueBtn");
        World.Seconds(0.2f);
        // After 0.2 s the row panel is partway along its slide.
        Assert.InRange(rows.localPosition.x, 0.1f, 0.5f);
        World.Seconds(1);
        // By 1.2 s both panels have reached their open offset of 0.55 outward.
        Assert.Equal(0.55f, rows.localPosition.x);
        Assert.Equal(-0.55f, columns.localPosition.y);

        Host.Tap("RowClueBtn");
        Host.Tap("ColumnClueBtn");
        World.Seconds(1);
        // A second tap on each button slides its panel back to 0.
        Assert.Equal(0f, rows.localPosition.x);
        Assert.Equal(0f, columns.localPosition.y);
    }
}
