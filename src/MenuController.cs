/*
 * Loads scenes by name. Going to SelectMap carries the store's money in PlayerPrefs moneyM, which
 * Store.Start adds; any other scene resets moneyM to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public GameObject loadText;
    
    public Store store;
    
    public void LoadSceneName(string name)
    {
        if (name == "SelectMap")
        {
            PlayerPrefs.SetInt("moneyM", store.money);
        }
        else
        {
            PlayerPrefs.SetInt("moneyM", 0);
        }
        SceneManager.LoadScene(name);
    }
    public void ShowText()
    {
        loadText.SetActive(true);
    }
}
