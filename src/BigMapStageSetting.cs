/*
 * Builds the big-map screen for one map key. It first resets the tile buttons, grid lines and
 * marks left from an earlier call, then cuts the map's region out of a shared atlas as the
 * background. It then colors each tile by progress stored in PlayerPrefs. BigMapSettingStart must
 * run before OnClick, because it fills key and mapData, which OnClick hands to DataBase before the
 * game scene loads. When the map key itself exists in PlayerPrefs, every tile is drawn finished.
 * Otherwise each tile is checked on its own, and the map key is written once every tile counts as
 * done.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BigMapStageSetting : MonoBehaviour
{
    /// <summary>
    /// Map key from BigMapSettingStart. It prefixes the per-tile PlayerPrefs keys
    /// "&lt;key&gt;_&lt;n&gt;" and "Save_&lt;key&gt;_&lt;n&gt;".
    /// </summary>
    private string key;
    private DataBase.MapData mapData;

    /// <summary>
    /// Tile n (counted from 1) uses entry n-1, so the array needs at least as many entries as the
    /// tile count worked out in BigMapSettingStart.
    /// </summary>
    public GameObject[] bigMapBtnSet;
    public Image bigMapBgImg;
    public Text mapName;
    public GameObject questionMarkObj;
    public GameObject saveMarkObj;

    public ListManager listManager;

    public RectTransform[] heightLineSet;
    public RectTransform[] widthLineSet;

    public void BigMapSettingStart(string _key)
    {
        if (Singleton<DataBase>.GetInstance == null)
        {
            return;
        }
        
        // Both resets run before the new map is read, so running fades, tile colors and question
        // or save marks from a previous map cannot carry over.
        LineSizeSet();

        MapObjReset();

        mapData = Singleton<DataBase>.GetInstance.mapData[_key];
        key = _key;

        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            mapName.text = mapData.name_kr;
        }
        else if(Application.systemLanguage == SystemLanguage.Japanese)
        {
            mapName.text = mapData.name_ja;
        }
        else
        {
            mapName.text = mapData.name;
        }

        int _atlasHeight = Mathf.FloorToInt(Singleton<DataBase>.GetInstance.bigMapAtlas.height);

        // Converts a yPos counted from the atlas top into texture coordinates, which Sprite.Create
        // counts from the bottom. Example: atlas height 2048, yPos 100, height 512 gives rect y =
        // 2048 - 100 - 512 = 1436.
        Rect _bigMapRect = new Rect(new Vector2(mapData.xPos, _atlasHeight - mapData.yPos - mapData.height), new Vector2(mapData.width, mapData.height));
        bigMapBgImg.sprite = Sprite.Create(Singleton<DataBase>.GetInstance.bigMapAtlas, _bigMapRect, new Vector2(0.5f, 0.5f), 1.0f);

        // Tile count is area divided by square tile area, using integer division. Example: 1024 by
        // 512 with size 256 gives 524288 / 65536 = 8 tiles.
        int _bigMapDivision = (mapData.height * mapData.width) / (mapData.size * mapData.size);

        if (PlayerPrefs.HasKey(key))
        {
            ClearBigMapSetting(_bigMapDivision);
        }
        else
        {
            NonClearBigMapSetting(_bigMapDivision);
        }
    }

    /// <summary>
    /// Finished map: every tile is made fully transparent. Tiles listed in completeDivision stay
    /// non-interactable and the rest stay clickable. The grid lines then fade out over three
    /// seconds.
    /// </summary>
    private void ClearBigMapSetting(int bigMapSize)
    {
        for (int _index = 1; _index <= bigMapSize; _index++)
        {
            bool _isComplete = false;

            for (int _clearIndex = 0; _clearIndex < mapData.completeDivision.Count; _clearIndex++)
            {
                int _clearNum = mapData.completeDivision[_clearIndex];

                if (_index == _clearNum)
                {
                    bigMapBtnSet[_index - 1].GetComponent<Image>().color = new Color(0, 0, 0, 0);
                    bigMapBtnSet[_index - 1].GetComponent<Button>().interactable = false;

                    _isComplete = true;
                    break;
                }
            }

            if (_isComplete)
            {
                continue;
            }

            bigMapBtnSet[_index -1].GetComponent<Image>().color = new Color(0, 0, 0, 0);
            bigMapBtnSet[_index - 1].GetComponent<Button>().interactable = true;
        }

        for (int _line = 0; _line < heightLineSet.Length; _line++)
        {
            heightLineSet[_line].GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 3.0f);
        }

        for (int _line = 0; _line < widthLineSet.Length; _line++)
        {
            widthLineSet[_line].GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 3.0f);
        }
    }

    /// <summary>
    /// Unfinished map: tiles in completeDivision are painted opaque black, locked and counted as
    /// done. Tiles whose "&lt;key&gt;_&lt;n&gt;" key exists turn transparent and count as done.
    /// Every other tile keeps the white color and interactable state set by MapObjReset and gets a
    /// question mark child, plus a save mark if "Save_&lt;key&gt;_&lt;n&gt;" exists.
    /// </summary>
    private void NonClearBigMapSetting(int bigMapSize)
    {
        int _count = 0;

        for (int _index = 1; _index <= bigMapSize; _index++)
        {
            bool _isComplete = false;

            for (int _clearIndex = 0; _clearIndex < mapData.completeDivision.Count; _clearIndex++)
            {
                int _clearNum = mapData.completeDivision[_clearIndex];

                if (_index == _clearNum)
                {
                    bigMapBtnSet[_index - 1].GetComponent<Image>().color = new Color(0, 0, 0, 1);
                    bigMapBtnSet[_index - 1].GetComponent<Button>().interactable = false;
                    _count++;
                    _isComplete = true;
                    break;
                }
            }

            if (_isComplete)
            {
                continue;
            }

            string _stageKey = key + "_" + _index.ToString();
            
            if (PlayerPrefs.HasKey(_stageKey))
            {
                bigMapBtnSet[_index - 1].GetComponent<Image>().color = new Color(0, 0, 0, 0);
                _count++;
            }
            else
            {
                GameObject _questionMark = Instantiate(questionMarkObj);
                _questionMark.transform.SetParent(bigMapBtnSet[_index - 1].transform);
                _questionMark.transform.localPosition = Vector3.zero;
                _questionMark.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                if(PlayerPrefs.HasKey("Save_" + _stageKey))
                {
                    GameObject _save = Instantiate(saveMarkObj);
                    _save.transform.SetParent(bigMapBtnSet[_index - 1].transform);
                    _save.transform.localPosition = Vector3.zero;
                    _save.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
            }
        }

        // Once every tile counts as done, the map key is written so later calls take the
        // ClearBigMapSetting path. The black completeDivision tiles and the lines fade out over
        // three seconds.
        if (_count == bigMapSize)
        {
            PlayerPrefs.SetInt(key, 1);

            for (int _index = 0; _index < mapData.completeDivision.Count; _index++)
            {
                // Uses each entry as a 1-based tile number, so the entries must lie between 1 and
                // the length of bigMapBtnSet.
                int _clearNum = mapData.completeDivision[_index];

                bigMapBtnSet[_clearNum - 1].GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 3.0f);
            }

            for (int _line = 0; _line < heightLineSet.Length; _line++)
            {
                heightLineSet[_line].GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 3.0f);
            }

            for (int _line = 0; _line < widthLineSet.Length; _line++)
            {
                widthLineSet[_line].GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 3.0f);
            }
        }
    }

    private void LineSizeSet()
    {
        // Line thickness scales inversely with screen height. Example: a 1280-pixel-high screen
        // gives 640 / 1280 = 0.5.
        float _thickness = 640.0f / Screen.height;

        for (int _line = 0; _line < heightLineSet.Length; _line++)
        {
            // Killing the tween first stops an unfinished three-second fade from overwriting the
            // gray reset color.
            DOTween.Kill(heightLineSet[_line].GetComponent<Image>());
            heightLineSet[_line].GetComponent<Image>().color = new Color32(125, 125, 125, 255);
            heightLineSet[_line].sizeDelta = new Vector2(_thickness, heightLineSet[_line].sizeDelta.y);
        }

        for (int _line = 0; _line < widthLineSet.Length; _line++)
        {
            DOTween.Kill(widthLineSet[_line].GetComponent<Image>());
            widthLineSet[_line].GetComponent<Image>().color = new Color32(125, 125, 125, 255);
            widthLineSet[_line].sizeDelta = new Vector2(widthLineSet[_line].sizeDelta.x, _thickness);
        }
    }

    /// <summary>
    /// Returns every tile to white, clickable and without tweens, and destroys its child objects,
    /// which removes question and save marks from an earlier call.
    /// </summary>
    private void MapObjReset()
    {
        for (int _reset = 0; _reset < bigMapBtnSet.Length; _reset++)
        {
            bigMapBtnSet[_reset].GetComponent<Button>().interactable = true;
            DOTween.Kill(bigMapBtnSet[_reset].GetComponent<Image>());
            bigMapBtnSet[_reset].GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

            if(bigMapBtnSet[_reset].transform.childCount != 0)
            {
                Transform[] _child = bigMapBtnSet[_reset].GetComponentsInChildren<Transform>();

                // Starts at 1 because GetComponentsInChildren returns the tile's own Transform
                // first. Destroy takes effect at the end of the frame.
                for (int _childNum = 1; _childNum < _child.Length; _childNum++)
                {
                    Destroy(_child[_childNum].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// zoneNum is the tile's zone index that is passed on through bigMapZoneNum.
    /// </summary>
    public void OnClick(int zoneNum)
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

        // The game scene reads the stage from these DataBase fields, so this click is only
        // meaningful after BigMapSettingStart has set key and mapData.
        Singleton<DataBase>.GetInstance.curStage = key;
        Singleton<DataBase>.GetInstance.curStageData = mapData;
        Singleton<DataBase>.GetInstance.bigMapZoneNum = zoneNum;
        listManager.GoGameScene();
    }
}
