using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Carries the army bought in the Shop into the battle and keeps both armies there. A dead tank's
/// slot becomes null and is never removed, because Bot keeps indexes into these lists.
/// </summary>
public class GameController : MonoBehaviour
{
    public List<GameObject> botArmy = new List<GameObject>();
    public List<GameObject> playerArmy = new List<GameObject>();
    public List<int> typeBot = new List<int>();
    public int moneyInBattle;
    // Allied tank prefabs, indexed by type as Store.armySprite.
    public GameObject[] tankPrefabs;
    private static GameController instance;

    public static GameController Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // A Shop opened again brings a new controller with an empty army, and the old one goes.
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// In the Game scene every enemy Bot joins botArmy, and one allied tank per bought type is
    /// spawned in a row beside the player's tank.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != "Game")
        {
            return;
        }
        foreach (Bot bot in FindObjectsOfType<Bot>())
        {
            if (bot.botTeam == TEAM.TEAM_ENEMY)
            {
                botArmy.Add(bot.gameObject);
            }
        }
        Transform player = PlayerTank.Instance.transform;
        for (int i = 0; i < typeBot.Count; i++)
        {
            playerArmy.Add(Instantiate(tankPrefabs[typeBot[i]], player.position + new Vector3(6 * (i + 1), 0, 0),
                player.rotation));
        }
    }
}
