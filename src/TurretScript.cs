/*
 * Finds an enemy within range, turns its rotating part toward it and fires homing bullets at a
 * fixed rate. It drops the target once the target leaves range and searches again on the next
 * frame.
 */
using UnityEngine;

public class TurretScript : MonoBehaviour
{
    [Header("Refrences")]
    [SerializeField] private Transform rotation;
    [SerializeField] private LayerMask enemyMask;
    [SerializeField] private GameObject bulletPrefab;
    [SerializeField] private Transform firingPoint;

    [Header("Attribute")]
    [SerializeField] private float range = 2.5f;
    [SerializeField] private float rotationSpeed = 100f;
    [SerializeField] private float bps = 1f;

    private Transform target;
    private float fireDelay;

    private void Start()
    {
        
    }
    
    private void Update()
    {
        if(target == null)
        {
            // A frame that finds a target still skips aiming and firing, which begin on the next
            // frame.
            FindTarget();
            return;
        }
        PointAtTarget();

        if(!CheckTargetInRange())
        {
            target = null;
            return;
        }

        fireDelay += Time.deltaTime;

        if(fireDelay >= 1f / bps)
        {
            Shoot();
            // Resetting to zero rather than subtracting drops the overshoot, so the real rate is
            // slightly below bps.
            fireDelay = 0;
        }
    }

    private void Shoot()
    {
        GameObject bulletObj = Instantiate(bulletPrefab, firingPoint.position, Quaternion.identity);
        Bullet bulletScript = bulletObj.GetComponent<Bullet>();
        bulletScript.SetTarget(target);
    }

    private void FindTarget()
    {
        // With zero cast distance the circle is not swept, so this returns enemies overlapping a
        // circle of radius range around the turret, and the first one hit is taken.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, range, transform.position, 0f, enemyMask);

        if(hits.Length > 0)
        {
            target = hits[0].transform;
        }
    }

    private void PointAtTarget()
    {
        float angle = Mathf.Atan2(target.position.y - transform.position.y, target.position.x - transform.position.x) * Mathf.Rad2Deg - 90f;
        Quaternion targetRotation = Quaternion.Euler(new Vector3(0, 0, angle));
        // RotateTowards caps the turn at rotationSpeed × deltaTime degrees, for example 100 × 0.02
        // = 2 degrees per frame.
        rotation.rotation = Quaternion.RotateTowards(rotation.rotation, targetRotation, rotationSpeed * Time.deltaTime);
    }

    private bool CheckTargetInRange()
    {
        return Vector2.Distance(target.position, transform.position) <= range;
    }
}
