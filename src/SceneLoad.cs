/*
 * Starts loading NextScene in the background at startup and holds it inactive until GoNextScene
 * lets it switch scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoad : MonoBehaviour
{
    AsyncOperation nextSceneAsyncFunc;

    void Start()
    {
        nextSceneAsyncFunc = SceneManager.LoadSceneAsync("NextScene");
        nextSceneAsyncFunc.allowSceneActivation = false;
    }

    //next scene 로딩용
    void GoNextScene()
    {
        nextSceneAsyncFunc.allowSceneActivation = true;
    }
}
