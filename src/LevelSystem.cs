/*
 * Runs levels as a pool of total block life split over a random number of blocks. LoadData
 * subscribes to BlockSpawner: once all blocks are created, UpdateInfos records the level's real
 * total life. Once all are destroyed, DelayNextLevel advances the level, reports milestones, may
 * show an interstitial, and then calls NextLevel after a delay. Progress is the share of total
 * life already removed.
 */
using System;
using UnityEngine;

public class LevelSystem : MonoBehaviour
{
    [SerializeField]
    private BlockSpawner blockSpawner;

    public event Action<int> OnLevelComplete;

    /// <summary>
    /// Equation : BaseLife x LifeMultiplier ^ Level
    /// </summary>
    [SerializeField]
    float baseLife, lifeMultiplier;

    [SerializeField]
    private int minBlocksCount, maxBlocksCount;

    [SerializeField]
    private bool ShowFSAfterLevelComplete;

    double currentTotalLife;
    int currentLevel;

    bool levelIsLoading;

    AdManager adManager;

    private void Start()
    {
        adManager = FindObjectOfType<AdManager>();
    }

    void SetLevel(int level)
    {
        currentLevel = level;
        currentTotalLife = GetTotalLife(currentLevel);
    }

    public float GetLevelPercent()
    {
        if(currentTotalLife > 0)
            return 1 - (float)(blockSpawner.GetTotalBlocksLife() / currentTotalLife);
        return 0;
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    double GetTotalLife(int level)
    {
        // A base of 100 with multiplier 1.2 gives 144 at level 2; level 0 gives the base.
        return baseLife * System.Math.Pow(lifeMultiplier, level);
    }

    void GenerateLevel(int level)
    {
        levelIsLoading = true;
        // Integer Random.Range excludes its maximum, so count runs from minBlocksCount to
        // maxBlocksCount - 1. Spread over 6 blocks, 144 life gives 24 each.
        int count = UnityEngine.Random.Range(minBlocksCount, maxBlocksCount);
        double life = currentTotalLife / count;

        // Zeroed while blocks are being created; UpdateInfos restores it from the created count.
        currentTotalLife = 0;

        blockSpawner.CreateBlocks(count, life);
    }

    public void DelayNextLevel()
    {
        if (OnLevelComplete != null)
            OnLevelComplete(currentLevel);

        SetLevel(currentLevel + 1);

        if (currentLevel == 10)
        {
            TenjinManager.Instance.Track10LevelAchieved();
            GAManager.Instance.TrackLevelAchieved(10);
        }
        else if (currentLevel == 20)
        {
            TenjinManager.Instance.Track20LevelAchieved();
            GAManager.Instance.TrackLevelAchieved(20);
        }
        else if (currentLevel == 40)
        {
            TenjinManager.Instance.Track40LevelAchieved();
            GAManager.Instance.TrackLevelAchieved(40);
        }
        else if (currentLevel == 50)
        {
            TenjinManager.Instance.Track50LevelAchieved();
            GAManager.Instance.TrackLevelAchieved(50);
        }
        else if (currentLevel == 100)
        {
            TenjinManager.Instance.Track100LevelAchieved();
            GAManager.Instance.TrackLevelAchieved(100);
        }

        if (ShowFSAfterLevelComplete)
        {
            // The interstitial waits until level 5 and an allowed ad slot; otherwise the next
            // level follows after a short delay.
            if (adManager != null && GameManager.Instance.FSEnabled && currentLevel >= 5 && adManager.CanShowFS())
            {
                Invoke("InvokeFS", 1);
            }
            else
            {
                Invoke("NextLevel", 0.75f);
            }
        }
        else
        {
            Invoke("NextLevel", 0.5f);
        }
    }

    public void InvokeFS()
    {
        PassiveGeneration.Instance.SetLastTimeAsNow();
        adManager.ShowInterstitial("Level up");
        // DisplayReward unsubscribes itself, so each interstitial schedules the next level only
        // once, after it is dismissed.
        adManager.OnInterstitialDismissedCallback += DisplayReward;
    }

    public void DisplayReward()
    {
        PassiveGeneration.Instance.DisplayFSReward();
        Invoke("NextLevel", 2.75f);
        adManager.OnInterstitialDismissedCallback -= DisplayReward;
    }

    /// <summary>
    /// Called by a delayer from previous level
    /// </summary>
    public void NextLevel()
    {
        GenerateLevel(currentLevel);
    }

    void UpdateInfos(int expected, double blockLife, int count)
    {
        levelIsLoading = false;
        // The spawner's actual count and block life replace the planned total, so progress matches
        // the blocks that were really spawned.
        currentTotalLife = count * blockLife;
        GameManager.Instance.UpdateUI();
    }

    void UpdateTutorial(int expected, double blockLife, int count)
    {
        var blocks = FindObjectsOfType<Block>();

        if(blocks.Length > 0)
            blocks[UnityEngine.Random.Range(0, blocks.Length)].EnableTutorial();

        // Unsubscribes after one use, so only the first level of a new save marks a tutorial
        // block.
        blockSpawner.OnAllBlocksCreated -= UpdateTutorial;
    }

    public void LoadData(LevelSystemData data)
    {
        // Must run before any level is generated, because these subscriptions drive every later
        // level.
        blockSpawner.OnAllBlocksDestroyed += DelayNextLevel;
        blockSpawner.OnAllBlocksCreated += UpdateInfos;

        //If is new save, generate level as usual
        if(data == null)
        {
            SetLevel(0);
            GenerateLevel(currentLevel);
            blockSpawner.OnAllBlocksCreated += UpdateTutorial;
        }
        else
        {
            SetLevel(data.CurrentLevel);

            // Saved blocks are reused only if some exist and the save was not taken
            // mid-generation; otherwise the level is rebuilt from its number.
            if (data.BlocksData.Blocks.Count > 0 && !data.LevelIsLoading)
                blockSpawner.LoadBlocksFromData(data.BlocksData);
            else
                GenerateLevel(currentLevel);
        }
    }

    public LevelSystemData GetLevelSystemData()
    {
        LevelSystemData data = new LevelSystemData();
        data.BlocksData = blockSpawner.GetBlocksData();
        data.LevelIsLoading = levelIsLoading;
        data.CurrentLevel = currentLevel;
        return data;
    }
}

[Serializable]
public class LevelSystemData
{
    public int CurrentLevel;
    public bool LevelIsLoading;
    public BlocksData BlocksData;
}
