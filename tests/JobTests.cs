/*
 * Runs the game without a screen through its text command console and checks the shop, menu and
 * battle rules against what it reports. Do sends commands such as call, wait and axis to
 * Program.Run and fails on any reply, while Show and Number read values back. Shop and Battle set
 * up the usual starting states: Shop seeds the saved money and loads the shop scene, and Battle
 * buys tanks there and then opens a map through the menu. xUnit makes a new instance for each
 * test, so the constructor restarts the game before every test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of ../shared/jobs.md, then the rules that they rest on. Each starts the game
/// afresh and plays it through the start's commands.
/// </summary>
public class JobTests
{
    public JobTests()
    {
        Program.Start();
    }

    /// <summary>
    /// A null reply means the command was carried out. Any text is an error message, as
    /// ACommandThatCannotBeCarriedOutSaysWhy shows, and it fails the test at that command.
    /// </summary>
    static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Assert.Null(Program.Run(line));
        }
    }

    /// <summary>
    /// The reply echoes the path and three more characters before the value. For "show
    /// Store.money", whose path has 11 characters, the value starts at index 14.
    /// </summary>
    static string Show(string path) => Program.Run("show " + path).Substring(path.Length + 3);
    /// <summary>
    /// Reads the raw object rather than its text and converts it to float, so checks can use ranges
    /// and tolerances.
    /// </summary>
    static float Number(string path) => Convert.ToSingle(Program.Show(path));

    static void Shop(int money)
    {
        // The shop reads the saved money when it loads, so it is set before LoadScene.
        PlayerPrefs.SetInt("money", money);
        SceneManager.LoadScene("Shop");
        // Lets the loaded scene run a short stretch of game time before the test reads it.
        Do("wait 0.04");
    }

    static void Battle(int map, params int[] tanks)
    {
        Shop(2000);
        // Each type buys one tank into the next slot, in order.
        Do(tanks.Select(type => "call Store.AddList " + type).ToArray());
        Do("call MenuController.LoadSceneName SelectMap", "call LoadGame.LoadSceneGame " + map);
    }

    static ArmyHealth Health(string tank) => ((GameObject)Program.Show(tank)).GetComponent<ArmyHealth>();

    /// <summary>
    /// 300 saved plus 50 carried shows 350. 50 plus 20 is 70, which the shop raises to 200.
    /// </summary>
    [Theory]
    [InlineData(300, 50, "350")]
    [InlineData(50, 20, "200")]
    public void ShopBalanceIsSavedMoneyPlusCarryOverNeverBelow200(int money, int carried, string shown)
    {
        PlayerPrefs.SetInt("moneyM", carried);
        Shop(money);
        Assert.Equal(shown, Show("Store.moneyTxt.text"));
    }

    [Fact]
    public void ShopShowsAnInterstitialOneTimeInThree()
    {
        // Interstitials show up only as console text, so the test captures Console.Out and counts
        // them.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        for (int i = 0; i < 60; i++)
        {
            Do("call MenuController.LoadSceneName Shop");
        }
        Console.SetOut(console);
        // Split gives one more piece than there are matches. One in three of 60 loads is 20, and
        // the range 12 to 28 leaves room for chance.
        Assert.InRange(output.ToString().Split("ad: video").Length - 1, 12, 28);
    }

    [Fact]
    public void BuyingPaysThePriceAndFillsTheNextSlot()
    {
        Shop(2000);
        Do("call Store.AddList 0", "call Store.AddList 1", "call Store.AddList 2");
        // 2000 less 850: type 0 costs 100 and type 1 costs 250, as the refused and pause tests
        // show, which leaves 500 for type 2.
        Assert.Equal("1150", Show("Store.moneyTxt.text"));
        Assert.Equal("Tank2", Show("Slot2.Image.sprite"));
        Assert.Equal("True", Show("Play.Button.interactable"));
        Assert.Equal("[0, 1, 2]", Show("GameController.typeBot"));
    }

    [Fact]
    public void BuyingIsRefusedWhenMoneyIsShortOrTheArmyIsFull()
    {
        // The fresh shop shows 200, less than the 250 that type 1 costs, so this buy is refused.
        Do("call Store.AddList 1");
        Assert.Equal("200", Show("Store.moneyTxt.text"));
        Assert.Equal("False", Show("Play.Button.interactable"));
        Shop(1000);
        // Six buys of 100 from 1000: five fill the army and leave 500, and the sixth is refused.
        Do(Enumerable.Repeat("call Store.AddList 0", 6).ToArray());
        Assert.Equal("[0, 0, 0, 0, 0]", Show("GameController.typeBot"));
        Assert.Equal("500", Show("Store.money"));
    }

    [Fact]
    public void SellingRefundsTheSlotAndMovesLaterSlotsUp()
    {
        Shop(2000);
        // Removing slot 0 refunds its type 0 tank: 1150 + 100 = 1250. Types 1 and 2 move up to
        // slots 0 and 1.
        Do("call Store.AddList 0", "call Store.AddList 1", "call Store.AddList 2", "call Store.RemoveList 0");
        Assert.Equal("1250", Show("Store.moneyTxt.text"));
        Assert.Equal("Tank2 Empty", Show("Slot1.Image.sprite") + " " + Show("Slot2.Image.sprite"));
        Assert.Equal("[1, 2]", Show("GameController.typeBot"));
        // Only slots 0 and 1 are filled now, so removing slot 2 changes nothing and refunds
        // nothing.
        Do("call Store.RemoveList 2");
        Assert.Equal("1250", Show("Store.money"));
        Do("call Store.RemoveList 1", "call Store.RemoveList 0");
        Assert.Equal("False", Show("Play.Button.interactable"));
    }

    [Fact]
    public void RewardPaysAndCoolsDownForAMinuteEvenAcrossShops()
    {
        // The fresh shop's 200 plus the 100 reward gives 300 saved.
        Do("call Store.RewardButton");
        Assert.Equal(300, PlayerPrefs.GetInt("money"));
        Assert.Equal("False", Show("Reward.Button.interactable"));
        // The cooldown outlasts a reload of the shop. One second later the text reads 59 or 58
        // seconds.
        Do("call MenuController.LoadSceneName Shop", "wait 1");
        Assert.Equal("False", Show("Reward.Button.interactable"));
        Assert.Matches("^wait 5[89]s$", Show("RewardText.Text.text"));
        Do("wait 60");
        Assert.Equal("+100", Show("RewardText.Text.text"));
        Assert.Equal("True", Show("Reward.Button.interactable"));
        // Setting timeR to 1000 before a reload must still bring back the countdown.
        PlayerPrefs.SetFloat("timeR", 1000);
        Do("call MenuController.LoadSceneName Shop", "wait 1");
        Assert.Matches("^wait 5[89]s$", Show("RewardText.Text.text"));
    }

    [Fact]
    public void MenuCarriesTheBalanceOnlyToSelectMap()
    {
        // Buying type 0 leaves 100 of the 200.
        Do("call Store.AddList 0", "call MenuController.ShowText");
        Assert.Equal("True", Show("LoadText.activeSelf"));
        Do("call MenuController.LoadSceneName SelectMap");
        Assert.Equal(100, PlayerPrefs.GetInt("moneyM"));
        // Going back to the shop clears the carried 100, and the 200 floor shows again.
        Do("call MenuController.LoadSceneName Shop");
        Assert.Equal(0, PlayerPrefs.GetInt("moneyM"));
        Assert.Equal("200", Show("Store.moneyTxt.text"));
    }

    [Fact]
    public void Map1StartsItsCameraAndSendsBotsToItsRegion()
    {
        Battle(1);
        Assert.Equal(1, PlayerPrefs.GetInt("idMap"));
        Assert.InRange(Number("MainCamera.transform.position.x"), 35, 42);
        Do("wait 3");
        // Every agent, ally or enemy, gets a destination z inside map 1's region, -500 to -50.
        Assert.All(UnityEngine.Object.FindObjectsOfType<NavMeshAgent>(), agent => Assert.InRange(agent.destination.z, -500, -50));
    }

    [Fact]
    public void BattleStartsWithTheBoughtArmyAndBotsDriveThenFight()
    {
        Battle(0, 0, 2);
        // Types 0 and 2 become Ally0 and Ally2, in the order they were bought.
        Assert.Equal("[Ally0, Ally2]", Show("GameController.playerArmy"));
        Assert.Equal("[Enemy1, Enemy2, Enemy3]", Show("GameController.botArmy"));
        Do("wait 3");
        Assert.InRange(Number("Enemy1.NavMeshAgent.destination.z"), -2000, -1500);
        Assert.InRange(Number("Ally2.NavMeshAgent.destination.z"), -2000, -1500);
        // Bots drive first and start fighting somewhere between 3 and 13 seconds in.
        Assert.Equal("False", Show("Enemy1.Bot.isStarted"));
        Do("wait 10");
        Assert.Equal("True", Show("Enemy1.Bot.isStarted"));
    }

    [Fact]
    public void DrivingRampsSpeedAndSwitchesTheEngineClip()
    {
        Battle(0);
        // After one second of holding move, speed has ramped to about 1.57 and the tank has
        // covered 4 to 8 units along z.
        Do("call MovingPlayer.IsMove true", "wait 1");
        Assert.InRange(Number("PlayerTank.speed"), 1.56f, 1.58f);
        Assert.InRange(Number("Player.transform.position.z"), 4, 8);
        Assert.Equal("Drive", Show("Player.AudioSource.clip"));
        Do("call MovingPlayer.IsMove false", "wait 1");
        Assert.Equal("0", Show("PlayerTank.speed"));
        Assert.Equal("Idle", Show("Player.AudioSource.clip"));
    }

    [Fact]
    public void FiringSendsA20DamageShellEveryDelayWhileHeld()
    {
        Battle(0);
        // Two 20-damage shells land in 0.9 s and take Enemy1 from 60 to 20; 60 is what kills an
        // enemy in the win test.
        Do("call PlayerTank.IsShoot true", "wait 0.9", "call PlayerTank.IsShoot false", "wait 1");
        Assert.Equal(20, Health("Enemy1").health);
    }

    [Fact]
    public void MouseOrbitsTheCameraTurnsTheTankAndAimsTheGun()
    {
        Battle(0);
        // A Mouse X of 1 held for one second orbits about 100 degrees. A Mouse Y of -10 drives
        // rotY to its limit of 40.
        Do("axis Mouse X 1", "axis Mouse Y -10", "wait 1");
        Assert.Equal(100, Number("RotateAround.rotX"), 2);
        Assert.InRange(Number("Player.transform.rotation.eulerAngles.y"), 1, 99);
        Assert.Equal("40", Show("RotateAround.rotY"));
        // A Mouse Y of +10 drives rotY down to its other limit, 0.
        Do("axis Mouse Y 10", "wait 1");
        Assert.Equal("0", Show("RotateAround.rotY"));
        // A short -0.8 nudge on Mouse Y leaves the gun pitched 2 to 8 degrees about x.
        Do("axis Mouse X 0", "axis Mouse Y -0.8", "wait 0.2", "axis Mouse Y 0", "wait 2");
        Assert.InRange(Number("Gun.transform.localRotation.eulerAngles.x"), 2, 8);
        // 960 is the horizontal centre of the camera's 1920-wide screen.
        Assert.Equal(960, Number("Crosshair.transform.position.x"), 0);
    }

    [Fact]
    public void AlliesHuntAndShootTheEnemies()
    {
        Battle(0, 2);
        Do("wait 30");
        // An ally that hunts for 30 seconds has either earned battle money or cut Enemy1 below its
        // full 60.
        Assert.True(GameController.Instance.moneyInBattle > 0 || Health("Enemy1").health < 60);
    }

    [Fact]
    public void EnemiesShootThePlayerOnlyWhenNothingStandsBetween()
    {
        Battle(0);
        // Stopping every agent keeps the tanks where they start, so the wall stays between them
        // and the player.
        Array.ForEach(UnityEngine.Object.FindObjectsOfType<NavMeshAgent>(), agent => agent.speed = 0);
        GameObject wall = new GameObject("Wall");
        wall.transform.localPosition = new Vector3(0, 1, 20);
        // A 100 by 10 by 1 box 20 units along z blocks the enemies' line of sight.
        wall.AddComponent<Collider>().size = new Vector3(100, 10, 1);
        Do("wait 30");
        Assert.Equal(100, Health("Player").health);
        Assert.Equal("False", Show("Enemy1.Bot.isVisible"));
        UnityEngine.Object.Destroy(wall);
        // With the wall gone, the enemies see the player and land at least one hit within 10
        // seconds.
        Do("wait 10");
        Assert.InRange(Health("Player").health, -100, 90);
    }

    [Fact]
    public void KillingEveryEnemyPaysItsPointsAndWins()
    {
        Battle(0);
        // Holding fire for 1.2 s lands three 20-damage shells and kills Enemy1, whose slot in
        // botArmy becomes null.
        Do("call PlayerTank.IsShoot true", "wait 1.2", "call PlayerTank.IsShoot false", "wait 1");
        Assert.Equal("[null, Enemy2, Enemy3]", Show("GameController.botArmy"));
        Health("Enemy2").TakeDamage(60);
        Health("Enemy3").TakeDamage(60);
        // Enemy3 is already dead, so this second hit must pay nothing more: the 150 covers the
        // three kills.
        Health("Enemy3").TakeDamage(60);
        Assert.Equal(150, GameController.Instance.moneyInBattle);
        Assert.Equal("True", Show("WinPanel.activeSelf"));
    }

    [Fact]
    public void ResultsPayTheBattleMoneyAndTheRewardDoublesTheWin()
    {
        Battle(0);
        GameController.Instance.moneyInBattle = 50;
        // Winning with 50 in battle shows +250. The reward button then leaves 500 saved, twice the
        // win.
        Do("call UIController.Win");
        Assert.Equal("+250", Show("UIController.rewardTxt.text"));
        Assert.Equal("False True", Show("MainCanvas.Canvas.enabled") + " " + Show("PauseCanvas.Canvas.enabled"));
        Do("call UIController.RewardButton");
        Assert.Equal(500, PlayerPrefs.GetInt("money"));
        Assert.Equal("False", Show("RewardButton.activeSelf"));
    }

    [Fact]
    public void ThePlayersTankDiesOnceAndLoses()
    {
        Battle(0);
        GameController.Instance.moneyInBattle = 50;
        Health("Player").TakeDamage(100);
        // A second hit on the dead tank must not lose or pay again. The saved money stays at the
        // 150 paid for the single loss.
        Health("Player").TakeDamage(20);
        Assert.True(ArmyHealth.Instance.playerIsDeath);
        Assert.Equal(150, PlayerPrefs.GetInt("money"));
        Assert.Equal("True False", Show("LosePanel.activeSelf") + " " + Show("MainCanvas.Canvas.enabled"));
    }

    [Fact]
    public void PauseStopsTimeAndRestartOrReturnShopLeaveTheBattle()
    {
        Battle(0, 1);
        GameController.Instance.moneyInBattle = 40;
        // Time.time must not move while the game is paused.
        float before = Time.time;
        Do("call UIController.Pause", "wait 1");
        Assert.Equal(40, PlayerPrefs.GetInt("money"));
        Assert.Equal(before, Time.time);
        Do("call UIController.Resume", "wait 1");
        // One second after Resume, the clock has moved 1 s, with up to 0.05 s over.
        Assert.InRange(Time.time - before, 1, 1.05f);
        Health("Enemy1").TakeDamage(60);
        // Restarting from pause resets timeScale, keeps the bought army, restores all three
        // enemies and clears the battle money.
        Do("call UIController.Pause", "call UIController.Restart");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("[Ally1]", Show("GameController.playerArmy"));
        Assert.Equal("[Enemy1, Enemy2, Enemy3]", Show("GameController.botArmy"));
        Assert.Equal(0, GameController.Instance.moneyInBattle);
        Do("call UIController.Pause", "call UIController.ReturnShop");
        // 1750 is the 2000 less the 250 paid for type 1.
        Assert.Equal("1750", Show("Store.moneyTxt.text"));
        Assert.Equal(1, Time.timeScale);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameController>());
    }

    [Fact]
    public void LabelsFaceTheCameraAndButtonsPulseAndPopIn()
    {
        Battle(0);
        Do("wait 0.5");
        // Half a second in, the label faces the camera, turned 180 degrees about y.
        Assert.Equal(new Vector3(0, 180, 0).ToString(), Show("Label.transform.rotation.eulerAngles"));
        Shop(0);
        Do("wait 0.3");
        // The Play button pulses, so its scale is near 1 but not exactly 1.
        Assert.InRange(Number("Play.transform.localScale.x"), 0.9f, 1.1f);
        Assert.NotEqual(1, Number("Play.transform.localScale.x"));
        Battle(0);
        Do("call UIController.Pause", "wait 0.1");
        // The pause menu pops in on unscaled time while game time stands still. After 0.1 s Resume
        // is partway grown, and ReturnShop, which starts later, is still at 0.
        Assert.InRange(Number("Resume.transform.localScale.x"), 0.01f, 1);
        Assert.Equal("0", Show("ReturnShop.transform.localScale.x"));
        Do("wait 1.5");
        Assert.Equal("1", Show("ReturnShop.transform.localScale.x"));
        // Resuming before the pop-in ends must stop its tween, so none is left on ReturnShop.
        Do("call UIController.Resume", "call UIController.Pause", "wait 0.1", "call UIController.Resume");
        Assert.Null(((GameObject)Program.Show("ReturnShop")).GetComponent<iTween>());
    }

    [Fact]
    public void ACommandThatCannotBeCarriedOutSaysWhy()
    {
        // Unknown commands and paths come back as text, which is what Do fails on.
        Assert.Equal("unknown command: jump", Program.Run("jump"));
        Assert.StartsWith("cannot show Store.nothing", Program.Run("show Store.nothing"));
    }
}
