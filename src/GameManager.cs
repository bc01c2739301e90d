/*
 * Holds the session's score, level and upgrade state as a singleton and ties the other managers
 * together. Awake gathers the balls under BallsGroup. Start restores saved progress, builds one
 * upgrade panel for the tap and one for each ball, and then either starts block spawning or hands
 * levels to LevelSystem. Every income source goes through IncrementScore, which applies the
 * revenue multiplier and updates the lifetime total plus either the spendable or the pending
 * score, and most state changes end in UpdateUI. Update turns touches into block hits, and all
 * state is written back through PlayerData when the app pauses or quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can reach it from their own Start.
    /// </summary>
    public static GameManager Instance;

    public UpgradeUI UpgradeUIPrefab;
    public Transform UpgradeParent;

    /// <summary>
    /// When true, income collects in _tempScore until CollectTempScore moves it to the spendable
    /// score through the reward animation. When false, income goes straight into _score.
    /// </summary>
    [SerializeField]
    private bool useTempScore;

    public BlockSpawner BlockSpawner;
    [SerializeField]
    private BoosterManager boosterManager;

    public Tap Tap;
    public GameObject BallsGroup;

    public LevelSystem LevelSystem;
    /// <summary>
    /// Chooses between the built-in XP levels and LevelSystem's block-clearing levels for the level
    /// shown, the progress bar and saving.
    /// </summary>
    public bool UseLevelSystem;

    public bool AdsEnabled;
    public bool BannerEnabled;
    public bool FSEnabled;

    public bool UseNewReward;

    // Curently used balls
    Ball[] _balls;

    // Level management
    int _level;
    /// <summary>
    /// After each IncrementXp call this stays below _nextLevelXp, because any excess is turned into
    /// levels.
    /// </summary>
    double _xp;
    double _nextLevelXp;

    // Level elements
    double _blocksLife;

    // saved score
    double _score;
    /// <summary>
    /// Amounts added here already include the revenue multiplier.
    /// </summary>
    double _tempScore;
    /// <summary>
    /// Lifetime earnings. After loading, only IncrementScore changes it; spending and temp-mode
    /// reward animations leave it untouched.
    /// </summary>
    double _totalScore;

    // Balls

    bool _ballsHaveBeenLoaded;

    // Ads
    AdManager adManager;

    // Active idle revenue per second
    double _currentGeneration;

    // List of all revenu per second
    List<double> _revenus;

    // Revenue multiplier
    int revenueMultiplier;

    //FS
    public static int SecondsBetweenFS = 45;

    // Settings
    const float XpMultiplier = 1.3f;
    const int BaseXp = 5;
    const float LifeMultiplier = 1.25f;
    const int BaseLife = 10;

    private void Awake()
    {
        Instance = this;
        _ballsHaveBeenLoaded = false;
        // Collected once here, so the ball set is fixed to the children present at Awake.
        // GetComponentsInChildren skips inactive children by default.
        _balls = BallsGroup.GetComponentsInChildren<Ball>();

        _revenus = new List<double>();
    }

    private void Start()
    {
        adManager = FindObjectOfType<AdManager>();
        // Purchases are loaded before ads are fetched, so a player who bought no-ads gets neither
        // a banner nor an interstitial requested.
        InAppManager.LoadPurchases();
        if (adManager != null && AdsEnabled)
        {
            adManager.FetchAds(BannerEnabled && !InAppManager.HasPurchasedNoAds, FSEnabled && !InAppManager.HasPurchasedNoAds);
        }

        // Load level
        _level = PlayerData.GetLevel();
        // The XP threshold and block life depend on the level, so they are computed only after the
        // level has been read.
        _nextLevelXp = GetNextLevelXp(_level);
        _blocksLife = GetBlocksLife(_level);

        // Load revenue multiplier
        revenueMultiplier = PlayerData.GetRevenueMultiplier();

        // Load stats
        _totalScore = PlayerData.GetTotalScore();
        _score = PlayerData.GetScore();
        _tempScore = PlayerData.GetTempScore();

        // Load Xp
        _xp = PlayerData.GetXp();

        // Load Tap
        Tap.Upgrade.SetLevel(PlayerData.GetTapLevel());
        // The tap's level is restored first, so its panel is created for an upgrade already at its
        // saved level.
        CreateUpgradeUIForTap();

        // Load Balls and giv
        foreach (Ball ball in _balls)
        {
            ball.LoadSave(PlayerData.GetBall(ball.Upgrade.Id));
            CreateUpgradeUIFor(ball);
        }
        // Set only after every ball has its saved data, so HasLoadedPower tells callers when
        // GetTotalPower reflects the save.
        _ballsHaveBeenLoaded = true;

        // The booster manager is optional; without one, booster data is neither loaded nor saved.
        if(boosterManager != null)
            boosterManager.LoadBoostersData(PlayerData.Load<BoostersData>());

        // If level system is not user, spawn blocks like normal
        if (!UseLevelSystem)
            BlockSpawner.StartSpawn();
        else
            LevelSystem.LoadData(PlayerData.GetLevelSystemData());

        UpdateUI();
        // Samples income once per second for as long as this component runs.
        StartCoroutine(CalculateActiveGeneration());

        PassiveGeneration.Instance.DisplayReward(true, true);
    }

    private void Update()
    {
        // Touches are ignored while the passive-generation reward is on screen, so taps on that
        // panel do not also hit blocks.
        if(!PassiveGeneration.Instance.IsDisplayed())
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                // Only the frame in which a finger lands counts, so a held or dragged finger hits
                // once.
                if (touch.phase == TouchPhase.Began)
                {
                    TouchWorld(touch.position);
                }
            }
        }
    }

    void CreateUpgradeUIForTap()
    {
        UpgradeUI newUpgradeUI = Instantiate(UpgradeUIPrefab);
        // With worldPositionStays false, the panel keeps the prefab's local layout under
        // UpgradeParent rather than its world position.
        newUpgradeUI.transform.SetParent(UpgradeParent, false);
        Tap.Upgrade.SetUpgradeUI(Tap.gameObject, newUpgradeUI, Color.white);
    }

    void CreateUpgradeUIFor(Ball ball)
    {
        // Create Upgrade UI
        UpgradeUI newUpgradeUI = Instantiate(UpgradeUIPrefab);
        newUpgradeUI.transform.SetParent(UpgradeParent, false);
        // Balls tint their panel with their sprite color, while the tap uses white.
        ball.Upgrade.SetUpgradeUI(ball.gameObject, newUpgradeUI, ball.GetSpriteColor());
    }

    /// <summary>
    /// Saving happens here and on pause, so progress is kept whichever way the app ends. An
    /// analytics profile update with score, total and level follows each save.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveGame();
        MixpanelManager.Instance.SetPeople(GetScore(), GetTotalScore(), GetLevel());
    }

    private void OnApplicationPause(bool paused)
    {
        if(paused)
        {
            SaveGame();
            MixpanelManager.Instance.SetPeople(GetScore(), GetTotalScore(), GetLevel());
        }
    }

    public void CollectTempScore()
    {
        // An interstitial may be shown first; the reward animation starts either way.
        if(adManager != null && adManager.CanShowFS())
            adManager.ShowInterstitial("Collect score button");

        // The temp score is passed by value, so resetting it below does not change the amount
        // being animated. It already holds the revenue multiplier, which RewardAnim applies, so it
        // is divided out here.
        StartCoroutine(RewardAnim(1f, _tempScore / GetRevenueMultiplier()));

        // Reset temp score
        _tempScore = 0;
    }

    private void SaveGame()
    {
        // _level is saved even when the level system is on, where LevelSystem's own data holds the
        // level that is shown.
        PlayerData.SaveLevel(_level);
        PlayerData.SaveScore(_score);
        PlayerData.SaveTotalScore(_totalScore);
        PlayerData.SaveTempScore(_tempScore);
        PlayerData.SaveXp(_xp);

        // Save Tap
        PlayerData.SaveTapLevel(Tap.Upgrade.GetCurrentLevel());

        // Save Blocks
        PlayerData.SaveBlocks(BlockSpawner.GetBlocksData());

        // Save Revenue Multiplier
        PlayerData.SaveRevenueMultiplier(revenueMultiplier);

        // Save Booster Data
        if(boosterManager != null)
            PlayerData.Save<BoostersData>(boosterManager.GetBoostersData());

        // Save Level System
        if (UseLevelSystem)
            PlayerData.SaveLevelSystemData(LevelSystem.GetLevelSystemData());

        // Save Balls
        foreach (Ball ball in _balls)
        {
            PlayerData.SaveBall(ball.Upgrade.Id, ball.GetData());
        }
    }

    void TouchWorld(Vector2 screenPos)
    {
        // Mouse down, Tap the screen !
        // Check if the point is in the game
        Vector3 vectorPos = Camera.main.ScreenToWorldPoint(screenPos);
        // ScreenToWorldPoint keeps the camera's depth, so z is zeroed before testing against the
        // play area.
        vectorPos.z = 0.0f;
        if (BlockSpawner.PointIsInGame(vectorPos))
        {
            // Check if the mouse is touching a block
            Vector2 pos = new Vector2(vectorPos.x, vectorPos.y);

            // SLOW
            Block[] blocks = FindObjectsOfType<Block>();
            foreach (var block in blocks)
            {
                // Any block whose centre lies within 0.5 world units is hit, so one tap can strike
                // several nearby blocks. Each one receives the tap's current value, and its result
                // goes to Tap.OnBlockHit.
                if (Vector2.Distance(pos, block.transform.position) < 0.5f)
                {
                    //Tap started, pass values
                    Tap.OnBlockHit(block.OnBlockTouch(Tap.Upgrade.GetCurrentValue()));
                }
            }
        }
    }

    public void AddPowerMultiplier(int mult)
    {
        // The same multiplier goes to every ball's upgrade; RemovePowerMultiplier is the matching
        // call.
        foreach (Ball ball in _balls)
        {
            ball.Upgrade.AddMultiplier(mult);
        }
    }

    public void RemovePowerMultiplier(int mult)
    {
        foreach (Ball ball in _balls)
        {
            ball.Upgrade.RemoveMultiplier(mult);
        }
    }

    public void AddTapMultiplier(int mult)
    {
        Tap.Upgrade.AddMultiplier(mult);
    }

    public void RemoveTapMultiplier(int mult)
    {
        Tap.Upgrade.RemoveMultiplier(mult);
    }

    public int GetRevenueMultiplier()
    {
        return revenueMultiplier;
    }

    public void SetRevenueMultiplier(int newValue)
    {
        revenueMultiplier = newValue;

        // A multiplier of 1 means no bonus, so the bonus indicator shows only for other values.
        if (revenueMultiplier == 1)
            GameUIManager.Instance.SetRevenueBonus(false);
        else
            GameUIManager.Instance.SetRevenueBonus(true);
    }

    public double GetTotalPower()
    {
        // Sum of every ball's current upgrade value; see HasLoadedPower for whether saved levels
        // are in yet.
        double power = 0;
        foreach (var ball in _balls)
        {
            power += ball.Upgrade.GetCurrentValue();
        }
        return power;
    }

    public bool HasLoadedPower()
    {
        return _ballsHaveBeenLoaded;
    }

    public int GetLevel()
    {
        // LevelSystem counts from 0, so one is added for display; the built-in level is shown as
        // stored.
        if(UseLevelSystem)
            return LevelSystem.GetCurrentLevel() + 1;
        else
            return _level;
    }

    public void RefreshAllUpgradeText()
    {
        Tap.Upgrade.RefreshUpgradeText();
        foreach (Ball ball in _balls)
        {
            ball.Upgrade.RefreshUpgradeText();
        }
    }

    public double GetCurrentBlocksLife()
    {
        return _blocksLife;
    }

    public Ball[] GetBalls()
    {
        return _balls;
    }

    public double GetScore()
    {
        return _score;
    }

    public double GetTotalScore()
    {
        return _totalScore;
    }

    // Called by all income sources
    public void IncrementScore(double amount)
    {
        // The multiplier applies here. For example, 50 with a multiplier of 2 adds 100 to the
        // total and to either the pending or the spendable score.
        amount *= revenueMultiplier;

        _totalScore += amount;

        if (useTempScore)
        {
            _tempScore += amount;
        }
        else
        {
            _score += amount;
        }
        UpdateUI();
    }

    public void AddReward(double amount)
    {
        // With the new reward the amount counts up on screen over one second; otherwise it lands
        // in one step through IncrementScore, with the same multiplier either way.
        if(UseNewReward)
        {
            //Score gained from reward anim
            StartCoroutine(RewardAnim(1, amount));
        }
        else
        {
            IncrementScore(amount);
        }
    }

    IEnumerator RewardAnim(float duration, double amount)
    {
        // Both the displayed amount and the added amounts include the revenue multiplier.
        double realAmount = amount * GetRevenueMultiplier();

        GameUIManager.Instance.SetRewardText("+" + realAmount.ToShortString());

        // The full amount stays on screen for half a second before counting starts.
        yield return new WaitForSeconds(0.5f);

        float seconds = 0;
        double reward = realAmount;
        double amountAdded = 0;
        while (seconds < duration)
        {
            // Each frame adds its share of the reward by frame time; with a duration of 1, 300 in
            // total and a frame time of 0.02, that is 6 per frame. The last share is cut to what is
            // left, so the total added never passes the reward.
            double rewardPerLoop = Math.Min(Time.deltaTime / duration * realAmount, realAmount - amountAdded);

            reward -= rewardPerLoop;
            amountAdded += rewardPerLoop;

            // In temp-score mode the shares go straight to the spendable score, skipping both
            // _tempScore and the lifetime total.
            if (useTempScore)
            {
                _score += rewardPerLoop;
                UpdateUI();
            }
            else
            {
                // IncrementScore applies the multiplier that realAmount already holds.
                IncrementScore(rewardPerLoop / GetRevenueMultiplier());
            }

            // Shows what is still to be added, counting down toward zero.
            GameUIManager.Instance.SetRewardText("+" + reward.ToShortString());

            seconds += Time.deltaTime;
            yield return null;
        }

        GameUIManager.Instance.SetRewardText(string.Empty);

        // Check if there is some missing amount from the gain,
        // all the time the amount added is less than the total amount to add
        double lastAmount = realAmount - amountAdded;

        // Any amount the loop left unadded follows the same path as the per-frame shares.
        if(lastAmount > 0)
        {
            if (useTempScore)
            {
                _score += lastAmount;
                UpdateUI();
            }
            else
            {
                IncrementScore(lastAmount / GetRevenueMultiplier());
            }
        }

        reward -= lastAmount;
        amountAdded += lastAmount;
    }

    //used for upgrading and unlock balls
    public void RemoveScore(double value)
    {
        // Only the spendable score drops; the lifetime total is unaffected.
        _score -= value;
        UpdateUI();
    }

    public void OnBlockDestroyed(Block destroyedBlock)
    {
        // Every destroyed block gives one XP, whatever its life.
        IncrementXp(1);
    }

    public void IncrementXp(double amount)
    {
        _xp += amount;
        // Loops so that one large gain can cross several levels, and IncrementLevel raises the
        // threshold on each pass. Example: at level 1 the threshold is 6.5; with 6 XP, adding 1
        // leaves 0.5 and moves to level 2, whose threshold is 8.45.
        while (_xp >= _nextLevelXp)
        {
            _xp -= _nextLevelXp;
            IncrementLevel(1);
        }

        UpdateUI();
    }

    public double GetXp()
    {
        return _xp;
    }

    // ---------------------------------------
    // FORMULAS
    public static double GetBlocksLife(int level)
    {
        // Level 1 gives BaseLife, which is 10; level 3 gives 10 * 1.25^2 = 15.625.
        return BaseLife * Math.Pow(LifeMultiplier, level - 1);
    }

    public static double GetNextLevelXp(int level)
    {
        // Level 0 needs 5 XP; level 2 needs 5 * 1.3^2 = 8.45.
        return BaseXp * Math.Pow(XpMultiplier, level);
    }

    public double GetCurrentNextLevelXp()
    {
        return _nextLevelXp;
    }

    public void IncrementLevel(int amount)
    {
        _level += amount;

        // Analytics receive the new level together with the current score and total.
        MixpanelManager.Instance.TrackLevelUp(_level, GetScore(), GetTotalScore());

        //Update blocks life and next level xp
        _blocksLife = GetBlocksLife(_level);
        _nextLevelXp = GetNextLevelXp(_level);

        UpdateUI();
    }

    // Get current generation
    public double GetActiveGeneration()
    {
        return _currentGeneration;
    }

    // Get average generation of all revenues
    public double GetAverageGeneration()
    {
        // Only seconds that had income are averaged, because CalculateActiveGeneration skips empty
        // ones. Gains of 10, 0 and 20 store [10, 20], for an average of 15; with no samples the
        // result is 0.
        double sum = 0;
        foreach (var revenu in _revenus)
        {
            sum += revenu;
        }

        if(_revenus.Count > 0)
            return sum / _revenus.Count;
        else
            return 0;
    }

    IEnumerator CalculateActiveGeneration()
    {
        double lastScore = GetTotalScore();
        while(true)
        {
            // Measured from the lifetime total, so spending never shows up as negative income.
            double generation = GetTotalScore() - lastScore;

            // Only add and check the generation if it's over 0
            if (generation > 0)
            {
                _revenus.Add(generation);
                // This keeps the last positive second and is not reset to 0 when income stops.
                _currentGeneration = generation;
            }

            lastScore = GetTotalScore();

            // A realtime wait keeps the one-second sample period independent of Time.timeScale.
            yield return new WaitForSecondsRealtime(1);
        }
    }

    public void UpdateUI()
    {
        GameUIManager.Instance.SetScoreText(_score.ToShortString());

        if (useTempScore)
        {
            GameUIManager.Instance.SetTempScoreText(_tempScore.ToShortString());
        }

        GameUIManager.Instance.SetLevelText(GetLevel().ToString());

        // Set progress
        if(UseLevelSystem)
        {
            GameUIManager.Instance.SetProgress(LevelSystem.GetLevelPercent());
        }
        else
        {
            // Fraction of the way to the next level; for example, 3 of 6.5 XP gives about 0.46.
            GameUIManager.Instance.SetProgress((float)(_xp / _nextLevelXp));
        }

        // Upgrade texts are refreshed on every score, XP or level change, because each of those
        // paths ends here.
        RefreshAllUpgradeText();
    }
}
