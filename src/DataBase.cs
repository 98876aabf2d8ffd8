/*
 * Holds shared game state as a singleton: the current map, chapter and stage, tuning constants,
 * map metadata and the registered CoinView. Start seeds first-run PlayerPrefs, sets frame settings
 * and loads map metadata from an XML resource into mapData. On the next frame it calls GPGSMng's
 * initialize, login and AdmobStart in that order. GameDataToString gathers selected PlayerPrefs
 * keys into parseData, and DataBoxing joins them into a "key,value|" string; StringToGameData
 * parses such a string and writes each pair back to PlayerPrefs. Each of these calls rebuilds the
 * shared data and parseData fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.UI;

public class DataBase : Singleton<DataBase>
{
    public enum MAPLIST
    {
        ISLAND = 1,
        JUNGLE = 2,
        SOUTHPOLE = 3,
    }

    //Chapter
    public MAPLIST curMap = MAPLIST.ISLAND;
    public int curChapter = 1;
    public string curStage = "1001";
    public bool mainTutorialOn = true;
    public const int normalMapUnlockCoin = 1;
    public const int bigMapUnlockCoin = 5;

    //FirstInit
    public const int startCoin = 35;

    //---
    //Coin Free
    //---
    public const int adActiveTime = 3;
    public const int adViewCoin = 5;
    /// <summary>
    /// 60 * 9 gives 540.
    /// </summary>
    public int adTimeCount = 60 * 9;

    //IAP
    public const int addCoin1 = 40;
    public const int addCoin2 = 120;
    public const int addCoin3 = 350;

    //Rate us
    public const int firstRatePopupOnNum = 30;
    public const int secondRatePopupOnNum = 250;

    //-------------------Ad fake----------------
    public const int adViewMinTime = 60;
    /// <summary>
    /// 60 * 10 gives 600.
    /// </summary>
    public const int adViewMaxTime = 60 * 10;
    public const int adViewMinClearCount = 4;
    public const int adViewMaxClearCount = 4;
    public int adClearCount = 0;
    //------------------------------------------

    //SaveData
    string data;
    /// <summary>
    /// Scratch map of key to value that is rebuilt by both the save and restore paths.
    /// Dictionary.Add throws on a repeated key.
    /// </summary>
    Dictionary<string, int> parseData;

    /// <summary>
    /// Filled only by XmlMapFileLoad and keyed by each img node's "key" attribute. GameDataToString
    /// reads it, so it must be loaded before a save string is built.
    /// </summary>
    public Dictionary<string, MapData> mapData;

    public MapData curStageData;
    public bool   stagePanelOn = false;
    public string[] curChapterNormalKeyArr;
    public string   curChapterBigmapKey;
    public int bigMapZoneNum = 0;

    public Texture2D normalMapAtlas;
    public Texture2D bigMapAtlas;
    public CoinView coinView;

    //UiMng
    public GameObject curUiObj;

    public bool listFadeInEffectOn = false;

    public delegate void popupOnDelegate();
    /// <summary>
    /// InAppShop stores its ClosePanel here while open and clears it once the close animation ends.
    /// </summary>
    public popupOnDelegate pupUpDelegate;

    /// <summary>
    /// List numbers 1 to maxList and chapter numbers 1 to maxChapter form the "_Start", "_Clr" and
    /// "_Ch" PlayerPrefs keys that are seeded and saved below.
    /// </summary>
    static int maxList = 3;
    static int maxChapter = 10;

    IEnumerator Start()
    {
        // Reset to 0 on every launch.
        PlayerPrefs.SetInt("ReturnMain", 0);
        // First run: the starting coins, and each map's first-touch hint ("<map>_Start" = 1).
        if (!PlayerPrefs.HasKey("Coin"))
        {
            // The absence of "Coin" marks a first run. After DataReset deletes every key, the next
            // Start seeds startCoin and the "_Start" flags again.
            PlayerPrefs.SetInt("Coin", startCoin);
            for (int i = 1; i <= maxList; i++)
            {
                PlayerPrefs.SetInt(i.ToString() + "_Start", 1);
            }
        }
        // -1 is Unity's SleepTimeout.NeverSleep. vSyncCount must be 0 for targetFrameRate to take
        // effect.
        Screen.sleepTimeout = -1;
        QualitySettings.vSyncCount = 0;  //fps 조정
        Application.targetFrameRate = 60; //fps 조정

        XmlMapFileLoad();
        // The XML loads synchronously before this yield, so mapData is ready before the GPGSMng
        // calls on the next frame.
        yield return null;

        Singleton<GPGSMng>.GetInstance.InitializeGPGS();
        Singleton<GPGSMng>.GetInstance.LoginGPGS();
        Singleton<GPGSMng>.GetInstance.AdmobStart();
    }

    void XmlMapFileLoad()
    {
        //Mapdata
        mapData = null;
        mapData = new Dictionary<string, MapData>();

        string name, name_kr, name_ja;
        int width = 0, height = 0, xPos = 0, yPos = 0, size = 0;
        List<int> division = new List<int>();

        TextAsset mapDataAsset = Resources.Load("Xml/imgInfo", typeof(TextAsset)) as TextAsset;
        XmlDocument xmlDoc = new XmlDocument(); //xml 문서 선언
        // With no resolver, LoadXml fetches no external DTDs or entities.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(mapDataAsset.ToString()); //xml문서에 파일이름을 넣는다
        XmlElement xmlRoot = xmlDoc["data"];//로드된 xml문서의 루트노드지정

        XmlNodeList nodeListNormal = xmlRoot.GetElementsByTagName("img_atlas");
        for (int i = 0; i < nodeListNormal.Count; i++)
        {
            XmlNode aNode = nodeListNormal[i];
            string atlasCode = aNode.Attributes["atlasCode"].Value;

            // Only atlasCode "2" (normal maps) and "3" (big maps) are read; other atlases are
            // skipped.
            if (atlasCode == "2")
            {
                XmlNodeList innerNodeList = aNode.ChildNodes;
                for (int y = 0; y < innerNodeList.Count; y++)
                {
                    XmlNode innerNode = innerNodeList[y];
                    // Only element children named "img" are read here. Under atlas "3" every child
                    // is read, so each child there must be an element with all of the listed
                    // attributes.
                    if(innerNode.LocalName == "img")
                    {
                        string key = innerNode.Attributes["key"].Value;
                        // The display name is picked from the system language: name_fr, name_de or
                        // name_es for French, German or Spanish, otherwise "name". name_kr and
                        // name_ja are always stored too.
                        if (Application.systemLanguage == SystemLanguage.French)
                            name = innerNode.Attributes["name_fr"].Value;
                        else if (Application.systemLanguage == SystemLanguage.German)
                            name = innerNode.Attributes["name_de"].Value;
                        else if (Application.systemLanguage == SystemLanguage.Spanish)
                            name = innerNode.Attributes["name_es"].Value;
                        else
                            name = innerNode.Attributes["name"].Value;
                        name_kr = innerNode.Attributes["name_kr"].Value;
                        name_ja = innerNode.Attributes["name_ja"].Value;
                        width = int.Parse(innerNode.Attributes["w"].Value);
                        height = int.Parse(innerNode.Attributes["h"].Value);
                        xPos = int.Parse(innerNode.Attributes["x"].Value);
                        yPos = int.Parse(innerNode.Attributes["y"].Value);
                        size = 0;

                        // A key already in mapData makes Add throw, which stops the whole load.
                        // Normal maps get size 0 and a null division list.
                        mapData.Add(key, new MapData(false, name, name_kr, name_ja, width, height, xPos, yPos, size, null));
                    }
                }
            }
            else if (atlasCode == "3")//bigMapLoad
            {
                XmlNodeList innerNodeList = aNode.ChildNodes;
                for (int y = 0; y < innerNodeList.Count; y++)
                {
                    XmlNode innerNode = innerNodeList[y];
                    string key = innerNode.Attributes["key"].Value;
                    if (Application.systemLanguage == SystemLanguage.French)
                        name = innerNode.Attributes["name_fr"].Value;
                    else if (Application.systemLanguage == SystemLanguage.German)
                        name = innerNode.Attributes["name_de"].Value;
                    else if (Application.systemLanguage == SystemLanguage.Spanish)
                        name = innerNode.Attributes["name_es"].Value;
                    else
                        name = innerNode.Attributes["name"].Value;
                    name_kr = innerNode.Attributes["name_kr"].Value;
                    name_ja = innerNode.Attributes["name_ja"].Value;
                    width = int.Parse(innerNode.Attributes["w"].Value);
                    height = int.Parse(innerNode.Attributes["h"].Value);
                    xPos = int.Parse(innerNode.Attributes["x"].Value);
                    yPos = int.Parse(innerNode.Attributes["y"].Value);
                    size = int.Parse(innerNode.Attributes["size"].Value);

                    // Splits a comma list into ints, for example "3,5,9" to [3, 5, 9]. An empty
                    // attribute yields an empty list. A trailing comma leaves divisionStr null at
                    // the last character, so int.Parse throws.
                    string divisionData = innerNode.Attributes["completeDivision"].Value;
                    string divisionStr = null;

                    division = new List<int>();

                    for (int x = 0; x < divisionData.Length; x++)
                    {
                        if (divisionData[x] != ',')
                        {
                            divisionStr += divisionData[x];
                        }
                        else
                        {
                            division.Add(int.Parse(divisionStr));
                            divisionStr = null;
                        }

                        if (x == divisionData.Length - 1)
                        {
                            division.Add(int.Parse(divisionStr));
                            divisionStr = null;
                        }
                    }
                    // Big maps carry size and the parsed division list. GameDataToString divides
                    // by size, so it must not be 0 here.
                    mapData.Add(key, new MapData(true, name, name_kr, name_ja, width, height, xPos, yPos, size, division));
                }
            }
        }
    }
    
    /// <summary>
    /// Per-map metadata from imgInfo. The constructor replaces the initialized completeDivision, so
    /// normal maps end up with null there.
    /// </summary>
    public class MapData
    {
        public bool bigMap;
        public string name;
        public string name_kr;
        public string name_ja;
        public int width;
        public int height;
        public int xPos;
        public int yPos;
        public int size;
        public List<int> completeDivision = new List<int>();
        
        public MapData(bool _bigMap, string _name, string _name_kr, string _name_ja, int _width, int _height, int _xPos, int _yPos, int _size, List<int> _division)
        {
            bigMap = _bigMap;
            name = _name;
            name_kr = _name_kr;
            name_ja = _name_ja;
            width = _width;
            height = _height;
            xPos = _xPos;
            yPos = _yPos;
            size = _size;
            this.completeDivision = _division;
        }
    }

    /// <summary>
    /// Parses "key,value|key,value|"; for example "Coin,35|AdOff,1|" sets Coin to 35 and AdOff to
    /// 1. A null input returns without touching PlayerPrefs. Text after the last '|' is ignored.
    /// Keys missing from the string keep their current PlayerPrefs values.
    /// </summary>
    public void StringToGameData(string _data)
    {
        data = _data;
        if (data == null)
        {
            print("data is Empty");
            return;
        }
        bool dataStart = false;
        string KeyStr = null, ValueStr = null;
        parseData = null;
        parseData = new Dictionary<string, int>();
        for (int i = 0; i < data.Length; i++)
        {
            if (data[i] != '|')
            {
                if (data[i] == ',')
                {
                    // The first comma in a record switches from collecting the key to collecting
                    // the value.
                    dataStart = true;
                }
                else
                {
                    if (!dataStart)
                        KeyStr = KeyStr + data[i];
                    else
                        ValueStr = ValueStr + data[i];
                }
            }
            else
            {
                // A record with no value throws on the parse, and so does a repeated key on the Add,
                // before anything has been written.
                parseData.Add(KeyStr, int.Parse(ValueStr));


                // Resets the accumulators so the next record starts empty.
                dataStart = false;
                KeyStr = null;
                ValueStr = null;
                continue;
            }
        };

        string[] key = new string[parseData.Count];
        int[] value = new int[parseData.Count];
        parseData.Keys.CopyTo(key, 0);
        parseData.Values.CopyTo(value, 0);

        for (int i = 0; i < parseData.Count; i++)
        {
            // Writes happen only after the whole string has parsed, so a bad record leaves
            // PlayerPrefs unchanged.
            PlayerPrefs.SetInt(key[i], value[i]);
        }

        // Flushes the written values to disk.
        PlayerPrefs.Save();
    }

    public void DataReset()
    {
        // Clears every key, including "Coin", so the next DataBase.Start runs the first-run
        // branch.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Builds the save string from PlayerPrefs. Map unlock and division keys are saved as 1
    /// whenever they exist. Chapter, clear and start keys keep their stored values. "AdOff" is
    /// saved as 1. "Coin" is not among the collected keys.
    /// </summary>
    public string GameDataToString()
    {
        parseData = null;
        parseData = new Dictionary<string, int>();
        data = null;

        string[] mapKey = new string[mapData.Count];
        MapData[] mapValue = new MapData[mapData.Count];

        mapData.Keys.CopyTo(mapKey, 0);
        mapData.Values.CopyTo(mapValue, 0);

        for (int i = 0; i < mapData.Count; i++)
        {
            if (!mapValue[i].bigMap)
            {
                if (PlayerPrefs.HasKey(mapKey[i]))
                {
                    parseData.Add(mapKey[i], 1);
                }
            }
            else
            {
                //division size
                if (PlayerPrefs.HasKey(mapKey[i]))
                {
                    parseData.Add(mapKey[i], 1);
                }
                // Number of division keys to check, for example 400 * 300 / 20000 = 6, which
                // checks key_1 through key_6.
                int divNum = (mapValue[i].height * mapValue[i].width) / mapValue[i].size;

                for (int z = 1; z <= divNum; z++)
                {
                    string divisionKey = mapKey[i] + "_" + z.ToString(); 
                    if (PlayerPrefs.HasKey(divisionKey))
                    {
                        parseData.Add(divisionKey, 1);
                    }
                }
            }
        }

        //List 1/2/3
        for (int x = 1; x <= maxList; x++)
        {
            //chapter Unlock
            for (int y = 1; y <= maxChapter; y++)
            { 
                // Forms keys "1_Ch1" through "3_Ch10".
                string strChapter = x.ToString() + "_Ch" + y.ToString();
                if (PlayerPrefs.HasKey(strChapter))
                {
                    parseData.Add(strChapter, PlayerPrefs.GetInt(strChapter));
                }
            }
        }

        for (int i = 0; i < maxList; i++)
        {
            int listLv = i + 1;
            //ClearData
            string strClear = listLv.ToString() + "_Clr";
            if (PlayerPrefs.HasKey(strClear))
            {
                parseData.Add(strClear, PlayerPrefs.GetInt(strClear));
            }
            //StartData
            string strStart = listLv.ToString() + "_Start";
            if (PlayerPrefs.HasKey(strStart))
            {
                parseData.Add(strStart, PlayerPrefs.GetInt(strStart));
            }
        }

        if (PlayerPrefs.HasKey("AdOff"))
        {
            parseData.Add("AdOff", 1);
        }

        // DataBoxing writes its result into data, so it must run before data is returned.
        DataBoxing();

        return data;
    }

    /// <summary>
    /// Joins parseData in dictionary order, for example {"1_Clr": 2, "AdOff": 1} becomes
    /// "1_Clr,2|AdOff,1|". With no entries data stays null, and StringToGameData returns early on
    /// null.
    /// </summary>
    void DataBoxing()
    {
        data = null;
        string[] key = new string[parseData.Count];
        int[] value = new int[parseData.Count];

        parseData.Keys.CopyTo(key, 0);
        parseData.Values.CopyTo(value, 0);

        for (int i = 0; i < parseData.Count; i++)
        {
            data += key[i] + "," + value[i].ToString() + "|";
        }

    }
}
