/*
 * A persistent singleton that keeps its first instance across scene loads. OnHideUnity pauses the
 * game by setting timeScale to 0 while the game is hidden and restores it to 1 when the game is
 * shown again.
 */
using DG.Tweening;
using UnityEngine;

public class SocialManager : MonoBehaviour
{
	public static SocialManager Instance;

	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	void InitCallback()
	{
	}

	void OnHideUnity(bool isGameShown)
	{
		if (isGameShown)
		{
			Debug.LogError("Resumed game");
			Time.timeScale = 1;
		}
		else
		{
			Debug.LogError("Paused game");
			Time.timeScale = 0;
		}
	}
}
