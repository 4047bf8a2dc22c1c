/*
 * Builds the simulation world on start by additively loading a fixed list of scenes beside the
 * current one, in list order, skipping each one already loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExtraSceneLoader : MonoBehaviour                       
{                                                                   
    void Start()                                                    
    {	                                                            
        TryAndLoadScene("Sim Workshop");                            
        TryAndLoadScene("Sim Warehouse");                           
        TryAndLoadScene("Sim GUI");                                 
        TryAndLoadScene("Sim Manual UI");                           
        TryAndLoadScene("Sim Camera 2 UI");                         
        TryAndLoadScene("Sim WorkStateInfo UI");                    
        TryAndLoadScene("Sim PartInfoHint UI");                     
        TryAndLoadScene("Sim SummaryTask UI");                      
        TryAndLoadScene("Sim Crossroad");                           
    }                                                               
                                                                    
    /// <summary>
    /// Loads the named scene additively unless a loaded scene with that name already exists. The
    /// check sees only finished loads, and LoadScene completes on the following frame, so it skips
    /// scenes that were open before Start but would not catch the same name requested twice within
    /// one frame.
    /// </summary>
    private void TryAndLoadScene(string sceneName)                  
    {                                                               
        if (!SceneManager.GetSceneByName(sceneName).isLoaded)       
        {                                                           
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        }                                                           
    }                                                               
}                                                                   
