using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton that shows the LoadingScene before every scene change. Only the first
/// instance survives; later copies destroy themselves.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    [Header("Scenes")]
    [SerializeField] private int loadingSceneIndex = 3;

    private static SceneLoader instance;

    public static SceneLoader Instance { get { return instance; } }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(loadingSceneIndex);
        StartCoroutine(LoadAfterLoadingScene(sceneName));
    }

    /// <summary>
    /// Waits a frame rather than seconds, so it also runs while a pause holds timeScale at 0. The
    /// loading scene comes in at the end of this frame and the named scene one frame later.
    /// </summary>
    private IEnumerator LoadAfterLoadingScene(string sceneName)
    {
        yield return null;
        SceneManager.LoadScene(sceneName);
    }
}
