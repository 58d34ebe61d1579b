/*
 * Parses star-box reward config, in which each entry is "rewardId|star". ParseAll splits the input
 * with StringUtils.ParseStrList, runs Parse on each piece and drops the ones that fail.
 */
using System.Collections.Generic;

public class LevelStarReward {
	public int star;
	public string rewardId;

	public LevelStarReward(int star, string rewardId)
	{
		this.star = star;
		this.rewardId = rewardId;
	}
    /**
     * return List<LevelStarReward>
     */
    public static List<LevelStarReward> ParseAll(string data) {
        List<string> inputData = StringUtils.ParseStrList(data);
        List<LevelStarReward> outputData = new List<LevelStarReward>(inputData.Count);
        foreach (string inputSub in inputData) {
            LevelStarReward outputSub = Parse(inputSub);
            if (outputSub != null) {
                outputData.Add(outputSub);
            }
        }
        // Capacity is trimmed because invalid entries were skipped after the list was sized to the
        // input count.
        outputData.Capacity = outputData.Count;
        return outputData;
    }
    /**
     * return LevelStarReward
     */
    public static LevelStarReward Parse(string data) {
        // For "box01|3" this gives star 3 and rewardId "box01", and segments after the second are
        // ignored; "box01" alone or "|3" logs an error and returns null.
        string[] arr = data.Split('|');
        int star;
        if (arr.Length < 2 || string.IsNullOrEmpty(arr[0]) || !int.TryParse(arr[1], out star)) {
            Debuger.LogError("星级宝箱参数出错");
            return null;
        }
        return new LevelStarReward(star, arr[0]);
    }
}
