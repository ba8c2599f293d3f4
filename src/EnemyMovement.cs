/*
 * Walks an enemy along LevelManager's waypoint path. Update moves on to the next waypoint once the
 * enemy is within 0.1 units, and FixedUpdate steers the rigidbody straight at the current one.
 */
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    [Header("Attrabutes")]
    [SerializeField] private float moveSpeed = 2f;

    [Header("Refrences")]
    [SerializeField] private Rigidbody2D rb;
    private Transform target;
    private int currentTarget = 0;

    private void Start()
    {
        target = LevelManager.main.path[currentTarget];
    }

    private void Update()
    {
        if (Vector2.Distance(target.position, transform.position) < 0.1f)
        {
            currentTarget++;
            // Past the last waypoint the enemy counts as gone for the spawner, is destroyed at
            // frame end, and costs the base one health.
            if (currentTarget == LevelManager.main.path.Length)
            {
                EnemySpawner.enemyKilled.Invoke();
                Destroy(this.gameObject);
                LevelManager.main.TakeDamage();
                return;
            }
            else
            {
                target = LevelManager.main.path[currentTarget];
            }
        }
    }

    private void FixedUpdate()
    {
        Vector2 direction = (target.position - transform.position).normalized;

        rb.velocity = direction * moveSpeed;
    }
}
