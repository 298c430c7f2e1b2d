/*
 * One row of the developer progress list. Its button writes FullProgress to PlayerPrefs under
 * PLAYER_PROGRESS and loads PreGameScene, and does nothing when FullProgress is empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DevelopSceneItem : MonoBehaviour
{
	public Text DataText;
	public Text ProgressText;
	public Text DateText;
	public Button StartGameButton;
	
    public string FullProgress;

	private void Start()
	{
		StartGameButton.onClick.AddListener(StartGame);
	}

	private void StartGame()
	{
		if (!string.IsNullOrEmpty(FullProgress))
		{
			PlayerPrefs.SetString("PLAYER_PROGRESS", FullProgress);
			PlayerPrefs.Save();

			SceneManager.LoadScene("PreGameScene");
		}
	}
}
