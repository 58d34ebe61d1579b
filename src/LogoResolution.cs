/*
 * Runs the startup sequence as a persistent singleton coroutine. It creates the SDK and global
 * singletons, then checks for the main OBB expansion file. If the file is missing, it downloads it
 * through ResUpdatePanel, reporting progress every 0.2 s. On success it renames the temp file into
 * place; on failure it shows an exit dialog. Afterwards it starts resource pack setup in the
 * background, hides the panel and plays a skippable fade splash and then a full-screen movie.
 * Finally it starts ResourcesCheck, passing whether the resource directory was missing at launch.
 */
using JALVIVO;
using System;
using PackTool;
using UnityEngine;
using System.IO;
using UI;
using System.Collections;

public class LogoResolution : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code sees null once this object is
    /// destroyed.
    /// </summary>
    public static LogoResolution instance { get; protected set; }

    public Camera mCamera;

    [SerializeField]
    Splash ZenvaLorSplashs;

    [SerializeField]
    Splash ZalterelSplashs;

    bool isPlayEnd;

    /// <summary>
    /// Delay in seconds after AndroidWindows.SetWindows before the startup sequence continues.
    /// </summary>
    public float window_time = 0.1f;

    void Awake()
    {
        instance = this;
        SceneDestroy.SetDontDestroyOnLoad(this.gameObject);
        StartCoroutine(AwakeInit());
    }

    IEnumerator AwakeInit()
    {
        // Captured before any download or unpacking can create the directory; the value is handed
        // to ResourcesCheck.Begin at the very end.
        bool isfirst = !System.IO.Directory.Exists(ResUnite.fullpath);

        yield return 0;
        yield return 0;

        SingletonMonoBehaviour<FenroTroSDK>.CreateInstance();
        SingletonMonoBehaviour<IOSInAppPurchaseManager>.CreateInstance();
        SingletonMonoBehaviour<ISN_Security>.CreateInstance();
        Global.CreateSingleton();
        yield return new WaitForSeconds(0.1f);
        AndroidWindows.SetWindows();
        yield return new WaitForSeconds(window_time);

        string assetPath = ResourcesPath.streamingAssetsPath;
        assetPath = ResourcesPath.LocalBasePath;

        GooglePlayDownloader.init();

        HttpDown http_obb = null;
        string mainObbPath = string.Empty;
        string obbMainFile = GooglePlayDownloader.GetOBBMainFile();
        string tempMainObbPath = Util.GetUpdateTempPath(obbMainFile);
        // A false result means the main OBB was not found locally; mainObbPath is later used as
        // the destination when the downloaded temp file is moved into place.
        if (!StreamingAssetLoad.GetOBBFile(obbMainFile,out mainObbPath))
        {
            // ResUpdatePanel registers its own instance, so the coroutine polls once per frame
            // until it exists before touching it.
            while (ResUpdatePanel.instance == null)
            {
                yield return 0;
            }
            ResUpdatePanel.instance.gameObject.SetActive(true);

            if (mCamera != null)
            {
                // Restricts rendering to this camera's own layer, e.g. layer 5 gives mask 1 << 5 =
                // 32.
                mCamera.cullingMask = 1 << mCamera.gameObject.layer;
            }
            ResUpdatePanel.instance.InitDownloader();
            // The download writes to the temp path, so an interrupted transfer never leaves a
            // partial file at mainObbPath.
            http_obb = HttpDown.Down(GooglePlayDownloader.OBBDownloadUrl + obbMainFile, tempMainObbPath, 8f);
            ResUpdatePanel.instance.StartDownload();
        }
        else 
        {
            // This branch also waits for the panel to register itself before using it.
            while (ResUpdatePanel.instance == null)
            {
                yield return 0;
            }
            ResUpdatePanel.instance.FinishDownload();
        }



        if (http_obb != null)
        {
            float speed = 0;
            float sum = 0;
            float downloaded = 0;
            float percent = 0;
            long sumSize = 0;
            int downloadedSize = 0;
            // Polls the transfer every 0.2 s and pushes a progress string to the panel until it
            // reports done.
            while (!http_obb.isDone)
            {
                string speedText = "0KB/S";
                speed = http_obb.speed;
                if (speed > 0)
                {
                    // The raw speed is divided by 1024 for the KB/S label, e.g. 2048 becomes
                    // "2.0KB/S".
                    speed = speed / 1024.0f;
                    speedText = string.Format("{0}KB/S", speed.ToString("0.0"));
                }
                sumSize = http_obb.size;
                downloadedSize = http_obb.bytesDownloaded;
                if (sumSize > 0)
                {
                    // The percentage is a fraction from 0 to 1, e.g. 52428800 of 104857600 bytes
                    // gives 0.5, shown as 50.0MB/100.0MB.
                    percent = 1.0f * downloadedSize / sumSize;
                    sum = sumSize * 1.0f / (1024 * 1024);
                    downloaded = downloadedSize * 1.0f / (1024 * 1024);
                }
                else
                {
                    // While the total size is unknown (zero or less), every figure is reset to
                    // zero so the panel shows an empty bar.
                    sumSize = 0;
                    downloadedSize = 0;
                    percent = 0;
                    sum = 0;
                    downloaded = 0;
                }
                
                string percentText = percent.ToString();
                string fractionText = string.Format("{0}MB/{1}MB", downloaded.ToString("0.0"), sum.ToString("0.0"));

                // The panel receives the three fields joined by '|', e.g.
                // "512.0KB/S|0.5|50.0MB/100.0MB".
                string info = string.Format("{0}|{1}|{2}", speedText, percentText, fractionText);
                
                ResUpdatePanel.instance.UpdateDownloading(info);
                yield return new WaitForSeconds(0.2f);

            }
            
            // FinishDownload runs before the error check, so the panel is in its finished state
            // even when the failure dialog follows.
            if (http_obb.isDone)
            {
                ResUpdatePanel.instance.FinishDownload();
            }

            if (http_obb.error != null)
            {
                Debuger.LogError(http_obb.error);
                ResUpdatePanel.instance.SetDownloadState("Download failed! Please check the network or sdcard space.");
                yield return new WaitForSeconds(1);
                // The dialog's button quits the application, and yield break ends startup without
                // initialising resources.
                ResUpdatePanel.instance.SetDialog1("Download failed! Please check the network or sdcard space.", "Exit", 3,(CE.EventArgs args)=>
                {
                    MainThread.Quit();
                    return true;
                });
                yield break;
            }
            //下载成功，删除临时文件，改成正式文件
            try
            {
                ResUpdatePanel.instance.SetDownloadState(http_obb.error);
                // The old file is deleted first because File.Move throws when the destination
                // already exists.
                if (File.Exists(mainObbPath))
                {
                    File.Delete(mainObbPath);
                }
                if (File.Exists(tempMainObbPath))
                {
                    File.Move(tempMainObbPath, mainObbPath);
                }
                ResUpdatePanel.instance.SetDownloadState("Checking downloaded files......Please wait ^_^");
            }
            catch (Exception exc)
            {
                // A failed rename is only logged; startup still continues to resource
                // initialisation.
                Debuger.LogException(exc);
            }

        }

        // Resource pack setup runs on a background thread while the splash and movie play.
        MagicThread.StartBackground(ResourcesPack.InitUnite());

        while (ResUpdatePanel.instance == null) 
        {
            yield return 0;

        }
        ResUpdatePanel.instance.gameObject.SetActive(false);
        if (mCamera != null)
        {
            mCamera.cullingMask = 1 << mCamera.gameObject.layer;
        }
        
        // Splash.Play is stepped by hand, one MoveNext per frame, so each of its yields costs
        // exactly one frame here.
        IEnumerator itor = ZalterelSplashs.Play();

        while (itor.MoveNext())
        {
            yield return 0;
        }

        itor = null;


        // If the movie cannot play, the error is logged and the normal panel is shown. Otherwise
        // the background is white for one frame, then turns black before the panel is shown.
        if (!Handheld.PlayFullScreenMovie("dallavik.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput))
        {
            Logger.LogError("play dallavik.mp4 error!");
            SetNormalShow();
        }
        else
        {
            UICamera.onClick = null;
            mCamera.backgroundColor = Color.white;
            yield return new WaitForEndOfFrame();
            mCamera.backgroundColor = Color.black;
            ResUpdatePanel.instance.gameObject.SetActive(true);
        }
        

        ResourcesCheck bc = new ResourcesCheck();

        // The check runs on this persistent object, so it survives scene loads.
        StartCoroutine(bc.Begin(isfirst));
    }

    /// <summary>
    /// Does the same as the successful movie branch, minus the one-frame white background.
    /// </summary>
    void SetNormalShow()
    {
        UICamera.onClick = null;
        mCamera.backgroundColor = Color.black;
        ResUpdatePanel.instance.gameObject.SetActive(true);
    }

    void OnFinished()
    {
        isPlayEnd = true;
    }

    [System.Serializable]
    class Splash
    {
        public TweenAlpha alpha;

        public IEnumerator Play()
        {
            bool isCheck = false;
            bool isPlayEnd = false;

            UICamera.onClick = delegate(GameObject go)
            {
                isCheck = true;
            };
            alpha.AddOnFinished(delegate()
            {
                isPlayEnd = true;
            });
            alpha.PlayForward();
            while (!isPlayEnd && !isCheck)
            {
                yield return 0;
            }
            if (!isCheck)
            {
                // The flag is reset so that the same finished callback now signals the end of the
                // reverse tween.
                isPlayEnd = false;
                alpha.PlayReverse();
                while (!isPlayEnd && !isCheck)
                {
                    yield return 0;
                }
            }
            // Clears the global click hook so later clicks are not routed to this finished splash.
            UICamera.onClick = null;
            alpha.gameObject.SetActive(false);
        }
    
    }

    void OnDestroy() 
    {
        instance = null;
    }
}
