/*
 * Boots the world with World.Boot or Host.Boot, then checks the DataBase it returns and the
 * PlayerPrefs it leaves. The areas covered are the map table and its language-dependent names,
 * first-run defaults, and the save string's round trip through a reset and a cloud save.
 * Observable effects are read back from PlayerPrefs, the DataBase fields and Debug.lines, which
 * holds every logged line. A malformed save record is checked to throw before anything is stored,
 * and SoundManager is checked to log a music start only when the clip changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DataBaseTests
{
    [Fact]
    public void StartLoadsTheTableThenStartsPlayGamesAndAds()
    {
        DataBase dataBase = World.Boot();

        DataBase.MapData stage = dataBase.mapData["1009"];
        Assert.False(stage.bigMap);
        Assert.Equal(new[] { 10, 10, 0, 10 }, new[] { stage.width, stage.height, stage.xPos, stage.yPos });
        DataBase.MapData bigMap = dataBase.mapData["1902"];
        Assert.True(bigMap.bigMap);
        Assert.Equal(new[] { 20, 20, 20, 0, 10 }, new[] { bigMap.width, bigMap.height, bigMap.xPos, bigMap.yPos, bigMap.size });
        Assert.Equal(new List<int> { 1 }, bigMap.completeDivision);
        Assert.Equal(270, dataBase.mapData.Count);
        // Booting alone must leave the Play Games manager signed in and the ad service started;
        // the latter shows only as its log text in Debug.lines.
        Assert.True(Singleton<GPGSMng>.GetInstance.signedIn);
        Assert.Contains("[AdMob] started", Debug.lines);
    }

    [Theory]
    [InlineData(SystemLanguage.French, "Tortue", "Port")]
    [InlineData(SystemLanguage.German, "Schildkröte", "Hafen")]
    [InlineData(SystemLanguage.Spanish, "Tortuga", "Puerto")]
    [InlineData(SystemLanguage.Korean, "Turtle", "Harbor")]
    public void TheNameColumnFollowsTheLanguage(SystemLanguage language, string stageName, string bigMapName)
    {
        // The Korean case shows that name takes the English column for that language, while the
        // Korean and Japanese texts stay reachable through name_kr and name_ja whatever the
        // language.
        DataBase dataBase = World.Boot(language);

        Assert.Equal(stageName, dataBase.mapData["1009"].name);
        Assert.Equal(bigMapName, dataBase.mapData["1902"].name);
        Assert.Equal("거북이", dataBase.mapData["1009"].name_kr);
        Assert.Equal("港", dataBase.mapData["1902"].name_ja);
    }

    [Fact]
    public void TheFirstRunSetsCoinsAndStartsALaterRunKeepsThem()
    {
        World.Boot();
        Assert.Equal(DataBase.startCoin, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(new[] { 1, 1, 1 }, new[] { PlayerPrefs.GetInt("1_Start"), PlayerPrefs.GetInt("2_Start"), PlayerPrefs.GetInt("3_Start") });

        // Reset wipes PlayerPrefs, so this second start sees only the two keys set next; one frame
        // lets the Starts run.
        PlayerLoop.Reset();
        PlayerPrefs.SetInt("Coin", 3);
        PlayerPrefs.SetInt("2_Start", 2);
        Host.Boot();
        PlayerLoop.Run(1);

        Assert.Equal(3, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(2, PlayerPrefs.GetInt("2_Start"));
        // Coin already existing makes this a later run, so no Start key is written, not even the
        // missing 1_Start, and the set ones keep their values.
        Assert.False(PlayerPrefs.HasKey("1_Start"));
    }

    [Fact]
    public void TheSaveStringCarriesProgressThroughAReset()
    {
        DataBase dataBase = World.Boot();
        // A reset first leaves only the keys set below to be written into the save string.
        dataBase.DataReset();
        var saved = new Dictionary<string, int> { { "1001", 1 }, { "1901_2", 1 }, { "1_Ch2", 1 }, { "1_Clr", 1 }, { "2_Start", 2 }, { "AdOff", 1 } };
        foreach (var pair in saved) PlayerPrefs.SetInt(pair.Key, pair.Value);
        PlayerPrefs.SetInt("Coin", 7);

        string data = dataBase.GameDataToString();
        Singleton<GPGSMng>.GetInstance.SaveToCloud();
        dataBase.DataReset();
        dataBase.StringToGameData(data);

        // SaveToCloud uploads exactly the string GameDataToString builds.
        Assert.Equal(data, Singleton<GPGSMng>.GetInstance.cloudData);
        foreach (var pair in saved) Assert.Equal(pair.Value, PlayerPrefs.GetInt(pair.Key));
        // Every progress key comes back from the string, but Coin does not, so coins are not
        // carried through it.
        Assert.False(PlayerPrefs.HasKey("Coin"));
    }

    [Fact]
    public void ARecordWithoutAValueChangesNothing()
    {
        DataBase dataBase = World.Boot();

        // The second record, 1002, has no value after its key, so the parse throws.
        Assert.ThrowsAny<Exception>(() => dataBase.StringToGameData("1001,1|1002|"));

        // The well-formed 1001 record before it was not stored either, so the whole string is read
        // before any key is written.
        Assert.False(PlayerPrefs.HasKey("1001"));
    }

    [Fact]
    public void PlayBgmLeavesTheClipAlreadyPlayingAlone()
    {
        World.Boot();
        SoundManager sound = Singleton<SoundManager>.GetInstance;

        sound.playBGM(sound.bgm_List_Island);
        sound.playBGM(sound.bgm_List_Island);
        sound.playBGM(sound.bgm_List_Jungle);

        // The repeated Island call logs nothing, so only two music starts appear.
        Assert.Equal(new[] { "[audio] Music plays bgm_List_Island (loop)", "[audio] Music plays bgm_List_Jungle (loop)" }, Debug.lines.FindAll(l => l.Contains("Music")));
    }
}
