/*
 * Keeps a static instance and the seed counters found in the scene, routing pickups to increments
 * and plant use to decrements by seed type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{

    public static GameManager instance;
    public List<SeedInfoBehaviour> seedInfoList;
    public GameObject win;
    private void Awake()
    {
        instance = this;
        // Appends to whatever the list already holds, so a counter also listed in the Inspector is
        // incremented twice.
        seedInfoList.AddRange(FindObjectsOfType<SeedInfoBehaviour>());

    }

    public void EquipSeedItem(SeedType seedType)
    {
        foreach (SeedInfoBehaviour seedInfo in seedInfoList)
        {
            if (seedInfo.seedType == seedType)
            {
                seedInfo.Increment();
            }
        }

    }

    public bool CheckIfCanUse(SeedType seedType)
    {
        foreach (SeedInfoBehaviour seedInfo in seedInfoList)
        {
            // Spends from the first matching counter above zero; returns false when none has
            // seeds.
            if (seedInfo.seedType == seedType && seedInfo._equipedSeedValue>0)
            {
                seedInfo.Decrement();
                return true;
            }
        }
        return false;

    }

    public void Restart()
    {
        SceneManager.LoadScene(0);
    }

    internal void Win()
    {
        win.SetActive(true);
    }
}
