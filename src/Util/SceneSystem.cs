/*
 * Static helpers over SceneManager that load a scene by name or reload the active one by build
 * index.
 */
using UnityEngine.SceneManagement;

public class SceneSystem
{
	public static void SwitchScene(string sceneName)
	{
		SceneManager.LoadScene(sceneName);
	}

	public static void ReloadCurrentScene()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}
}
