/*
 * At start, initialises the SDK on Android, passing the SDK's own Init as the callback, and shows
 * a fake loading screen. The loading screen receives UnloadLevel as its callback; that method
 * unloads the scene named in levelName, frees unused assets and hides the screen.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.LoadingScreen;

public class StartFakeLoading : MonoBehaviour
{

    public string levelName = "FakeLoading";

    private void Start()
    {
        SingleData<UnityCallSDK>.Instance.InitAndroid(SingleData<UnityCallSDK>.Instance.Init);
        Singleton<LoadingScreen>.Instance.LoadFake(UnloadLevel, true);
    }

    void UnloadLevel()
    {
        Debug.Log("StartFakeLoading - UnLoadLevel");
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(levelName);
        Resources.UnloadUnusedAssets();
        Singleton<LoadingScreen>.Instance.HideLoadingScreen();
    }
}
