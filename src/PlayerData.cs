/*
 * Static load and save helpers over PlayerPrefs for progress values and JSON snapshots. Doubles
 * are stored as invariant-culture strings because PlayerPrefs holds only int, float and string
 * values. Objects are serialized with JsonUtility. For each object helper, passing null deletes
 * the key, and loading an absent key returns null or default.
 */
using System.Globalization;
using UnityEngine;

public class PlayerData
{
	private const string LEVEL_KEY = "level";
	private const string SCORE_KEY = "score";
	private const string TOTAL_SCORE_KEY = "total_score";
	private const string TEMP_SCORE_KEY = "temp_score";
	private const string XP_KEY = "xp";
	private const string TAP_LEVEL_KEY = "tap_level";
	private const string BALL_DATA_KEY = "ball_data_";
	private const string BLOCKS_DATA_KEY = "blocks_data";
	private const string BALL_MANAGER_KEY = "ball_manager_data";
	private const string LEVEL_DATA_KEY = "LevelSystemData";
	private const string REVENUE_MULTIPLIER_KEY = "RevenueMultiplier";

	private const string VERSION_KEY = "GameVersion";
	private const string VERSION_NUMBER = "2.0";

	public static void Reset() {
	}

	public static bool NeedReset()
	{
		return false;
	}

	public static int GetLevel()
	{
		// A player with no saved level starts at 1.
		return PlayerPrefs.GetInt(LEVEL_KEY, 1);
	}

	public static void SaveLevel(int level)
	{
		PlayerPrefs.SetInt(LEVEL_KEY, level);
	}

	public static double GetScore()
	{
		// Parsed with the invariant culture, matching ToString in SaveScore, so a change of device
		// culture reads the same value. A malformed stored string throws here.
		return double.Parse(PlayerPrefs.GetString(SCORE_KEY, "0"), CultureInfo.InvariantCulture);
	}

	public static void SaveScore(double score)
	{
		PlayerPrefs.SetString(SCORE_KEY, score.ToString(CultureInfo.InvariantCulture));
	}

	public static int GetRevenueMultiplier()
	{
		return PlayerPrefs.GetInt(REVENUE_MULTIPLIER_KEY, 1);
	}

	public static void SaveRevenueMultiplier(int mult)
	{
		PlayerPrefs.SetInt(REVENUE_MULTIPLIER_KEY, mult);
	}

	public static double GetTotalScore()
	{
		// Parsed with the invariant culture like GetScore, so a malformed stored string throws
		// here as well.
		return double.Parse(PlayerPrefs.GetString(TOTAL_SCORE_KEY, "0"), CultureInfo.InvariantCulture);
	}

	public static void SaveTotalScore(double totalScore)
	{
		PlayerPrefs.SetString(TOTAL_SCORE_KEY, totalScore.ToString(CultureInfo.InvariantCulture));
	}

	public static double GetTempScore()
	{
		return double.Parse(PlayerPrefs.GetString(TEMP_SCORE_KEY, "0"), CultureInfo.InvariantCulture);
	}

	public static void SaveTempScore(double tempScore)
	{
		PlayerPrefs.SetString(TEMP_SCORE_KEY, tempScore.ToString(CultureInfo.InvariantCulture));
	}

	public static double GetXp()
	{
		return double.Parse(PlayerPrefs.GetString(XP_KEY, "0"), CultureInfo.InvariantCulture);
	}

	public static void SaveXp(double xp)
	{
		PlayerPrefs.SetString(XP_KEY, xp.ToString(CultureInfo.InvariantCulture));
	}

	public static BallData GetBall(string ballId)
	{
		// Each ball has its own key, made of the prefix plus its id.
		string key = BALL_DATA_KEY + ballId;
		if (PlayerPrefs.HasKey(key))
			return JsonUtility.FromJson<BallData>(PlayerPrefs.GetString(key));
		return null;
	}

	public static void SaveBall(string ballId, BallData data)
	{
		string key = BALL_DATA_KEY + ballId;
		// Saving null clears the stored ball, so GetBall then returns null.
		if (data != null)
			PlayerPrefs.SetString(key, JsonUtility.ToJson(data));
		else if (PlayerPrefs.HasKey(key))
			PlayerPrefs.DeleteKey(key);
	}

	public static BlocksData GetBlocks()
	{
		if (PlayerPrefs.HasKey(BLOCKS_DATA_KEY))
			return JsonUtility.FromJson<BlocksData>(PlayerPrefs.GetString(BLOCKS_DATA_KEY));
		return null;
	}

	public static void SaveBlocks(BlocksData data)
	{
		// Saving null removes the block layout, after which GetBlocks returns null and
		// BlockSpawner.LoadBlocksFromData restores nothing.
		if (data != null)
			PlayerPrefs.SetString(BLOCKS_DATA_KEY, JsonUtility.ToJson(data));
		else if (PlayerPrefs.HasKey(BLOCKS_DATA_KEY))
			PlayerPrefs.DeleteKey(BLOCKS_DATA_KEY);
	}

	public static void Save<T>(T data)
	{
		// The key is the type's name as Type.ToString reports it, namespace included. Each type
		// therefore has one slot, and renaming or moving the type leaves earlier data unread.
		string key = typeof(T).ToString();
		if (data != null)
			PlayerPrefs.SetString(key, JsonUtility.ToJson(data));
		else if (PlayerPrefs.HasKey(key))
			PlayerPrefs.DeleteKey(key);
	}

	public static T Load<T>() 
	{
		string key = typeof(T).ToString();
		if (PlayerPrefs.HasKey(key))
			return JsonUtility.FromJson<T>(PlayerPrefs.GetString(key));
		// For a class type, default is null, so callers must check the result before use.
		return default(T);
	}

	public static void SaveTapLevel(int level)
	{
		PlayerPrefs.SetInt(TAP_LEVEL_KEY, level);
	}

	public static int GetTapLevel()
	{
		// Unlike the level, the tap level defaults to 0.
		return PlayerPrefs.GetInt(TAP_LEVEL_KEY, 0);
	}

	public static bool HasSeenUpgradeTutorial()
	{
		// Only the key's presence counts; the stored value is never read.
		return PlayerPrefs.HasKey("UPGRADE_TUTORIAL");
	}

	public static void UpgradeTutorialSeen()
	{
		PlayerPrefs.SetInt("UPGRADE_TUTORIAL", 1);
	}

	public static LevelSystemData GetLevelSystemData() {
		if (PlayerPrefs.HasKey(LEVEL_DATA_KEY))
			return JsonUtility.FromJson<LevelSystemData>(PlayerPrefs.GetString(LEVEL_DATA_KEY));
		return null;
	}

	public static void SaveLevelSystemData(LevelSystemData data) {
		if (data != null)
			PlayerPrefs.SetString(LEVEL_DATA_KEY, JsonUtility.ToJson(data));
		else if (PlayerPrefs.HasKey(LEVEL_DATA_KEY))
			PlayerPrefs.DeleteKey(LEVEL_DATA_KEY);
	}
}
