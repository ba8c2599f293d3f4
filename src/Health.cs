/*
 * Tracks an enemy's hit points and, at zero or below, reports the kill, pays its worth and
 * destroys it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Health : MonoBehaviour
{
    [Header("Attributes")]
    [SerializeField] private int health = 2;
    [SerializeField] public int worth = 10;

    private bool IsDead = false;

    public void TakeDamage(int damage)
    {
        health -= damage;

        // IsDead stops a second payout from hits that land before the deferred Destroy takes
        // effect.
        if(health <= 0 && !IsDead)
        {
            EnemySpawner.enemyKilled.Invoke();
            LevelManager.main.IncreaseMoney(worth);
            IsDead = true;
            Destroy(this.gameObject);
        }
    }
}
