using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game screen controls: shows which of the fill and cross buttons is on, and the pad or the pen
/// for the controller type.
/// </summary>
public class GameUImanager : MonoBehaviour
{
    public GameManager gameManager;

    public Image fillBtnImg;
    public Image crossBtnImg;
    public Sprite fillOnSpr;
    public Sprite fillOffSpr;
    public Sprite crossOnSpr;
    public Sprite crossOffSpr;

    public GameObject padObj;
    public GameObject penObj;

    void Start()
    {
        tileFillImgChange(gameManager.tileFill);
        PadModeSelect();
    }

    public void tileFillImgChange(bool tileFill)
    {
        if (tileFill)
        {
            fillBtnImg.sprite = fillOnSpr;
            crossBtnImg.sprite = crossOffSpr;
        }
        else
        {
            fillBtnImg.sprite = fillOffSpr;
            crossBtnImg.sprite = crossOnSpr;
        }
    }

    public void PadModeSelect()
    {
        padObj.SetActive(gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD);
        penObj.SetActive(gameManager.controllerType == GameManager.CONTROLLERTYPE.PEN);
    }
}
