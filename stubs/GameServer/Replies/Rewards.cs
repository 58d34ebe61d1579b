// Stand-in for the game's servers: the rewards of the game's reward table (Data/Config/reward.csv:
// id, title, its item as "itemId|count"), given to the player with the pushes the client reads.
namespace GameServer
{
    static class Rewards
    {
        /// <summary>
        /// Gives the reward's item, times over, to the bag (each pushed as Items.Give does); a
        /// reward the table does not hold gives nothing.
        /// </summary>
        public static void Give(GameTcpServer.Connection con, string rewardId, int times = 1)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/reward.csv"))
            {
                string[] item = row.Length > 2 && row[0] == rewardId ? row[2].Split('|') : new string[0];
                if (item.Length == 2)
                    Items.Give(con, item[0], int.Parse(item[1]) * times);
            }
        }
    }
}
