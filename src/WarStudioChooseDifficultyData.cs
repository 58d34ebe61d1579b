using System.Collections.Generic;

/// <summary>
/// The difficulties offered for a boss of the war studio (module 35 command 6).
/// </summary>
public class WarStudioChooseDifficultyData
{
    public List<WarStudioDifficultyItemData> difficultyItemDatas = new List<WarStudioDifficultyItemData>();
}
