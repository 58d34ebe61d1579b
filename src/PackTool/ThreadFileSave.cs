/*
 * Writes byte payloads to disk on a background thread and keeps a list file with one quoted
 * "key","md5" line per entry. init opens the list file, truncating it, and writes the starting
 * dictionary. SaveFile only queues work under a lock and starts the worker on its first call. The
 * worker drains the queue in batches, writes each file and appends its line. Release polls every
 * 200 ms until the worker is idle or has ended, then stops it and closes the writer; init must run
 * first because the worker writes through the same writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

namespace PackTool
{
    public class ThreadFileSave
    {
        /// <summary>
        /// Shared by init, the worker thread and Release; the worker uses it without a lock, and
        /// only the worker writes to it while running.
        /// </summary>
        StreamWriter mWriter = null;
        Thread m_thread = null;

        /// <summary>
        /// Loop condition for the worker; cleared only by Release.
        /// </summary>
        bool IsRun = true;

        /// <summary>
        /// Set by the worker only after a 200 ms sleep on an empty queue, so Release sees the
        /// worker as idle only after a full empty pass.
        /// </summary>
        bool IsEnd = false;
        /// <summary>
        /// Set in the worker's finally block, so it also turns true when a write throws and ends
        /// the thread.
        /// </summary>
        bool IsThreadEnd = false;
        /// <summary>
        /// Guarded by a lock when adding and when draining; the worker and Release read Count
        /// without it.
        /// </summary>
        List<FileData> WaitFileList = new List<FileData>();

        public ThreadFileSave()
        {
        }

        public void init(Dictionary<string, string> Md5FileList,
            string fileName)
        {
            fileName = fileName.Replace('\\', '/');
            if (!File.Exists(fileName))
            {
                // Cuts the name at its last '/' to get the directory to create.
                var path = fileName.Substring(0, fileName.LastIndexOf('/'));
                Directory.CreateDirectory(path);
                mWriter = File.CreateText(fileName);
            }
            else
            {
                // append is false, so an existing list is truncated and rewritten from the
                // dictionary.
                mWriter = new StreamWriter(fileName, false, System.Text.Encoding.UTF8);
            }
            foreach (var item in Md5FileList)
            {
                // Uses the same "key","value" format as the worker's lines, so the list holds the
                // starting entries followed by each saved file.
                mWriter.WriteLine(string.Format("\"{0}\",\"{1}\"", item.Key, item.Value));
            }
            // Flushes so the starting entries reach disk even if no file is ever saved.
            mWriter.Flush();
        }

        public void SaveFile(string filename, byte[] data, string key, string md5)
        {
            var fileData = new FileData();
            fileData.data = data;
            fileData.filename = filename;
            fileData.md5 = md5;
            fileData.key = key;

            lock (WaitFileList)
            {
                WaitFileList.Add(fileData);
            }

            // After Release sets the thread to null, a later call starts a new worker.
            if (m_thread == null)
            {
                m_thread = new Thread(ThreadUpdate);
                m_thread.Start();
            }
        }

        void ThreadUpdate()
        {
            // Reused for every batch and cleared after it, so one allocation serves the worker's
            // whole life.
            var tempList = new List<FileData>();
            try
            {

            while (IsRun)
            {
                // An item added just after this unlocked read is picked up on the next pass.
                if (WaitFileList.Count == 0)
                {
                    System.Threading.Thread.Sleep(200);
                    IsEnd = true;
                }
                else
                {
                    IsEnd = false;

                    lock (WaitFileList)
                    {
                        // Copies and clears inside the lock, then writes outside it, so SaveFile
                        // is not blocked during disk IO.
                        tempList.AddRange(WaitFileList);
                        WaitFileList.Clear();
                    }

                    foreach (var dt in tempList)
                    {
                        var dirPath = dt.filename.Substring(0, Mathf.Max(dt.filename.LastIndexOf('/'), dt.filename.LastIndexOf('\\')));
                        if (dirPath.LastIndexOf("file://") == 0)
                        {
                            dirPath = dirPath.Substring(7);
                            Directory.CreateDirectory(dirPath);
                            dirPath = dt.filename.Substring(7);
                        }
                        else
                        {
                            Directory.CreateDirectory(dirPath);
                            dirPath = dt.filename;
                        }

                        // FileMode.OpenOrCreate does not truncate, so without this delete a
                        // shorter payload would keep the old file's trailing bytes.
                        if (File.Exists(dirPath))
                        {
                            File.Delete(dirPath);
                        }

                        var fs = new FileStream(dirPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write);
                        fs.Write(dt.data, 0, dt.data.Length);
                        fs.Flush();
                        fs.Close();//必须关闭

                        // The list line is written only after its file is fully written and
                        // closed.
                        mWriter.WriteLine(string.Format("\"{0}\",\"{1}\"", dt.key, dt.md5));
                        mWriter.Flush();
                    }
                    tempList.Clear();
                }
            }
            }
            finally
            {
                // Lets Release finish even if the loop threw instead of leaving through IsRun.
                IsThreadEnd = true;
            }
        }

        public void Release()
        {
            if (m_thread == null)
            {
                if (mWriter != null)
                {
                    mWriter.Flush();
                    mWriter.Close();
                }
                return;
            }
            while (true)
            {
                if (IsRun)
                {
                    // Stops the worker once it has ended or reports idle with an empty queue.
                    if (IsThreadEnd || (IsEnd &&
                        WaitFileList.Count == 0))
                    {
                        IsRun = false;
                    }
                }
                else
                {
                    // Waits for the worker to leave its loop, at most about one sleep, before
                    // closing the writer, so no line is written to a closed writer.
                    if (IsThreadEnd)
                    {
                        m_thread = null;
                        if (mWriter != null)
                        {
                            mWriter.Close();
                            mWriter = null;
                        }
                        break;
                    }
                }
                System.Threading.Thread.Sleep(200);
            }
        }

        /// <summary>
        /// One queued write: target path, bytes, and the key/md5 pair recorded in the list file.
        /// </summary>
        class FileData
        {
            public string filename;
            public byte[] data;
            public string key;
            public string md5;
        }
    }
}
