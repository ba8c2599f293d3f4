/*
 * Pushes a bullet toward its assigned target each physics step and turns it to face that target.
 * On collision it damages the hit object's Health and removes itself, and it expires after five
 * seconds.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [Header("Attributes")]
    [SerializeField] private float Speed = 5f;
    [SerializeField] private int Bdamage = 1;
    [SerializeField] private float timeAlive = 0f;


    [Header("Refrences")]
    [SerializeField] private Rigidbody2D rb;

    private Transform target;

    public void SetTarget(Transform _target)
    {
        target = _target;
    }

    private void FixedUpdate()
    {
        timeAlive += Time.deltaTime;
        if(timeAlive > 5f)
        {
            Destroy(this.gameObject);
            return;
        }

        // If the target is gone, the velocity stays as last set, so the bullet flies straight on
        // until it hits something or expires.
        if(target)
        {
            Vector2 direction = (target.position - transform.position).normalized;

            rb.velocity = direction * Speed;

            // Subtracting 90 degrees turns the sprite's local up axis toward the target.
            float angle = Mathf.Atan2(target.position.y - transform.position.y, target.position.x - transform.position.x) * Mathf.Rad2Deg - 90f;
            Quaternion rotation = Quaternion.Euler(new Vector3(0,0,angle));
            transform.rotation = rotation;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        collision.gameObject.GetComponent<Health>().TakeDamage(Bdamage);
        Destroy(gameObject);
    }
}
