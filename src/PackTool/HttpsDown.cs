/*
 * Downloads one file by trying a list of URLs in order until one succeeds, copying the active
 * HttpDown's size, progress, bytes downloaded and speed onto its own ASyncOperation fields. The
 * constructor hands HttpDownFiles to MagicThread.StartBackground, and that routine polls each
 * attempt every half second. If every URL fails, or the list is empty, it finishes with an error
 * naming all the URLs.
 */
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PackTool
{
    /// <summary>
    /// 下载文件多个地址
    /// </summary>
    public class HttpsDown : ASyncOperation
    {
        public HttpsDown(List<string> urls, string localfile, float outtime = 5f)
        {
            this.size = 0;
            this.speed = 0;
            this.bytes = null;
            this.downsize = 0;
            MagicThread.StartBackground(HttpDownFiles(urls, localfile, outtime));
        }

        public long size
        {
            get;
            protected set;
        }

        public float speed
        {
            get;
            protected set;
        }

        public byte[] bytes
        {
            get;
            protected set;
        }

        public long downsize
        {
            get;
            protected set;
        }

        IEnumerator HttpDownFiles(List<string> urls, string localfile, float outtime)
        {
            yield return 0;

            for (int i = 0; i < urls.Count; i++)
            {
                string url = urls[i];

                var hd = HttpDown.Down(url, localfile, outtime);
                while (true)
                {
                    // size is taken from the first attempt that reports one and is not reset when
                    // a later URL is tried.
                    if (this.size == 0 && hd.size != 0)
                    {
                        this.size = hd.size;
                    }

                    if (hd.isDone)
                    {
                        // Copies each attempt's error. A failure leaves error set while the next
                        // URL is tried, and success clears it before isDone is set.
                        if ((this.error = hd.error) == null)
                        {
                            this.bytes = hd.bytes;
                            this.speed = hd.speed;
                            this.progress = 1f;
                            this.error = null;
                            this.isDone = true;
                            yield break;
                        }
                        else break;
                    }
                    else
                    {
                        this.downsize = hd.bytesDownloaded;
                        this.speed = hd.speed;
                        this.progress = hd.progress;
                        // Blocks the running thread for half a second between polls.
                        Thread.Sleep(500);
                    }
                }
            }


            this.error = Util.UnionURL(urls) + " error!";
            this.progress = 1f;
            this.isDone = true;
        }
    }
}
