/*
 * While the panel is active, ClosePanel is registered as the DataBase popup callback and ads are
 * off; ClosePanel undoes both and hides the panel.
 */
using UnityEngine;

public class ExitPanel : MonoBehaviour
{
    void OnEnable()
    {
        Singleton<DataBase>.GetInstance.pupUpDelegate = () =>
        {
            ClosePanel();
        };

		Singleton<GPGSMng>.GetInstance.AdmobOff();
	}
    public void ClosePanel()
    {
        Singleton<DataBase>.GetInstance.pupUpDelegate = null;
		Singleton<GPGSMng>.GetInstance.AdmobOn();
		gameObject.SetActive(false);
    }
	public void ExitGame()
    {
        Application.Quit();
    }
}
