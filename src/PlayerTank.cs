/*
 * Drives the player's tank, reachable as a singleton set in Awake. FixedUpdate ramps speed while
 * isMoving is set and lets it decay otherwise, moves the Rigidbody forward by it, swaps engine
 * clips by speed, and fires while the IsShoot flag is held, limited by a delayShoot cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerTank : MonoBehaviour
{
    public TEAM team;
    private Rigidbody rb;
    public float turnSpeed;
    public float speed;
    public bool isMoving;
    public float delayShoot;
    public Transform shellPoint;
    public Transform pointMuzzle;
    private AudioSource source;
    public AudioClip[] clipEngine;
    public AudioSource shootSource;

    public GameObject bullet;
    private static PlayerTank instance;
    
    public static PlayerTank Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }
    
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        source = GetComponent<AudioSource>();
    }

    private bool isReady;
    private bool isShoot;

    private void FixedUpdate()
    {
        if (isMoving)
        {
            // Accelerates 10% per step until speed reaches 1.5, so it tops out below 1.65. From a
            // full stop, marked by isReady, speed first jumps to 0.5, since multiplying 0 would
            // never grow: 0.5 then 0.55, 0.605 and so on.
            if (speed < 1.5f)
            {
                if (isReady && speed <= 0.2)
                {
                    speed = 0.5f;
                    isReady = false;
                }

                speed *= 1.1f;
            }
        }
        else
        {
            // Decays 10% per step; once below 0.2 it snaps to 0 and re-arms isReady for the next
            // start.
            speed *= 0.9f;
            if (!isReady && speed < 0.2f)
            {
                speed = 0;
                isReady = true;
            }
        }

        Move();
        EngineAudio();
        if (isShoot)
        {
            Shoot();
        }
    }

    void Move()
    {
        // At speed 1.5 this is 6 units per second of forward travel.
        Vector3 move = transform.forward * speed * 4f * Time.fixedDeltaTime;
        rb.MovePosition(rb.position + move);
    }

    void EngineAudio()
    {
        // Clip 0 plays below speed 0.8 and clip 1 from 0.8 up. Each switch restarts the source
        // with a pitch picked within ±0.15 of its current value.
        if (speed < 0.8f)
        {
            if (source.clip == clipEngine[1])
            {
                source.clip = clipEngine[0];
                source.pitch = Random.Range(source.pitch - 0.15f, source.pitch + 0.15f);
                source.Play();
            }
        }
        else
        {
            if (source.clip == clipEngine[0])
            {
                source.clip = clipEngine[1];
                source.pitch = Random.Range(source.pitch - 0.15f, source.pitch + 0.15f);
                source.Play();
            }
        }
    }

    public void IsShoot(bool shooting)
    {
        isShoot = shooting;
    }

    void Shoot()
    {
        if (isReadyShoot)
        {
            StartCoroutine(ShootingC());
        }
    }
    
    private bool isReadyShoot = true;

    IEnumerator ShootingC()
    {
        // Cleared before yielding so FixedUpdate starts one shot per delayShoot seconds; every
        // shell carries a fixed 20 damage.
        isReadyShoot = false;
        shootSource.Play();
        GameObject go = Instantiate(bullet, shellPoint.position, shellPoint.rotation);
        go.GetComponent<BulletScripts>().damage = 20;
        yield return new WaitForSeconds(delayShoot);
        isReadyShoot = true;
    }

}

/// <summary>
/// Side tag that Bot switches on and checks in its visibility raycasts.
/// </summary>
public enum TEAM
{
    TEAM_PLAYER,
    TEAM_ENEMY
}
