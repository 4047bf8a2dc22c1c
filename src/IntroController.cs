using UnityEngine;
using UnityEngine.SceneManagement;

/**
 * Kontoler sceny Intro.
 * Obsługuje przycisk start.
 */
public class IntroController : MonoBehaviour 
{
	public void UIClickStart()
	{
		// A single-mode load replaces the intro with the menu scene.
		SceneManager.LoadScene("Menu");	
	}

	public void UIClickExit()
	{
		// Has no effect when running in the editor.
		Application.Quit();
	}
}
