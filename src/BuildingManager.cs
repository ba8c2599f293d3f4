/*
 * Holds the tower prefabs and exposes the selected one through a static instance that TileManager
 * reads when building.
 */
using UnityEngine;

public class BuildingManager : MonoBehaviour
{
    public static BuildingManager Main;


    [Header("Refrences")]
    [SerializeField] private GameObject[] buildingPrefabs;

    private int currentTower = 0;

    private void Awake()
    {
        Main = this;
    }

    public GameObject GetTower()
    {
        return buildingPrefabs[currentTower];
    }
}
