/*
 * Runs waves of enemies. After a delay a wave's size is set, and Update spawns one enemy per
 * interval at the level start point. The wave ends once every enemy is spawned and none remain
 * alive or spawning has stalled. The static enemyKilled event, raised by Health and EnemyMovement,
 * keeps the alive count in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnemySpawner : MonoBehaviour
{
    [Header("Events")]
    public static UnityEvent enemyKilled = new UnityEvent();

    [Header("Refrences")]
    [SerializeField] private GameObject[] enemyPrefabs;
    [SerializeField] private float timeSinceLastSpawn;

    [Header("Attributes")]
    [SerializeField] private int baseEnemies = 10;
    [SerializeField] private float spawnDelay = 5f;
    [SerializeField] private float waveDelay = 5f;
    [SerializeField] private float difficulty = 0.5f;



    private int enemiesAlive;
    private int enemiesLeftToSpawn;
    private int currentWave = 1;
    private bool spawning;

    
    private void Awake()
    {
        enemyKilled.AddListener(EnemyDestroyed);
    }

    private void Start()
    {
        StartCoroutine(StartWave());
    }

    private void Update()
    {
        if(!spawning)
        {
            return;
        }

        timeSinceLastSpawn += Time.deltaTime;

        // spawnDelay acts as a rate: a value of 5 gives an interval of 1/5 = 0.2 seconds.
        if(timeSinceLastSpawn >= (1f / spawnDelay) && enemiesLeftToSpawn > 0)
        {
            SpawnEnemy();
            enemiesLeftToSpawn--;
            enemiesAlive++;
            timeSinceLastSpawn = 0f;
        }

        if(enemiesAlive == 0 || timeSinceLastSpawn > 30f || currentWave > 10)
        {
            if(enemiesLeftToSpawn == 0)
            {
                endWave();
            }
        }
    }

    private void endWave()
    {
        spawning = false;
        timeSinceLastSpawn = 0f;
        StartCoroutine(StartWave());
        // The increment lands before the coroutine's delay ends, so the next wave's size uses the
        // new wave number.
        currentWave++;
    }

    private void EnemyDestroyed()
    {
        enemiesAlive--;
    }

    private IEnumerator StartWave()
    {
        yield return new WaitForSeconds(waveDelay);

        spawning = true;
        enemiesLeftToSpawn = EnemiesPerWave();

    }

    private void SpawnEnemy()
    {
        Instantiate(enemyPrefabs[0], LevelManager.main.startPoint.position, Quaternion.identity);
    }

    private int EnemiesPerWave()
    {
        // With baseEnemies 10 and difficulty 0.5, wave 1 gives 10 and wave 2 gives round(10 × √2)
        // = 14.
        return Mathf.RoundToInt(baseEnemies * Mathf.Pow(currentWave, difficulty));
    }
}
