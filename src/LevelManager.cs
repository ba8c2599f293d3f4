/*
 * Holds level-wide state through a static instance: the enemy path, start point, money and base
 * health. It updates the on-screen labels whenever money or health change.
 */
using TMPro;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager main;

    public Transform startPoint;
    public Transform[] path;

    [SerializeField] public int Money;
    [SerializeField] public TMP_Text LabelCurrency;
    [SerializeField] private TMP_Text LabelHealth;

    [Header("Attrabutes")]
    [SerializeField] public int health = 5;

    private void Awake()
    {
        main = this;
    }

    private void Start()
    {
        // Money is reset here, so any serialized value is replaced with 100 at startup.
        Money = 100;
        LabelCurrency.SetText("$" + Money.ToString());
        LabelHealth.SetText(health.ToString());
    }

    public void IncreaseMoney(int amount)
    {
        Money += amount;
        LabelCurrency.SetText("$" + Money.ToString());
    }

    public void TakeDamage()
    {
        // Health stops at zero, and further leaks only log.
        if(health <= 0)
        {
            Debug.Log("Your Dead");
            return;
        }
        health -= 1;
        LabelHealth.SetText(health.ToString());
    }

    public bool SpendMoney(int amount)
    {
        // With Money at 40, a request for 50 returns false and leaves Money unchanged.
        if(amount <= Money)
        {
            Money -= amount;
            LabelCurrency.SetText("$" + Money.ToString());
            return true;
        }
        else
        {
            return false;
        }
    }
}
