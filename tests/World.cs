using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's world is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from an empty world booted as the host boots it.
/// </summary>
static class World
{
    public static DataBase Boot(SystemLanguage language = SystemLanguage.English)
    {
        PlayerLoop.Reset();
        Host.penMode = false;
        Application.systemLanguage = language;
        Host.Boot();
        PlayerLoop.Run(1);
        return Singleton<DataBase>.GetInstance;
    }

    public static void Seconds(float seconds)
    {
        PlayerLoop.Run((int)Math.Round(seconds * 60));
    }

    public static ListManager List(DataBase.MAPLIST map = DataBase.MAPLIST.ISLAND)
    {
        Singleton<DataBase>.GetInstance.curMap = map;
        SceneManager.LoadScene("List");
        Seconds(1);
        return UnityEngine.Object.FindObjectOfType<ListManager>();
    }

    /// <summary>
    /// Draws rows ('#' filled, top row first) into the atlas where the stage (or tile zone of a big
    /// map) lies, then opens it as a stage click does.
    /// </summary>
    public static GameManager Game(string key, int zone, params string[] rows)
    {
        DataBase dataBase = Singleton<DataBase>.GetInstance;
        DataBase.MapData data = dataBase.mapData[key];
        Texture2D atlas = data.bigMap ? dataBase.bigMapAtlas : dataBase.normalMapAtlas;
        int left = data.xPos, top = data.yPos;
        if (data.bigMap)
        {
            left += (zone - 1) % (data.width / data.size) * data.size;
            top += (zone - 1) / (data.width / data.size) * data.size;
        }
        for (int r = 0; r < rows.Length; r++)
        {
            for (int c = 0; c < rows[r].Length; c++)
            {
                if (rows[r][c] == '#') atlas.SetPixel(left + c, atlas.height - 1 - top - r, Color.black);
            }
        }
        dataBase.curStage = key;
        dataBase.curStageData = data;
        dataBase.bigMapZoneNum = zone;
        SceneManager.LoadScene("Game");
        PlayerLoop.Run(3);
        return UnityEngine.Object.FindObjectOfType<GameManager>();
    }
}
