using System.Collections.Generic;
using Csv;

namespace JALVIVO
{
    /// <summary>
    /// An animated emoticon ("#a" name "#a" in the markup): its frame sprites, shown in turn every
    /// interval seconds. Loaded from Data/Config/CartoonConfig.csv: name, interval, the frame
    /// sprite names separated by '|'. The name is what a chat message carries ("#12").
    /// </summary>
    public class CartoonConfig
    {
        public string name;
        public float interval;
        public string[] spriteNames;

        static Dictionary<string, CartoonConfig> mConfigs = new Dictionary<string, CartoonConfig>();
        static List<CartoonConfig> mList = new List<CartoonConfig>();

        /// <summary>
        /// All emoticons in table order.
        /// </summary>
        public static List<CartoonConfig> All
        {
            get
            {
                return mList;
            }
        }

        /// <summary>
        /// Clears first so a second call reloads. Rows without a name or frames are skipped; a
        /// repeated name keeps the first row.
        /// </summary>
        public static void Init()
        {
            mConfigs.Clear();
            mList.Clear();
            CsvReader csv = new CsvReader();
            csv.LoadURL("Data/Config/CartoonConfig.csv", ',', false, true);
            for (int i = 0; i < csv.getYCount(); ++i)
            {
                int idx = 0;
                CartoonConfig config = new CartoonConfig();
                config.name = csv.getStr(i, idx++);
                config.interval = csv.getFloat(i, idx++, 0.1f);
                string frames = csv.getStr(i, idx++);
                if (string.IsNullOrEmpty(config.name) || string.IsNullOrEmpty(frames))
                {
                    continue;
                }
                config.spriteNames = frames.Split('|');
                if (config.interval <= 0f)
                {
                    config.interval = 0.1f;
                }
                if (mConfigs.ContainsKey(config.name))
                {
                    Debuger.LogError("表情配置名字重复：" + config.name);
                    continue;
                }
                mConfigs.Add(config.name, config);
                mList.Add(config);
            }
        }

        /// <summary>
        /// The emoticon of that name, or null (logged when isLog is true).
        /// </summary>
        public static CartoonConfig Get(string name, bool isLog)
        {
            CartoonConfig config = null;
            if (name == null || !mConfigs.TryGetValue(name, out config))
            {
                if (isLog)
                {
                    Debuger.LogError("表情配置找不到：" + name);
                }
            }
            return config;
        }
    }
}
