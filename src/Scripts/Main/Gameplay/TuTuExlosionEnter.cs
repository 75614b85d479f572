/*
 * Parameterless handlers that show a background effect and play sound effects 5 and 6.
 */
using UnityEngine;

public class TuTuExlosionEnter : MonoBehaviour
{
	[Header("兔兔進場的背景特效")]
	public GameObject fx;

	void ShowFX()
	{
		fx.SetActive(true);
	}

	void PlayEnterSE()
	{
		AudioPlayer.PlaySE(5);
	}

	void PlayHideSE()
	{
		AudioPlayer.PlaySE(6);
	}
}
