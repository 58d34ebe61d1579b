/*
 * Runs one HTTP GET on a background thread while the caller polls the object's properties. Down
 * starts the thread and returns at once. Run streams the body to a temporary file or to memory,
 * updating bytesDownloaded and speed as it goes. On every path it sets error, finishes size, and
 * sets isDone last. A caller should read bytes or the file only after isDone is true and error is
 * null.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;

/// <summary>
/// One HTTP download on a background thread, polled through isDone/progress. With a local file
/// the body is written there (through "file.tmp", moved into place at the end), otherwise it is
/// kept in bytes. error is null on success. timeout is the seconds the server may stay silent.
/// </summary>
public class HttpDown
{
    /// <summary>
    /// Set only in Run's finally block, after error, size and bytes are written, so a caller that
    /// sees true can read them.
    /// </summary>
    public bool isDone { get; private set; }
    public string error { get; private set; }
    public long size { get; private set; }
    public int bytesDownloaded { get; private set; }
    public byte[] bytes { get; private set; }

    /// <summary>
    /// Bytes a second since the start.
    /// </summary>
    public float speed { get; private set; }

    /// <summary>
    /// This is 0 when the length is unknown, bytesDownloaded / size during the download (1000 of
    /// 4000 gives 0.25), and 1 once the download is done, including after a failure.
    /// </summary>
    public float progress
    {
        get { return isDone ? 1f : (size <= 0 ? 0f : (float)bytesDownloaded / size); }
    }

    /// <summary>
    /// The background thread does not keep the process alive, and nothing stops it once it has
    /// started.
    /// </summary>
    public static HttpDown Down(string url, string localfile, float timeout)
    {
        HttpDown down = new HttpDown();
        Thread thread = new Thread(() => down.Run(url, localfile, timeout));
        thread.IsBackground = true;
        thread.Start();
        return down;
    }

    void Run(string url, string localfile, float timeout)
    {
        DateTime begin = DateTime.Now;
        try
        {
            using (HttpClient client = new HttpClient())
            {
                // A timeout below one second is raised to one second; for example, 0.2 becomes 1.
                client.Timeout = TimeSpan.FromSeconds(Math.Max(timeout, 1f));
                // ResponseHeadersRead returns once the headers arrive, so the body is streamed in
                // the loop below instead of being buffered. .Result blocks only this worker
                // thread.
                using (HttpResponseMessage response = client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).Result)
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        error = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                        return;
                    }
                    // This is 0 when the server sends no Content-Length. In that case progress
                    // stays 0 until the end.
                    size = response.Content.Headers.ContentLength ?? 0;
                    using (Stream input = response.Content.ReadAsStreamAsync().Result)
                    {
                        string tmp = string.IsNullOrEmpty(localfile) ? null : localfile + ".tmp";
                        if (tmp != null)
                        {
                            string dir = Path.GetDirectoryName(tmp);
                            if (!string.IsNullOrEmpty(dir))
                                Directory.CreateDirectory(dir);
                        }
                        // The output is disposed before the move below, which closes the file
                        // handle on the temporary file.
                        using (Stream output = tmp == null ? (Stream)new MemoryStream() : File.Create(tmp))
                        {
                            byte[] buf = new byte[16384];
                            int n;
                            while ((n = input.Read(buf, 0, buf.Length)) > 0)
                            {
                                output.Write(buf, 0, n);
                                bytesDownloaded += n;
                                // The speed is an average since the request began, not the rate of
                                // the latest read.
                                double sec = (DateTime.Now - begin).TotalSeconds;
                                speed = sec > 0 ? (float)(bytesDownloaded / sec) : 0f;
                            }
                            if (tmp == null)
                            {
                                bytes = ((MemoryStream)output).ToArray();
                            }
                        }
                        if (tmp != null)
                        {
                            // Any file already at the target is deleted first. The finished body
                            // then replaces it, and a failed download leaves only the .tmp file.
                            if (File.Exists(localfile))
                                File.Delete(localfile);
                            File.Move(tmp, localfile);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            // GetBaseException unwraps the AggregateException that .Result throws, so the message
            // names the real cause.
            error = e.GetBaseException().Message;
        }
        finally
        {
            // When a download succeeds without a Content-Length, size becomes the byte count
            // actually received. After a failure it keeps the header value or 0.
            if (error == null && size == 0)
            {
                size = bytesDownloaded;
            }
            isDone = true;
        }
    }
}
