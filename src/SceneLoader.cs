/*
 * Shows the loading screen and waits, in unscaled time, for the delay that the screen returns.
 * Then it replaces the current scene asynchronously by build index.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : Singleton<SceneLoader>
{
    public float PreviousLoadingWaitTime;

    public void LoadScene(int sceneId)
    {
        PreviousLoadingWaitTime = Singleton<LoadingUiHandler>.Instance.Show();
        StartCoroutine(LoadSceneWait(sceneId, PreviousLoadingWaitTime));
    }

    private IEnumerator LoadSceneWait(int sceneId, float waitTime)
    {
        // Realtime waiting means a timeScale of zero cannot stall the scene change.
        yield return new WaitForSecondsRealtime(waitTime);

        SceneManager.LoadSceneAsync(sceneId, LoadSceneMode.Single);
    }
}
