/*
 * Preloads every file listed in the first column of Data/FirstLoad.txt on a background thread
 * started by the constructor. Progress jumps to 0.2 once all loads are queued, then rises as each
 * load finishes, and callers poll progress and isDone.
 */
using System.IO;
using System.Security.Cryptography;
using Csv;
using UnityEngine;

namespace PackTool
{
    /// <summary>
    /// 首次启动时，需预先加载的文件
    /// </summary>
    public class FileFirstLoad : ASyncOperation
    {
        public FileFirstLoad()
        {
            MagicThread.StartBackground(Begin);
        }

        private void Begin()
        {
            CsvReader r = new CsvReader();
            Stream stream = ResourcesPack.FindBaseStream("Data/FirstLoad.txt");
            if(stream == null)
            {
                // A missing list counts as finished, with progress left unchanged.
                isDone = true;
                return;
            }
            r.LoadStream(stream, ',',false,true);
            
            string str;
            int rowCount = r.getYCount();
            // Indexed by row, so blank rows leave null slots that the wait loop skips.
            AsyncFile[] afs = new AsyncFile[rowCount];
            for (int i = 0; i < rowCount; i++)
            {
                str = r.getStr(i, 0);
                if (string.IsNullOrEmpty(str))
                    continue;
                afs[i] = ResourcesPack.PreLoadFile(str);
            }
            progress = 0.2f;
            for (int i = 0; i < rowCount; i++)
            {
                if (afs[i] == null) continue;
                
                // Busy-waits in 10 ms steps; only the background thread blocks.
                while (!afs[i].isDone)
                {
                    System.Threading.Thread.Sleep(10);
                }
                // With 4 rows, finishing row index 1 gives 0.2 + 0.8 * 2 / 4 = 0.6.
                progress = 0.2f + 0.8f * (i + 1) / rowCount;
            }
            progress = 1f;
            isDone = true;
        }
    }
}
