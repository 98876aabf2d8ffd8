/*
 * Builds the board's grid lines and the run-length clues for every row and column, and keeps those
 * clues in step with the marks in gameManager.myNote. Start waits a frame, copies the size and
 * colorSet from gameManager, then has TextSetting fill answer and write each clue through
 * AxisXCheck and AxisYCheck before LineSettingStart lays the lines. The Axis checks recolor
 * finished runs and lines and may queue an auto-cross pass. SetMapSize and LineSizeSetting re-fit
 * the clues and lines to a new board scale. TextObjMove makes the clue strips follow the board
 * every frame, and the two toggles slide those strips in and out.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LineSetting : MonoBehaviour
{
    /// <summary>
    /// Rich-text opening tags for clue numbers: color_1 goes on even-numbered runs and color_2 on
    /// odd ones, counted from the start of the line, so neighbouring numbers alternate.
    /// </summary>
    [SerializeField] private string color_1 = "<color=#000000>";
    [SerializeField] private string color_2 = "<color=#000000>";
    /// <summary>
    /// Tag for a run whose cells are all marked, for a whole finished line, and for the "0" of a
    /// line with no run.
    /// </summary>
    [SerializeField] private string answerColor = "<color=#ffffff>";

    public GameObject gameParent;
    public GameObject gamePanel;
    public GameObject gameBoard;
    public GameObject line;

    public Sprite selectLineSpr;
    public Sprite nonSelectLineSpr;

    public GameManager gameManager;

    private float mapSize;
    private int width;
    private int height;

    /// <summary>
    /// Copied from gameManager in Start and read by TextSetting to decide which cells are answer
    /// cells.
    /// </summary>
    public Color[,] colorSet;
    /// <summary>
    /// answer[x, y] is true for every cell whose colorSet entry is not white; both Axis checks
    /// compare it with gameManager.myNote.
    /// </summary>
    public bool[,] answer;

    public GameObject xTextSet;
    public GameObject yTextSet;
    public GameObject xTextObj;
    public GameObject yTextObj;
    public GameObject textLineObj;

    public Sprite[] numSpr;

    /// <summary>
    /// One clue object per column and per row; TextPosChange places index 0 at the leftmost column
    /// and the bottom row.
    /// </summary>
    public GameObject[] xTextObjSet;
    public GameObject[] yTextObjSet;
    public GameObject[] xTextLineObjSet;
    public GameObject[] yTextLineObjSet;

    /// <summary>
    /// Handles of the running slide coroutines; each slide step stores its own restart here, so a
    /// toggle can stop whichever step is current.
    /// </summary>
    public Coroutine xTextSetPosChange;
    public Coroutine yTextSetPosChange;

    /// <summary>
    /// Which way the next toggle call slides; flipped when a slide starts, not when it ends.
    /// </summary>
    private bool xTextSetPosChangeOn = false;
    private bool yTextSetPosChangeOn = false;

    public float lineSize;

    public Color midColor;

    /// <summary>
    /// Only the thin lines between cells, with border and every-fifth lines left out, so
    /// LineSizeSetting rescales just these; lineXSet holds the horizontal lines and lineYSet the
    /// vertical ones.
    /// </summary>
    public List<Transform> lineXSet = new List<Transform>();
    public List<Transform> lineYSet = new List<Transform>();

    IEnumerator Start()
    {
        // Yielding once puts the reads below after every other Start call of the first frame has
        // run.
        yield return null;

        lineXSet.Clear();
        lineYSet.Clear();

        width = gameManager.width;
        height = gameManager.height;
        colorSet = gameManager.colorSet;

        // Must exist before TextSetting, which fills it column by column.
        answer = new bool[width, height];

        TextSetting(width, height);
        LineSettingStart(width, height);

        // Started once here; it restarts itself every frame from then on.
        StartCoroutine(TextObjMove());
    }

    /// <summary>
    /// Rebuilds the clue text for row yPos, reading cells left to right; each run of answer cells
    /// becomes a space-prefixed number. For example, answer cells T,T,F,T,F give " 2 1", with 2 in
    /// color_2 and 1 in color_1. The whole row takes answerColor once every answer cell is marked,
    /// and the auto-cross may start when every cell agrees with the answer.
    /// </summary>
    public void AxisYCheck(int yPos)
    {
        int runCount = 0;

        // Length of the run being read; reset after each run is written.
        int runLength = 0;
        // gameAnswerSize counts answer cells in the row and answerNum the marked ones among them;
        // equal counts mean the row is solved, which also holds for a row with no answer cells (0
        // == 0).
        int gameAnswerSize = 0;

        // Marked cells in the current run only, used to give a fully marked run answerColor when
        // partNumMark is on.
        int trueNum = 0;

        int answerNum = 0;
        // Cells whose mark agrees with the answer: a marked answer cell, or a non-answer cell with
        // any mark other than TRUE.
        int myTrueNum = 0;
        TextMesh textMesh = yTextObjSet[yPos].GetComponent<TextMesh>();
        textMesh.text = string.Empty;

        for (int i = 0; i < width; i++)
        {
            if (answer[i, yPos])
            {
                runLength++;

                gameAnswerSize++;
                if (gameManager.myNote[i, yPos] == GameManager.TILEINFO.TRUE)
                {
                    trueNum++;
                    myTrueNum++;
                    answerNum++;
                }
            }
            else
            {
                if (gameManager.myNote[i, yPos] != GameManager.TILEINFO.TRUE)
                {
                    myTrueNum++;
                }
                // Skips blanks before the first run, so the text never starts with an empty entry;
                // the last cell still goes on, so that a row with no run shows "0".
                if (runLength == 0 && textMesh.text == string.Empty && i != width - 1)
                {
                    continue;
                }
                // A blank cell ends the run before it, which is written here.
                if (runLength != 0)
                {
                    runCount++;
                    textMesh.text += " ";
                    if (trueNum == runLength && gameManager.partNumMark)
                    {
                        textMesh.text = textMesh.text + answerColor + runLength.ToString() + "</color>";
                    }
                    else if (runCount % 2 == 0)
                    {
                        textMesh.text = textMesh.text + color_1 + runLength.ToString() + "</color>";
                    }
                    else
                    {
                        textMesh.text = textMesh.text + color_2 + runLength.ToString() + "</color>";
                    }
                    runLength = 0;
                    trueNum = 0;
                }
            }
            // On the last cell a run that reaches the edge has no blank after it, so it is closed
            // here.
            if (i == width - 1)
            {
                if (runLength != 0)
                {
                    runCount++;
                    textMesh.text += " ";
                    if (trueNum == runLength && gameManager.partNumMark)
                    {
                        textMesh.text = textMesh.text + answerColor + runLength.ToString() + "</color>";
                    }
                    else if (runCount % 2 == 0)
                    {
                        textMesh.text = textMesh.text + color_1 + runLength.ToString() + "</color>";
                    }
                    else
                    {
                        textMesh.text = textMesh.text + color_2 + runLength.ToString() + "</color>";
                    }
                    runLength = 0;
                    trueNum = 0;
                }
                else if (runLength == 0 && textMesh.text == string.Empty)
                {
                    textMesh.text = answerColor + "0</color>";
                }
                // Every answer cell is marked: a lazy match strips each tag and the whole text is
                // rewrapped, so all numbers take answerColor and the leading space stays.
                if (gameAnswerSize == answerNum)
                {
                    string text = Regex.Replace(textMesh.text, "<.*?>", string.Empty);
                    textMesh.text = answerColor + text + "</color>";
                }
                // Every cell agrees with the answer, so the blanks still EMPTY can be crossed;
                // autoFillCloss and tileFill are gameManager settings.
                if (myTrueNum == width && gameManager.autoFillCloss && gameManager.tileFill)
                {
                    StartCoroutine(AutoFillCrossY(yPos));
                }
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then passes each non-answer cell of the row that is still
    /// EMPTY to gameManager.CheckImageDraw; answer cells and cells with any other mark are left
    /// alone.
    /// </summary>
    private IEnumerator AutoFillCrossY(int yPos)
    {
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < width; i++)
        {
            if (gameManager.myNote[i, yPos] == GameManager.TILEINFO.EMPTY && !answer[i, yPos])
            {
                gameManager.CheckImageDraw(i, yPos);
            }
        }
    }

    /// <summary>
    /// Same rules as AxisYCheck for column xPos, but read from row height-1 down to row 0, with
    /// runs separated by newlines so the numbers stack top to bottom; the solved-line test uses
    /// height instead of width.
    /// </summary>
    public void AxisXCheck(int xPos)
    {
        int runCount = 0;

        int runLength = 0;
        int gameAnswerSize = 0;

        int trueNum = 0;

        int answerNum = 0;
        int myTrueNum = 0;
        TextMesh textMesh = xTextObjSet[xPos].GetComponent<TextMesh>();
        textMesh.text = string.Empty;
        for (int i = height - 1; i >= 0; i--)
        {
            if (answer[xPos, i])
            {
                runLength++;

                gameAnswerSize++;
                if (gameManager.myNote[xPos, i] == GameManager.TILEINFO.TRUE)
                {
                    trueNum++;
                    myTrueNum++;
                    answerNum++;
                }
            }
            else
            {
                if (gameManager.myNote[xPos, i] != GameManager.TILEINFO.TRUE)
                {
                    myTrueNum++;
                }
                // Mirror of the row case: row 0 is the last cell read here, so it is not skipped.
                if (runLength == 0 && textMesh.text == string.Empty && i != 0)
                {
                    continue;
                }
                if (runLength != 0)
                {
                    runCount++;
                    textMesh.text += "\n";
                    if (trueNum == runLength && gameManager.partNumMark)
                    {
                        textMesh.text = textMesh.text + answerColor + runLength.ToString() + "</color>";
                    }
                    else if (runCount % 2 == 0)
                    {
                        textMesh.text = textMesh.text + color_1 + runLength.ToString() + "</color>";
                    }
                    else
                    {
                        textMesh.text = textMesh.text + color_2 + runLength.ToString() + "</color>";
                    }
                    runLength = 0;
                    trueNum = 0;
                }
            }
            if (i == 0)
            {
                if (runLength != 0)
                {
                    runCount++;
                    textMesh.text += "\n";
                    if (trueNum == runLength && gameManager.partNumMark)
                    {
                        textMesh.text = textMesh.text + answerColor + runLength.ToString() + "</color>";
                    }
                    else if (runCount % 2 == 0)
                    {
                        textMesh.text = textMesh.text + color_1 + runLength.ToString() + "</color>";
                    }
                    else
                    {
                        textMesh.text = textMesh.text + color_2 + runLength.ToString() + "</color>";
                    }
                    runLength = 0;
                    trueNum = 0;
                }
                else if (runLength == 0 && textMesh.text == string.Empty)
                {
                    textMesh.text = answerColor + "0</color>";
                }
                if (gameAnswerSize == answerNum)
                {
                    string text = Regex.Replace(textMesh.text, "<.*?>", string.Empty);
                    textMesh.text = answerColor + text + "</color>";
                }
                if (myTrueNum == height && gameManager.autoFillCloss && gameManager.tileFill)
                {
                    StartCoroutine(AutoFillCrossX(xPos));
                }
            }
        }
    }

    /// <summary>
    /// Column version of AutoFillCrossY, walking every row of column xPos.
    /// </summary>
    private IEnumerator AutoFillCrossX(int xPos)
    {
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < height; i++)
        {
            if (gameManager.myNote[xPos, i] == GameManager.TILEINFO.EMPTY && !answer[xPos, i])
            {
                gameManager.CheckImageDraw(xPos, i);
            }
        }
    }

    /// <summary>
    /// Places height+1 horizontal and width+1 vertical lines on cell edges, starting at
    /// gameParent's position. Thickness is 640/Screen.height, so 0.5 on a 1280-pixel-high screen;
    /// borders and every fifth line are doubled and recolored, and the rest go into lineXSet or
    /// lineYSet. Example: height 10 gives black lines at 0 and 10, a midColor line at 5 and eight
    /// thin lines.
    /// </summary>
    private void LineSettingStart(int width, int height)
    {
        // Combined scale of the three parents, used as the grid's full size in world units.
        mapSize = gameParent.transform.localScale.x * gamePanel.transform.localScale.x * gameBoard.transform.localScale.x;
        float cellWidth = mapSize / width;
        float cellHeight = mapSize / height;

        float pixelSize = 640f / Screen.height;
        for (int i = 0; i <= height; i++)
        {
            GameObject lineObj = Instantiate(line);
            // Centered across the board at height i*cellHeight, with z -2 in world space.
            lineObj.transform.position = new Vector3(mapSize / 2f, i * cellHeight, -2f) + gameParent.transform.position;
            lineObj.transform.localScale = new Vector3(mapSize * 100f, pixelSize, 0f);
            if (i == 0 || i == height)
            {
                lineObj.GetComponent<SpriteRenderer>().color = Color.black;
                lineObj.transform.localScale += new Vector3(0, pixelSize, 0);
            }
            else if (i % 5 == 0)
            {
                lineObj.GetComponent<SpriteRenderer>().color = midColor;
                lineObj.transform.localScale += new Vector3(0, pixelSize, 0);
            }
            else
            {
                lineXSet.Add(lineObj.transform);
            }
            // Done after the world position and scale are set; SetParent keeps the world transform
            // by default, so the local values are worked back from the board's scale.
            lineObj.transform.SetParent(gameBoard.transform);
        }
        for (int j = 0; j <= width; j++)
        {
            GameObject lineObj = Instantiate(line);
            lineObj.transform.position = new Vector3(j * cellWidth, mapSize / 2f, -2f) + gameParent.transform.position;
            lineObj.transform.localScale = new Vector3(pixelSize, mapSize * 100f, 0f);
            if (j == 0 || j == width)
            {
                lineObj.GetComponent<SpriteRenderer>().color = Color.black;
                lineObj.transform.localScale += new Vector3(pixelSize, 0f, 0f);
            }
            else if (j % 5 == 0)
            {
                lineObj.GetComponent<SpriteRenderer>().color = midColor;
                lineObj.transform.localScale += new Vector3(pixelSize, 0f, 0f);
            }
            else
            {
                lineYSet.Add(lineObj.transform);
            }
            lineObj.transform.SetParent(gameBoard.transform);
        }
    }

    /// <summary>
    /// Scales the board by size and the mini-map view by the inverse, so size 2 gives the view 0.5.
    /// It then lets gameManager recheck the map position and moves the clues to the new cell
    /// spacing.
    /// </summary>
    public void SetMapSize(float size)
    {
        gameBoard.transform.localScale = new Vector3(size, size, 1f);
        gameManager.miniMapViewObj.localScale = new Vector3(1f / size, 1f / size, 1f);
        gameManager.MapPosCheck();
        TextPosChange();
    }

    /// <summary>
    /// Re-places clues at cell centers for the current board scale; unlike LineSettingStart,
    /// mapSize here leaves out gameParent's scale. With mapSize 5 and width 10, cellWidth is 0.5
    /// and column 0 sits at -2.25.
    /// </summary>
    public void TextPosChange()
    {
        mapSize = gamePanel.transform.localScale.x * gameBoard.transform.localScale.x;
        float cellWidth = mapSize / width;
        float cellHeight = mapSize / height;
        for (int i = 0; i < width; i++)
        {
            xTextObjSet[i].transform.localPosition = new Vector3(-mapSize / 2f + cellWidth * i + cellWidth / 2f, 0f, 0f);
            int lineIndex = i + 1;
            // A marker sits after every fifth cell except the last edge. Index lineIndex/5-1 maps 5
            // to 0, 10 to 1 and so on.
            if (lineIndex % 5 == 0 && lineIndex != width)
            {
                int markerIndex = lineIndex / 5 - 1;
                xTextLineObjSet[markerIndex].transform.localPosition = new Vector3(-mapSize / 2f + cellWidth * lineIndex, -0.15f, 2.5f);
                // Markers show only while the board's scale differs from exactly 1.
                if (gameBoard.transform.localScale.x == 1f)
                {
                    xTextLineObjSet[markerIndex].SetActive(false);
                }
                else
                {
                    xTextLineObjSet[markerIndex].SetActive(true);
                }
            }
        }
        for (int j = 0; j < height; j++)
        {
            yTextObjSet[j].transform.localPosition = new Vector3(0f, -mapSize / 2f + cellHeight / 2f + cellHeight * j, 0f);
            int lineIndex = j + 1;
            if (lineIndex % 5 == 0 && lineIndex != height)
            {
                int markerIndex = lineIndex / 5 - 1;
                yTextLineObjSet[markerIndex].transform.localPosition = new Vector3(0.15f, -mapSize / 2f + cellHeight * lineIndex, 2.5f);
                if (gameBoard.transform.localScale.x == 1f)
                {
                    yTextLineObjSet[markerIndex].SetActive(false);
                }
                else
                {
                    yTextLineObjSet[markerIndex].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Creates clue objects, fills answer from colorSet and builds the first clue text. Marker
    /// arrays hold (width-1)/5 entries. For example, width 15 gives 2 markers, at 5 and 10.
    /// </summary>
    private void TextSetting(int width, int height)
    {
        mapSize = gamePanel.transform.localScale.x * gameBoard.transform.localScale.x;
        xTextObjSet = new GameObject[width];
        yTextObjSet = new GameObject[height];
        xTextLineObjSet = new GameObject[(width - 1) / 5];
        yTextLineObjSet = new GameObject[(height - 1) / 5];
        float cellWidth = mapSize / width;
        float cellHeight = mapSize / height;
        for (int i = 0; i < width; i++)
        {
            xTextObjSet[i] = Instantiate(xTextObj);
            xTextObjSet[i].transform.SetParent(xTextSet.transform);
            xTextObjSet[i].transform.localPosition = new Vector3(-mapSize / 2f + cellWidth * i + cellWidth / 2f, 0f, 0f);
            // 20 / width is integer division, so width 5 gives 0.085, width 10 gives 0.065 and
            // widths 11 to 20 give 0.055; above 20 the fixed 0.037 applies.
            float textScale = 0.045f + 0.01f * (20 / width);
            if (width > 20)
            {
                textScale = 0.037f;
            }
            xTextObjSet[i].transform.localScale = new Vector3(textScale, textScale, 1f);
            int lineIndex = i + 1;

            if (lineIndex % 5 == 0 && lineIndex != width)
            {
                int markerIndex = lineIndex / 5 - 1;
                xTextLineObjSet[markerIndex] = Instantiate(textLineObj);
                xTextLineObjSet[markerIndex].transform.SetParent(xTextSet.transform);
                xTextLineObjSet[markerIndex].transform.localPosition = new Vector3(-mapSize / 2f + cellWidth * lineIndex, -0.15f, 2f);
                xTextLineObjSet[markerIndex].GetComponent<SpriteRenderer>().sprite = numSpr[markerIndex];
                xTextLineObjSet[markerIndex].SetActive(false);
            }
            for (int j = height - 1; j >= 0; j--)
            {
                // White colorSet entries are blanks; any other color is an answer cell.
                if (colorSet[i, j] != Color.white)
                {
                    answer[i, j] = true;
                }
            }
            // Column i of answer is complete at this point, so its clue can be built at once; rows
            // have to wait until every column is filled.
            AxisXCheck(i);
        }
        for (int k = 0; k < height; k++)
        {
            yTextObjSet[k] = Instantiate(yTextObj);
            yTextObjSet[k].transform.SetParent(yTextSet.transform);
            yTextObjSet[k].transform.localPosition = new Vector3(0f, -mapSize / 2f + cellHeight / 2f + cellHeight * k, 0f);

            float textScale = 0.045f + 0.01f * (20 / height);
            if (height > 20)
            {
                textScale = 0.037f;
            }
            yTextObjSet[k].transform.localScale = new Vector3(textScale, textScale, 1f);
            int lineIndex = k + 1;

            if (lineIndex % 5 == 0 && lineIndex != height)
            {
                int markerIndex = lineIndex / 5 - 1;
                yTextLineObjSet[markerIndex] = Instantiate(textLineObj);
                yTextLineObjSet[markerIndex].transform.SetParent(yTextSet.transform);
                yTextLineObjSet[markerIndex].transform.localPosition = new Vector3(0.15f, -mapSize / 2f + cellHeight * lineIndex, 2f);
                // Row markers count down from the top, so their sprite index is mirrored: the five-row
                // group from the top that holds the row above the marker, (height - lineIndex - 1)/5.
                yTextLineObjSet[markerIndex].GetComponent<SpriteRenderer>().sprite = numSpr[(height - lineIndex - 1) / 5];
                yTextLineObjSet[markerIndex].SetActive(false);
            }
            // All of answer is filled by now, so every row clue is built from the finished grid.
            AxisYCheck(k);
        }
    }

    /// <summary>
    /// Swaps the sprite on the first child of column posX's clue and of row posY's clue, choosing
    /// selectLineSpr or nonSelectLineSpr; if either clue has no child, neither is changed.
    /// </summary>
    public void SelectTextColorChange(int posX, int posY, bool selectColor)
    {
        Sprite sprite = null;

        if (!selectColor)
        {
            sprite = nonSelectLineSpr;
        }
        else
        {
            sprite = selectLineSpr;
        }

        if (xTextObjSet[posX].transform.childCount == 0 || yTextObjSet[posY].transform.childCount == 0)
        {
            return;
        }
        xTextObjSet[posX].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = sprite;
        yTextObjSet[posY].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = sprite;
    }

    /// <summary>
    /// Each pass sets xTextSet's x and yTextSet's y to the board's local position times gamePanel's
    /// scale and keeps their other coordinate, so a slide in progress is not undone. A column clue
    /// whose x plus that offset is below -2.5 is hidden, as is a row clue whose y plus offset is
    /// above 2.5. It then waits a frame and starts a fresh copy of itself.
    /// </summary>
    private IEnumerator TextObjMove()
    {
        float xTextSetPosY = xTextSet.transform.localPosition.y;
        float yTextSetPosX = yTextSet.transform.localPosition.x;

        float changeXtextSetXpos = gameBoard.transform.localPosition.x * gamePanel.transform.localScale.x;
        float changeYtextSetYpos = gameBoard.transform.localPosition.y * gamePanel.transform.localScale.y;

        xTextSet.transform.localPosition = new Vector3(changeXtextSetXpos, xTextSetPosY, 0);
        yTextSet.transform.localPosition = new Vector3(yTextSetPosX, changeYtextSetYpos, 0);

        for (int i = 0; i < xTextObjSet.Length; i++)
        {
            if (xTextObjSet[i].transform.localPosition.x + changeXtextSetXpos < -2.5f)
            {
                xTextObjSet[i].SetActive(false);
            }
            else
            {
                xTextObjSet[i].SetActive(true);
            }
        }

        for (int j = 0; j < yTextObjSet.Length; j++)
        {
            if (yTextObjSet[j].transform.localPosition.y + changeYtextSetYpos > 2.5f)
            {
                yTextObjSet[j].SetActive(false);
            }
            else
            {
                yTextObjSet[j].SetActive(true);
            }
        }

        yield return null;

        StartCoroutine(TextObjMove());
    }

    /// <summary>
    /// Toggles the row-clue strip: the first call slides it to x 0.55 and the next slides it back
    /// to 0. Any running slide is stopped first and the flag flips at once, so a call made
    /// mid-slide reverses it from where it is.
    /// </summary>
    public void YTextSetPosChangeStart()
    {
        if (!yTextSetPosChangeOn)
        {
            if (yTextSetPosChange != null)
            {
                StopCoroutine(yTextSetPosChange);
                yTextSetPosChange = null;
            }
            yTextSetPosChange = StartCoroutine(_yTextSetPosUp());
            yTextSetPosChangeOn = true;
        }
        else
        {
            if (yTextSetPosChange != null)
            {
                StopCoroutine(yTextSetPosChange);
                yTextSetPosChange = null;
            }
            yTextSetPosChange = StartCoroutine(_yTextSetPosDown());
            yTextSetPosChangeOn = false;
        }
    }

    /// <summary>
    /// One step moves x by Time.deltaTime*2, about 0.033 at 60 frames a second, waits 0.02 s and
    /// restarts itself, storing the new handle. A step can pass 0.55; the next step then snaps x to
    /// 0.55 and ends.
    /// </summary>
    private IEnumerator _yTextSetPosUp()
    {
        Vector3 yTextSetPos = yTextSet.transform.localPosition;
        if (yTextSetPos.x < 0.55f)
        {
            yTextSet.transform.localPosition = new Vector3(yTextSetPos.x + Time.deltaTime * 2, yTextSetPos.y, yTextSetPos.z);
        }
        else
        {
            yTextSet.transform.localPosition = new Vector3(0.55f, yTextSetPos.y, yTextSetPos.z);
            yTextSetPosChange = null;
            yield break;
        }
        yield return new WaitForSeconds(0.02f);
        yTextSetPosChange = null;
        yTextSetPosChange = StartCoroutine(_yTextSetPosUp());
    }

    /// <summary>
    /// Reverse of _yTextSetPosUp, stepping x back down to 0 the same way.
    /// </summary>
    private IEnumerator _yTextSetPosDown()
    {
        Vector3 yTextSetPos = yTextSet.transform.localPosition;
        if (yTextSetPos.x > 0)
        {
            yTextSet.transform.localPosition = new Vector3(yTextSetPos.x - Time.deltaTime * 2f, yTextSetPos.y, yTextSetPos.z);
        }
        else
        {
            yTextSet.transform.localPosition = new Vector3(0f, yTextSetPos.y, yTextSetPos.z);
            yTextSetPosChange = null;
            yield break;
        }
        yield return new WaitForSeconds(0.02f);
        yTextSetPosChange = null;
        yTextSetPosChange = StartCoroutine(_yTextSetPosDown());
    }

    /// <summary>
    /// Same toggle for the column-clue strip, which slides on y to -0.55 and back to 0.
    /// </summary>
    public void XTextSetPosChangeStart()
    {
        if (!xTextSetPosChangeOn)
        {
            if (xTextSetPosChange != null)
            {
                StopCoroutine(xTextSetPosChange);
                xTextSetPosChange = null;
            }
            xTextSetPosChange = StartCoroutine(_xTextSetPosUp());
            xTextSetPosChangeOn = true;
        }
        else
        {
            if (xTextSetPosChange != null)
            {
                StopCoroutine(xTextSetPosChange);
                xTextSetPosChange = null;
            }
            xTextSetPosChange = StartCoroutine(_xTextSetPosDown());
            xTextSetPosChangeOn = false;
        }
    }

    private IEnumerator _xTextSetPosUp()
    {
        Vector3 xTextSetPos = xTextSet.transform.localPosition;
        if (xTextSetPos.y > -0.55f)
        {
            xTextSet.transform.localPosition = new Vector3(xTextSetPos.x, xTextSetPos.y - Time.deltaTime * 2, xTextSetPos.z);
        }
        else
        {
            xTextSet.transform.localPosition = new Vector3(xTextSetPos.x, -0.55f, xTextSetPos.z);
            xTextSetPosChange = null;
            yield break;
        }
        yield return new WaitForSeconds(0.02f);
        xTextSetPosChange = null;
        xTextSetPosChange = StartCoroutine(_xTextSetPosUp());
    }

    private IEnumerator _xTextSetPosDown()
    {
        Vector3 xTextSetPos = xTextSet.transform.localPosition;
        if (xTextSetPos.y < 0f)
        {
            xTextSet.transform.localPosition = new Vector3(xTextSetPos.x, xTextSetPos.y + Time.deltaTime * 2, xTextSetPos.z);
        }
        else
        {
            xTextSet.transform.localPosition = new Vector3(xTextSetPos.x, 0f, xTextSetPos.z);
            xTextSetPosChange = null;
            yield break;
        }
        yield return new WaitForSeconds(0.02f);
        xTextSetPosChange = null;
        xTextSetPosChange = StartCoroutine(_xTextSetPosDown());
    }

    /// <summary>
    /// Sets only the thin lines' thickness to 640/Screen.height divided by the three parents'
    /// combined scale and keeps their lengths; a 1280-pixel-high screen with a combined scale of 2
    /// gives 0.25.
    /// </summary>
    public void LineSizeSetting()
    {
        float pixelSize = 640f / Screen.height;
        pixelSize /= gameParent.transform.localScale.x * gamePanel.transform.localScale.x * gameBoard.transform.localScale.x;

        for (int i = 0; i < lineXSet.Count; i++)
        {
            lineXSet[i].localScale = new Vector3(lineXSet[i].localScale.x, pixelSize, 0f); ;
        }
        for (int j = 0; j < lineYSet.Count; j++)
        {
            lineYSet[j].localScale = new Vector3(pixelSize, lineYSet[j].localScale.y, 0f); ;
        }
    }
}
