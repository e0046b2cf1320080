/*
 * Singleton set in Awake that drives the battle's win, lose and pause screens by swapping the main
 * and pause canvases. Win, Lose and Pause write PlayerPrefs money from
 * GameController.moneyInBattle, which Store.Start reads back. Pause, Resume, Restart and
 * ReturnShop manage Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
    public Canvas mainCanvas;
    public Canvas pauseCanvas;

    public GameObject rewardBtn;
    public GameObject pausePanel;
    public GameObject winPanel;
    public GameObject losePanel;

    public Text rewardTxt;
    private static UIController instance;

    public static UIController Instance
    {
        get { return instance; }
    }

    private void Awake()
    { 
        instance = this;
    }

    public void SwitchCanvas()
    {
        mainCanvas.enabled = !mainCanvas.enabled;
        pauseCanvas.enabled = !pauseCanvas.enabled;
    }

    public void Win()
    {
        // Win pays battle money plus 200: 150 earned shows +350.
        PlayerPrefs.SetInt("money", GameController.Instance.moneyInBattle + 200);
        SwitchCanvas();
        winPanel.SetActive(true);
        rewardTxt.text = "+" + PlayerPrefs.GetInt("money").ToString();

    }

    public void RewardButton()
    {
        if (AdsInit.Instance.ShowReward())
        {
            
            // The rewarded ad doubles the win payout, so 150 earned becomes (150 + 200) × 2 = 700.
            PlayerPrefs.SetInt("money", (GameController.Instance.moneyInBattle + 200) * 2);
            PlayerPrefs.Save();
            rewardBtn.SetActive(false);
            rewardTxt.text = "+" + PlayerPrefs.GetInt("money").ToString();
        }
    }

    public void Lose()
    {
        // Lose pays battle money plus 100, with no panel text set.
        PlayerPrefs.SetInt("money", GameController.Instance.moneyInBattle + 100);
        SwitchCanvas();
        losePanel.SetActive(true);
    }

    public void Restart()
    {
        GameController.Instance.botArmy.RemoveRange(0, GameController.Instance.botArmy.Count);
        GameController.Instance.playerArmy.RemoveRange(0, GameController.Instance.playerArmy.Count);

        GameController.Instance.moneyInBattle = 0;
        // Back to 1 because Pause sets it to 0.
        Time.timeScale = 1;
        SceneManager.LoadScene("Game");
    }

    public void ReturnShop()
    {
        SceneManager.LoadScene("Shop");    
        Destroy(GameController.Instance.gameObject);
        Time.timeScale = 1;
    }
    
    public void Pause()
    {
        PlayerPrefs.SetInt("money", GameController.Instance.moneyInBattle);
        SwitchCanvas();
        pausePanel.SetActive(true);
        // Freezes scaled time, which also halts WaitForSeconds cooldowns and FixedUpdate movement
        // until Resume.
        Time.timeScale = 0;
    }
    
    public void Resume()
    {
        SwitchCanvas();
        pausePanel.SetActive(false);
        Time.timeScale = 1;
    }
    
}
