/*
 * Shop screen where the player spends money on up to five army units. Start loads saved money plus
 * the battle carry-over moneyM, with a floor of 200, and may show an ad. AddList and RemoveList
 * keep armyList, costList and GameController.typeBot in step by index, and UpdateGUI redraws the
 * five slots and the Play button. A rewarded ad grants 100 behind a 60 s cooldown whose start time
 * is saved as timeR.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Store : MonoBehaviour
{
    public Image[] armyImg;
    public Sprite[] armySprite;
    public Button btnPlay;
    public Text moneyTxt;
    public Sprite emptySprite;
    public List<int> armyList = new List<int>();
    private int cost;

    private List<int> costList = new List<int>();
    public int money = 200;
    
    public Button rewBtn;
    public Text rewSeconds;
    
    private float timeRewDelay = 60;
    private float timeRewClicked;

    void Start()
    {
        // The default of −1000 puts the first run well past the 60 s cooldown, so the reward
        // starts out available. A time saved later in an earlier app session counts from now.
        timeRewClicked = Math.Min(PlayerPrefs.GetFloat("timeR", -1000), Time.time);
        if (UnityEngine.Random.Range(0, 3) == 1)
        {
            AdsInit.Instance.Show();
        }
        
        // Saved money plus carried moneyM, raised to 200 if lower: 150 plus 0 becomes 200.
        money = PlayerPrefs.GetInt("money",200);
        money += PlayerPrefs.GetInt("moneyM");
        
        if (money < 200)
        {
            money = 200;
        }
        moneyTxt.text = money.ToString();
    }
    
    public void AddList(int type)
    {
        // Types 0, 1 and 2 cost 100, 250 and 500.
        switch (type)
        {
            case 0:
                cost = 100;
                break;
            case 1:
                cost = 250;
                break;
            case 2:
                cost = 500;
                break;
        }

        // Buys only when affordable and with fewer than five slots used: with 300 money, type 1
        // leaves 50 and a second type 1 is refused.
        if (money >= cost)
        {
            if (armyList.Count < 5)
            {
                money -= cost;
                armyList.Add(type);
                costList.Add(cost);
                GameController.Instance.typeBot.Add(type);
                UpdateGUI();
            }
        }
    }

    private void Update()
    {
        // Refreshes the reward button on every tenth frame only.
        if (Time.frameCount % 10 == 0)
        {
            if (Time.time - timeRewClicked > timeRewDelay)
            {
                if (rewBtn.interactable == false)
                {
                    rewBtn.interactable = true;
                    rewSeconds.text = "+100";
                }
            }
            else
            {
                
                if (rewBtn.interactable == true)
                {
                    rewBtn.interactable = false;
                }
                // Counts down from timeRewDelay. Clicked at 100 s and now at 130 s,
                // this shows "wait 30s".
                rewSeconds.text = "wait " + ((int) (timeRewClicked + timeRewDelay - Time.time)).ToString() + "s";
            }
        }
    }

    /// <summary>
    /// Refunds the exact price paid for slot num and shifts later slots down; an index past the end
    /// is ignored.
    /// </summary>
    public void RemoveList(int num)
    {
        if (armyList.Count > num)
        {
            money += costList[num];
            costList.RemoveAt(num);
            armyList.RemoveAt(num);
            GameController.Instance.typeBot.RemoveAt(num);
            UpdateGUI();
        }
    }
    
    void UpdateGUI()
    {
        int i = 0;
        bool isEmpty = true;
        // Clears all five slots first, since a removal shortens the list and would otherwise leave
        // a stale sprite in the last slot.
        for (int x= 0; x < 5; x++)
        {
            armyImg[x].sprite = emptySprite;
        }
        foreach (int type in armyList)
        {
            isEmpty = false;
            armyImg[i].sprite = armySprite[type];
            i++;
        }

        // Play is enabled only once at least one unit is bought.
        if (isEmpty)
        {
            btnPlay.interactable = false;
        }
        else
        {
            btnPlay.interactable = true;
        }
        moneyTxt.text = money.ToString();
    }

    public void RewardButton()
    {
        // Credits only when ShowReward reports success; money is saved at once and the cooldown
        // starts now.
        if (AdsInit.Instance.ShowReward())
        {
            money += 100;
            PlayerPrefs.SetInt("money", money);
            moneyTxt.text = money.ToString();
            timeRewClicked = Time.time;
            PlayerPrefs.SetFloat("timeR", timeRewClicked);

            rewBtn.interactable = false;
        }
        
    }
}
