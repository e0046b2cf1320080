/*
 * Stores the chosen map in PlayerPrefs as idMap, then loads the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadGame : MonoBehaviour
{
    public void LoadSceneGame(int idMap)
    {
        PlayerPrefs.SetInt("idMap", idMap);
        SceneManager.LoadScene("Game");
    }
}
