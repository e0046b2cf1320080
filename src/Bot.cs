/*
 * Runs an AI tank whose behaviour depends on botTeam: allies hunt the nearest entry of
 * GameController.botArmy, while enemies hunt the nearest entry of playerArmy or the player's own
 * tank. Start picks a random start-up wait. ResetDelayCor then sends the tank to a random point
 * and, 7–10 s later, sets isStarted, which gates all targeting. After that the shared delay field
 * becomes a rescan timer reset to 4 s on each scan, and idCurBot indexes whichever list was
 * scanned last. Firing goes through the Shoot coroutine, whose isReadyShoot flag gives a 1 s
 * cooldown, and only after a raycast finds the target in the line of fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bot : MonoBehaviour
{
    public TEAM botTeam;
    public int points;
    public int damage;
    public Transform muzzlePoint;
    public GameObject bulletPrefab;
    public Transform turret;
    private Collider col;
    public Transform gun;
    private AudioSource source;

    IEnumerator Start()
    {
        source = GetComponent<AudioSource>();
        col = GetComponent<Collider>();
        // Start-up wait of 0.5–2.5 s, read by ResetDelayCor as soon as it begins.
        delay = UnityEngine.Random.Range(0.5f, 2.5f);
        StartCoroutine(ResetDelayCor());
        // ResetDelayCor waits at least 0.5 s before it calls SetDestination, so fetching and
        // enabling the agent after 0.2 s still comes before its first use.
        yield return new WaitForSeconds(0.2f);
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        agent.enabled = true;
    }

    void Update()
    {
        // Runs every frame; each behaviour does its own timing through delay and isReadyShoot.
        switch (botTeam)
        {
            case TEAM.TEAM_PLAYER:
                PlayerBehavior();
                break;
            case TEAM.TEAM_ENEMY:
                EnemyBehavior();
                break;
        }
    }

    void PlayerBehavior()
    {
        // isStarted turns true only at the end of ResetDelayCor, so allies neither aim nor fire
        // during the opening drive.
        if (isStarted)
        {
            // Rescans only when delay runs out; between scans the last targetEnemy keeps being
            // tracked and fired at.
            FindNearEnemy();

            if (targetEnemy != null)
            {
                UpdateGun(turret, gun, targetEnemy);
                if (isReadyShoot)
                {
                    ShootInEnemy();
                }
            }
        }
    }

    /// <summary>
    /// Because ResetDelayCor leaves delay at 7–10 s, the first scan comes that long after isStarted
    /// is set. A scan keeps the nearest non-null botArmy entry closer than 999 units: with enemies
    /// at 30, 12 and 1200 units, idCurBot ends on the 12-unit one, and with none in range
    /// targetEnemy becomes null.
    /// </summary>
    void FindNearEnemy()
    {
        if (delay < 0)
        {
            delay = 4;
            float distance = 999;
            isTargetArmy = false;
            for (int i = 0; i < GameController.Instance.botArmy.Count; i++)
            {
                if (GameController.Instance.botArmy[i] != null)
                {
                    float curDistance =
                        Vector3.Distance(transform.position, GameController.Instance.botArmy[i].transform.position);
                    if (curDistance < distance)
                    {
                        distance = curDistance;
                        idCurBot = i;
                        isTargetArmy = true;
                    }
                }
            }

            if (isTargetArmy)
            {
                // Heads for a random point up to 20 units off the target on x and z, not the
                // target itself.
                agent.SetDestination(GameController.Instance.botArmy[idCurBot].transform.position +
                                     new Vector3(UnityEngine.Random.Range(-20f, 20f), 0,
                                         UnityEngine.Random.Range(-20f, 20f)));
            }

            if (isTargetArmy)
            {
                targetEnemy = GameController.Instance.botArmy[idCurBot].transform;
            }
            else
            {
                targetEnemy = null;
            }
        }
        else
        {
            delay -= Time.deltaTime;
        }
    }

    void ShootInEnemy()
    {
        // Re-checks the entry by index, as list entries can be null.
        if (GameController.Instance.botArmy[idCurBot] != null)
        {
            CheckVisibleEnemy();
            if (isVisible)
            {
                StartCoroutine(Shoot());
            }
        }
    }

    /// <summary>
    /// Turns the turret only about the vertical axis by flattening the target to the turret's
    /// height, easing 4×deltaTime of the way each frame. The gun aims at the target plus (1,1,1)
    /// and then keeps only its local x angle, so it pitches but never yaws apart from the turret.
    /// </summary>
    void UpdateGun(Transform tur, Transform gun, Transform tar)
    {
        Quaternion targetRotation = Quaternion.LookRotation(
            new Vector3(tar.position.x, tur.position.y,
                tar.position.z) - tur.position);
        tur.rotation = Quaternion.Slerp(tur.rotation, targetRotation, Time.deltaTime * 4);
        Vector3 targ = tar.position;
        targ.x += 1;
        targ.y += 1;
        targ.z += 1;
        gun.LookAt(targ);
        gun.localRotation = Quaternion.Euler(gun.localRotation.eulerAngles.x, 0, 0);
    }

    void EnemyBehavior()
    {
        // delay only counts down while isStarted is set. The first enemy scan therefore comes
        // another 7–10 s after start-up ends.
        if (delay <= 0)
        {
            delay = 4;
            CheckPlayer();
        }
        else if (isStarted)
        {
            delay -= Time.deltaTime;

            // isTargetArmy means an army tank is the target and isTargetPlayer means the player's tank is.
            // With neither set, the enemy holds its aim.
            if (isTargetArmy)
            {
                // Here idCurBot indexes playerArmy, as set by CheckPlayer.
                if (GameController.Instance.playerArmy[idCurBot] != null)
                {
                    Vector3 targ = GameController.Instance.playerArmy[idCurBot].transform.position;
                    targ.x += 1;
                    targ.y += 1;
                    targ.z += 1;

                    gun.LookAt(targ);
                    gun.localRotation = Quaternion.Euler(gun.localRotation.eulerAngles.x, 0, 0);

                    Vector3 tarPosition = new Vector3(GameController.Instance.playerArmy[idCurBot].transform.position.x,
                        this.turret.transform.position.y,
                        GameController.Instance.playerArmy[idCurBot].transform.position.z);
                    // Same turret easing as UpdateGun but at 3×deltaTime, a little slower than the
                    // allies' 4.
                    this.turret.transform.rotation = Quaternion.Slerp(this.turret.transform.rotation,
                        Quaternion.LookRotation(tarPosition - this.turret.transform.position), Time.deltaTime * 3);
                    // Visibility is tested only when a shot is ready, so no raycast runs during
                    // the cooldown.
                    if (isReadyShoot)
                    {
                        CheckVisiblePlayer();
                        if (isVisible)
                        {
                            StartCoroutine(Shoot());
                        }
                    }
                }
            }
            else if (isTargetPlayer)
            {
                Vector3 tarPosition = new Vector3(PlayerTank.Instance.gameObject.transform.position.x,
                    this.turret.transform.position.y,
                    PlayerTank.Instance.gameObject.transform.position.z);
                this.turret.transform.rotation = Quaternion.Slerp(this.turret.transform.rotation,
                    Quaternion.LookRotation(tarPosition - this.turret.transform.position), Time.deltaTime * 3);
                Vector3 targ = PlayerTank.Instance.gameObject.transform.position;
                targ.x += 1;
                targ.y += 1;
                targ.z += 1;

                gun.LookAt(targ);
                gun.localRotation = Quaternion.Euler(gun.localRotation.eulerAngles.x, 0, 0);
                if (isReadyShoot)
                {
                    CheckVisiblePlayerTank();
                    if (isVisible)
                    {
                        StartCoroutine(Shoot());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same nearest-enemy scan as FindNearEnemy, without the timer and without setting targetEnemy.
    /// </summary>
    void CheckEnemy()
    {
        float distance = 999;
        isTargetArmy = false;
        for (int i = 0; i < GameController.Instance.botArmy.Count; i++)
        {
            if (GameController.Instance.botArmy[i] != null)
            {
                float curDistance =
                    Vector3.Distance(transform.position, GameController.Instance.botArmy[i].transform.position);
                if (curDistance < distance)
                {
                    distance = curDistance;
                    idCurBot = i;
                    isTargetArmy = true;
                }
            }
        }

        if (isTargetArmy)
        {
            agent.SetDestination(GameController.Instance.botArmy[idCurBot].transform.position +
                                 new Vector3(UnityEngine.Random.Range(-20f, 20f), 0,
                                     UnityEngine.Random.Range(-20f, 20f)));
        }
    }

    /// <summary>
    /// With no non-null playerArmy entry within 999 units and the player dead, both flags end false
    /// and EnemyBehavior holds its aim.
    /// </summary>
    void CheckPlayer()
    {
        isTargetPlayer = false;
        float distance = 999;
        isTargetArmy = false;
        for (int i = 0; i < GameController.Instance.playerArmy.Count; i++)
        {
            if (GameController.Instance.playerArmy[i] != null)
            {
                float curDistance =
                    Vector3.Distance(transform.position, GameController.Instance.playerArmy[i].transform.position);
                if (curDistance < distance)
                {
                    distance = curDistance;
                    idCurBot = i;
                    isTargetArmy = true;
                }
            }
        }

        // The player's tank replaces the army target only while alive and strictly nearer. In that
        // case isTargetArmy is cleared, so only one destination gets set.
        if (!ArmyHealth.Instance.playerIsDeath)
        {
            float curDistance =
                Vector3.Distance(transform.position, PlayerTank.Instance.gameObject.transform.position);
            // An army tank at 40 units and the player at 25 picks the player; at 40 and 40 the
            // army tank stays the target.
            if (curDistance < distance)
            {
                isTargetArmy = false;
                isTargetPlayer = true;
                agent.SetDestination(PlayerTank.Instance.gameObject.transform.position +
                                     new Vector3(UnityEngine.Random.Range(-20f, 20f), 0,
                                         UnityEngine.Random.Range(-20f, 20f)));
            }
        }
        
        if (isTargetArmy)
        {
            agent.SetDestination(GameController.Instance.playerArmy[idCurBot].transform.position +
                                 new Vector3(UnityEngine.Random.Range(-20f, 20f), 0,
                                     UnityEngine.Random.Range(-20f, 20f)));
        }
    }

    /// <summary>
    /// Turns off the bot's own collider for the cast so the ray from the muzzle cannot stop on its
    /// own hull, then turns it back on. Visible means the first thing hit within 60 units is a
    /// Tank-tagged bot on TEAM_PLAYER; any obstacle in between leaves it false.
    /// </summary>
    void CheckVisiblePlayer()
    {
        isVisible = false;
        col.enabled = false;
        RaycastHit hit;

        if (Physics.Raycast(muzzlePoint.transform.position,
                GameController.Instance.playerArmy[idCurBot].transform.position - muzzlePoint.transform.position, out hit, 60f))
        {
            if (hit.collider.tag == "Tank")
            {
                if (hit.collider.gameObject.GetComponent<Bot>().botTeam == TEAM.TEAM_PLAYER)
                {
                    isVisible = true;
                }
            }
        }

        col.enabled = true;
    }

    /// <summary>
    /// Same test against the player's tank, which counts when the first hit is tagged Player.
    /// </summary>
    void CheckVisiblePlayerTank()
    {
        isVisible = false;
        col.enabled = false;
        RaycastHit hit;

        if (Physics.Raycast(muzzlePoint.transform.position,
            PlayerTank.Instance.transform.position - muzzlePoint.transform.position, out hit, 60f))
        {
            if (hit.collider.tag == "Player")
            {
                
                isVisible = true;
                
            }
        }

        col.enabled = true;
    }
    
    /// <summary>
    /// Ally version: the first hit must be a Tank-tagged bot on TEAM_ENEMY.
    /// </summary>
    void CheckVisibleEnemy()
    {
        isVisible = false;
        col.enabled = false;
        RaycastHit hit;

        if (Physics.Raycast(muzzlePoint.transform.position,
            GameController.Instance.botArmy[idCurBot].transform.position - muzzlePoint.transform.position, out hit, 60f))
        {
            if (hit.collider.tag == "Tank")
            {
                if (hit.collider.gameObject.GetComponent<Bot>().botTeam == TEAM.TEAM_ENEMY)
                {
                    isVisible = true;
                }
            }
        }

        col.enabled = true;
    }

    private bool isReadyShoot = true;

    IEnumerator Shoot()
    {
        // Cleared before the coroutine yields, so the next frame's check sees no shot ready and
        // starts no second coroutine.
        isReadyShoot = false;
        source.Play();
        GameObject go = Instantiate(bulletPrefab, muzzlePoint.position, muzzlePoint.rotation);
        // Each bullet carries this bot's damage value.
        go.GetComponent<BulletScripts>().damage = this.damage;
        yield return new WaitForSeconds(1f);
        isReadyShoot = true;
    }

    /// <summary>
    /// Holds the start-up wait, then the 7–10 s hold, then the 4 s rescan timer.
    /// </summary>
    private float delay;
    private bool isStarted;

    IEnumerator ResetDelayCor()
    {
        yield return new WaitForSeconds(delay);
        if (PlayerPrefs.GetInt("idMap", 0) == 1)
        {
            // Integer Random.Range overloads, so x and z are whole numbers with the upper bound
            // excluded; which ranges apply depends on the idMap value LoadGame stores.
            agent.SetDestination(new Vector3(UnityEngine.Random.Range(-300, 200), 295, UnityEngine.Random.Range(-500, -50)));
        }
        else
        {
            agent.SetDestination(new Vector3(UnityEngine.Random.Range(-200, 200), 295, UnityEngine.Random.Range(-2000, -1500)));
        }

        delay = UnityEngine.Random.Range(7, 10f);
        yield return new WaitForSeconds(delay);
        // From here allies and enemies start counting delay down toward their first scan.
        isStarted = true;
    }

    private bool isVisible;
    private UnityEngine.AI.NavMeshAgent agent;
    private Transform targetEnemy;
    /// <summary>
    /// Index into botArmy for allies and into playerArmy for enemies.
    /// </summary>
    private int idCurBot;
    private bool isTargetArmy;
    private bool isTargetPlayer;
}
