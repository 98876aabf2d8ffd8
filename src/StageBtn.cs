/*
 * Shows one stage button in one of two states, depending on whether PlayerPrefs holds the map key.
 * When the key is present it shows the localized name and a sprite cut from the shared map atlas.
 * When it is absent it shows a plain button, plus a save marker if a "Save_" entry exists.
 * BtnSetting must run before OnClick or UnlockStage, because it fills in the mapKey and mapData
 * that they copy into DataBase before the scene change.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageBtn : MonoBehaviour
{
    public ListManager listManager;
    public GameObject nameBoard;
    public Text imageName;
    public Image btnImg;
    public Image saveImg;
    public Image clrImg;
    public DataBase.MapData mapData;

    string mapKey;

    public void BtnSetting(string key)
    {
        mapData = Singleton<DataBase>.GetInstance.mapData[key];
        mapKey = key;

        if (PlayerPrefs.HasKey(key))
        {
            nameBoard.SetActive(true);

            if (Application.systemLanguage == SystemLanguage.Korean)
                imageName.text = mapData.name_kr;
            else if (Application.systemLanguage == SystemLanguage.Japanese)
                imageName.text = mapData.name_ja;
            else
                imageName.text = mapData.name;

            saveImg.enabled = false;

            btnImg.enabled = true;
            // The button image stays enabled but fully transparent, so it still takes clicks while
            // the cleared picture shows through.
            btnImg.color = new Color(0, 0, 0, 0);
            clrImg.enabled = true;
            int atlasHeight = Mathf.FloorToInt(Singleton<DataBase>.GetInstance.normalMapAtlas.height);
            // Texture rects count y from the bottom, while yPos is read as distance from the top;
            // with atlas height 1024, yPos 100 and height 200, the rect starts at y 724.
            Rect rect = new Rect(new Vector2(mapData.xPos, atlasHeight - mapData.yPos - mapData.height), new Vector2(mapData.width, mapData.height));
            clrImg.sprite = Sprite.Create(Singleton<DataBase>.GetInstance.normalMapAtlas, rect, new Vector2(0.5f, 0.5f), 1f);
        }
        else
        {
            imageName.text = string.Empty;
            nameBoard.SetActive(false);

            string saveKey = "Save_" + key;

            if (PlayerPrefs.HasKey(saveKey))
                saveImg.enabled = true;
            else
                saveImg.enabled = false;

            btnImg.enabled = true;
            btnImg.color = new Color(1, 1, 1, 1);
            clrImg.enabled = false;
        }
    }

    /// <summary>
    /// Same hand-off as UnlockStage, but it plays the click sound first.
    /// </summary>
    public void OnClick()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        Singleton<DataBase>.GetInstance.curStage = mapKey;
        Singleton<DataBase>.GetInstance.curStageData = mapData;
        Singleton<DataBase>.GetInstance.bigMapZoneNum = 0;
        listManager.GoGameScene();
        
    }

    public void UnlockStage()
    {
        Singleton<DataBase>.GetInstance.curStage = mapKey;
        Singleton<DataBase>.GetInstance.curStageData = mapData;
        Singleton<DataBase>.GetInstance.bigMapZoneNum = 0;
        listManager.GoGameScene();
    }
}
