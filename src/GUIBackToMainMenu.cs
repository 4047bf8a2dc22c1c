/*
 * Button handler that returns to the main menu by loading the Menu scene in single mode, which
 * closes every scene currently open, additive ones included.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIBackToMainMenu : MonoBehaviour
{
    public void UIClickBackToMainMenu()                                             
	{                                                                               
		SceneManager.LoadScene("Menu");                              
	}                                                                               
}                                                                      
