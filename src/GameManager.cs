using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one puzzle: reads the stage picture from the atlas, keeps the player's marks, moves the pad
/// cursor and follows the pen over the board, and saves the stage as cleared once the filled tiles
/// match the picture.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum TILEINFO
    {
        EMPTY,
        TRUE,
        CHECK,
    }

    public enum CONTROLLERTYPE
    {
        PAD,
        PEN,
    }

    // UP is 1, because PadController indexes its sprites with dir - 1.
    public enum DIRECTION
    {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT,
    }

    public LineSetting lineSetting;
    public SpriteRenderer tilePrefab;
    public Sprite fillSpr;
    public Sprite checkSpr;
    public Transform padCursor;
    // The pen lives in screen space; PenMove drags it.
    public Transform pen;
    public Transform miniMapViewObj;
    // Made on a tile filled where the picture has none.
    public LostHeartAni lostHeartPrefab;

    public int width;
    public int height;
    public Color[,] colorSet;
    public TILEINFO[,] myNote;

    public bool partNumMark = true;
    public bool autoFillCloss = true;
    public bool tileFill = true;
    public CONTROLLERTYPE controllerType = CONTROLLERTYPE.PAD;
    public bool padDragOn = false;

    // The tiles marked in the current stroke, in order; null while no stroke has marked a tile.
    public List<SpriteRenderer> dragList;

    SpriteRenderer[,] tileSet;
    TILEINFO strokeInfo;
    int cursorX;
    int cursorY;
    Coroutine padMove;
    bool padClick = false;
    bool penDragOn = false;
    int penX = -1;
    int penY = -1;

    /// <summary>
    /// Held while the fill button is down. Pressing it marks the cursor's tile as the first of a
    /// stroke.
    /// </summary>
    public bool padClickOn
    {
        get { return padClick; }
        set
        {
            if (value && !padClick)
            {
                TileMark(cursorX, cursorY);
            }
            padClick = value;
        }
    }

    /// <summary>
    /// Fills width, height and colorSet before LineSetting's Start copies them. A big-map tile is
    /// the size x size square number bigMapZoneNum, counted from 1 row by row from the top-left as
    /// BigMapStageSetting numbers its buttons.
    /// </summary>
    void Awake()
    {
        DataBase.MapData mapData = Singleton<DataBase>.GetInstance.curStageData;
        Texture2D atlas;
        int left, bottom;

        if (!mapData.bigMap)
        {
            width = mapData.width;
            height = mapData.height;
            atlas = Singleton<DataBase>.GetInstance.normalMapAtlas;
            left = mapData.xPos;
            bottom = atlas.height - mapData.yPos - mapData.height;
        }
        else
        {
            width = mapData.size;
            height = mapData.size;
            atlas = Singleton<DataBase>.GetInstance.bigMapAtlas;
            int zone = Singleton<DataBase>.GetInstance.bigMapZoneNum - 1;
            int zoneInRow = mapData.width / mapData.size;
            left = mapData.xPos + zone % zoneInRow * mapData.size;
            bottom = atlas.height - mapData.yPos - (zone / zoneInRow + 1) * mapData.size;
        }

        // yPos counts from the atlas top, as in StageBtn, so y = 0 here is the picture's bottom row.
        colorSet = new Color[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                colorSet[x, y] = atlas.GetPixel(left + x, bottom + y);
            }
        }
        myNote = new TILEINFO[width, height];
    }

    /// <summary>
    /// One tile per cell under the board, centred between LineSetting's grid lines; the cursor
    /// starts on the top-left cell.
    /// </summary>
    void Start()
    {
        tileSet = new SpriteRenderer[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                SpriteRenderer tile = Instantiate(tilePrefab);
                tile.transform.SetParent(lineSetting.gameBoard.transform);
                tile.transform.localPosition = new Vector3(-0.5f + (x + 0.5f) / width, -0.5f + (y + 0.5f) / height, 0f);
                tile.transform.localScale = new Vector3(1f / width, 1f / height, 1f);
                tileSet[x, y] = tile;
            }
        }

        cursorX = 0;
        cursorY = height - 1;
        padCursor.position = tileSet[cursorX, cursorY].transform.position;
    }

    /// <summary>
    /// In pen mode with pen drag on, marks the cell under the pen each time the pen reaches a new
    /// one.
    /// </summary>
    void Update()
    {
        if (controllerType != CONTROLLERTYPE.PEN || !penDragOn)
        {
            return;
        }

        Vector3 penWorldPos = Camera.main.ScreenToWorldPoint(pen.position);
        Transform board = lineSetting.gameBoard.transform;
        int x = Mathf.FloorToInt(((penWorldPos.x - board.position.x) / board.lossyScale.x + 0.5f) * width);
        int y = Mathf.FloorToInt(((penWorldPos.y - board.position.y) / board.lossyScale.y + 0.5f) * height);

        if (x < 0 || x >= width || y < 0 || y >= height || (x == penX && y == penY))
        {
            return;
        }
        penX = x;
        penY = y;
        TileMark(x, y);
    }

    /// <summary>
    /// The first tile of a stroke toggles between EMPTY and the mark of the fill mode; the tiles
    /// after it take the state it got. A tile holding the other mark is left alone. Filling a tile
    /// the picture does not have plays the lost heart on it.
    /// </summary>
    void TileMark(int x, int y)
    {
        TILEINFO mark = tileFill ? TILEINFO.TRUE : TILEINFO.CHECK;

        if (myNote[x, y] != TILEINFO.EMPTY && myNote[x, y] != mark)
        {
            return;
        }

        if (dragList == null)
        {
            strokeInfo = myNote[x, y] == mark ? TILEINFO.EMPTY : mark;
            dragList = new List<SpriteRenderer>();
        }

        myNote[x, y] = strokeInfo;
        if (strokeInfo == TILEINFO.TRUE)
        {
            tileSet[x, y].sprite = fillSpr;
            if (colorSet[x, y] == Color.white)
            {
                LostHeartAni heart = Instantiate(lostHeartPrefab);
                heart.transform.SetParent(tileSet[x, y].transform);
                heart.transform.localPosition = Vector3.zero;
                heart.transform.localScale = Vector3.one;
                heart.gameBoard = lineSetting.gameBoard.transform;
            }
        }
        else if (strokeInfo == TILEINFO.CHECK)
        {
            tileSet[x, y].sprite = checkSpr;
        }
        else
        {
            tileSet[x, y].sprite = null;
        }
        dragList.Add(tileSet[x, y]);

        lineSetting.AxisXCheck(x);
        lineSetting.AxisYCheck(y);

        ClearCheck();
    }

    /// <summary>
    /// Cleared when the filled tiles are exactly the picture's non-white pixels: the stage key (or
    /// key_zone for a big-map tile) is saved, ClearCount rises and the list fades in again.
    /// </summary>
    void ClearCheck()
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if ((myNote[x, y] == TILEINFO.TRUE) != (colorSet[x, y] != Color.white))
                {
                    return;
                }
            }
        }

        DataBase dataBase = Singleton<DataBase>.GetInstance;
        string clearKey = dataBase.curStage;
        if (dataBase.curStageData.bigMap)
        {
            clearKey = dataBase.curStage + "_" + dataBase.bigMapZoneNum.ToString();
        }

        PlayerPrefs.SetInt(clearKey, 1);
        PlayerPrefs.SetInt("ClearCount", PlayerPrefs.GetInt("ClearCount") + 1);
        PlayerPrefs.Save();

        dataBase.listFadeInEffectOn = true;
        SceneManager.LoadScene("List");
    }

    /// <summary>
    /// Moves the cursor one cell now and again every 0.1 s until StopPadMove, never off the board.
    /// </summary>
    public void StartPadMove(DIRECTION dir)
    {
        StopPadMove();
        padMove = StartCoroutine(PadMove(dir));
    }

    public void StopPadMove()
    {
        if (padMove != null)
        {
            StopCoroutine(padMove);
            padMove = null;
        }
    }

    IEnumerator PadMove(DIRECTION dir)
    {
        while (true)
        {
            int x = cursorX;
            int y = cursorY;

            if (dir == DIRECTION.UP)
                y++;
            else if (dir == DIRECTION.DOWN)
                y--;
            else if (dir == DIRECTION.LEFT)
                x--;
            else if (dir == DIRECTION.RIGHT)
                x++;

            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                lineSetting.SelectTextColorChange(cursorX, cursorY, false);
                cursorX = x;
                cursorY = y;
                padCursor.position = tileSet[x, y].transform.position;
                lineSetting.SelectTextColorChange(x, y, true);

                if (padClickOn || padDragOn)
                {
                    TileMark(x, y);
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    public void UsePadDrag()
    {
        padDragOn = !padDragOn;
        TouchEnd();
    }

    public void UsePenDrag()
    {
        penDragOn = !penDragOn;
        penX = -1;
        penY = -1;
        TouchEnd();
    }

    public void TouchEnd()
    {
        dragList = null;
    }

    public void ChangeFillMode(bool fill)
    {
        tileFill = fill;
    }

    /// <summary>
    /// Crosses the tile without checking the clues; LineSetting's auto-cross calls it.
    /// </summary>
    public void CheckImageDraw(int x, int y)
    {
        myNote[x, y] = TILEINFO.CHECK;
        tileSet[x, y].sprite = checkSpr;
    }

    /// <summary>
    /// Keeps the zoomed board over the whole panel: at scale s each axis of its position stays
    /// within (s - 1) / 2. The minimap view then marks the part in view.
    /// </summary>
    public void MapPosCheck()
    {
        Transform board = lineSetting.gameBoard.transform;
        float limitX = (board.localScale.x - 1f) / 2f;
        float limitY = (board.localScale.y - 1f) / 2f;

        board.localPosition = new Vector3(Mathf.Clamp(board.localPosition.x, -limitX, limitX), Mathf.Clamp(board.localPosition.y, -limitY, limitY), board.localPosition.z);
        miniMapViewObj.localPosition = new Vector3(-board.localPosition.x / board.localScale.x, -board.localPosition.y / board.localScale.y, miniMapViewObj.localPosition.z);
    }
}
