using UnityEngine;

/// <summary>
/// Health of one tank, the player's or a bot's. Instance is the player's tank's own.
/// </summary>
public class ArmyHealth : MonoBehaviour
{
    public int health;
    public bool playerIsDeath;
    private bool isDead;
    private static ArmyHealth instance;

    public static ArmyHealth Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (GetComponent<PlayerTank>() != null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// At 0 or below the tank dies, once. The player's tank loses the battle. A dead bot leaves a
    /// null slot in its army and is destroyed; an enemy pays its points, and the last enemy's death
    /// wins the battle.
    /// </summary>
    public void TakeDamage(int damage)
    {
        health -= damage;
        if (health > 0 || isDead)
        {
            return;
        }
        isDead = true;
        if (instance == this)
        {
            playerIsDeath = true;
            UIController.Instance.Lose();
            return;
        }
        Bot bot = GetComponent<Bot>();
        GameController controller = GameController.Instance;
        Destroy(gameObject);
        if (bot.botTeam == TEAM.TEAM_PLAYER)
        {
            controller.playerArmy[controller.playerArmy.IndexOf(gameObject)] = null;
            return;
        }
        controller.moneyInBattle += bot.points;
        controller.botArmy[controller.botArmy.IndexOf(gameObject)] = null;
        if (controller.botArmy.TrueForAll(tank => tank == null))
        {
            UIController.Instance.Win();
        }
    }
}
