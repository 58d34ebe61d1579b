/*
 * Loads scene-animation prefabs and plays the USSequencer timelines inside them by name, as a
 * singleton that survives scene loads. SetResPath queues prefab paths, and the first PlayerAnim
 * runs InstanceCG, which creates one AnimData per path; each AnimData loads its prefab
 * asynchronously, instantiates it inactive and indexes its child sequencers by name. PlayerAnimImp
 * waits for loading, finds the named sequencer, activates and plays it, and shows a skip button.
 * Finishing or stopping goes through OnPlayFinsihed to OnCameraEnd, which restores the scene, runs
 * the end callback, fires sceneAnimEnd and frees prefabs whose sequencers have all played.
 */
using UnityEngine;
using WellFired;
using PackTool;
using System.Collections;
using System.Collections.Generic;

public class SceneAnimPlayer : MonoBehaviour
{
    public enum State
    {
        Null,
        Initing,
        Done,
    }
    /// <summary>
    /// Moves from Null to Initing to Done in InstanceCG. SetResPath and abort put it back to Null.
    /// </summary>
    public State isInit { get; private set; }

    static SceneAnimPlayer sInstance = null;

    public static SceneAnimPlayer Instance
    {
        // When no instance exists, creates a GameObject and adds the component. Awake then also
        // assigns sInstance.
        get
        {
            if (sInstance != null)
                return sInstance ;
            GameObject gb = new GameObject("SceneAnimPlayer");
            
            sInstance = gb.AddComponent<SceneAnimPlayer>() ;
            
            return sInstance;
        }
    }

    void Awake()
    {
        isInit = State.Null;
        sInstance = this;
        SceneDestroy.SetDontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        sInstance = null;
    }

	/// <summary>
	/// Holds one loaded prefab instance and its child sequencers, keyed by GameObject name.
	/// </summary>
	class AnimData
	{
		public class Anim
		{
			public USSequencer seq ;
			public bool isPlayed = false ;

			public string name
			{
				get { return seq == null ? string.Empty : seq.name ; } 
			}
		}
        /// <summary>
        /// A static scratch list shared by every AnimData, cleared before each fill.
        /// </summary>
        static List<USSequencer> s_sequencers = new List<USSequencer>(); 
		public GameObject mRoot = null ;
		public string mName = null;

		// prefab 引用
		public PrefabLoad.PrefabData mPrefabLoad = null ;
		// 多个序列列表
		public Dictionary<string, Anim> mSequencerList = new Dictionary<string, Anim>();

		// 是否加载完毕
		public bool isDone { get; protected set ; }

		/// <summary>
		/// Also true when the dictionary is empty, so a failed or sequencer-less prefab counts as
		/// played and DestroyPlayend removes it.
		/// </summary>
		public bool isAllPlayed
		{
			get {
                foreach (var pair in mSequencerList)
                {
                    if (!pair.Value.isPlayed)
						return false ;
				}
				return true ;
			}
		}

		/// <summary>
		/// Marks any pending load cancelled, releases its reference, drops the sequencers and
		/// destroys the instance.
		/// </summary>
		public void abort()
		{
			if(mPrefabLoad != null)
			{
                mPrefabLoad.isCancel = true;
                mPrefabLoad.SubRef();
				mPrefabLoad = null ;
			}
			mSequencerList.Clear();
			if(mRoot != null)
			{
                AssetsUnLoadLite.Destroy(mRoot);
				mRoot = null ;
			}
		}

		public Anim Get(string name)
		{
			Anim anim = null ;
			if(mSequencerList.TryGetValue(name, out anim))
				return anim ;
			return null ;
		}

		// name  : prefabName/animObjName  or  prefabName
		public void Load(string name)
		{
			if(mPrefabLoad != null)
			{
                mPrefabLoad.SubRef();
                mPrefabLoad.isCancel = true;
				mPrefabLoad = null ;
			}

            // Strips ".prefab" from the name before it is stored and loaded.
            name = GetResPath(name);
            isDone = false;


			mName = name;

			mSequencerList.Clear();
            if (mRoot != null)
                Object.Destroy(mRoot);

			// An empty path finishes at once with no sequencers.
			if(string.IsNullOrEmpty(name))
			{
				isDone = true ;
				return ;
			}

			mPrefabLoad = PrefabLoad.LoadAsync(mName, OnLoadPrefabEnd);
		}

		public void OnLoadPrefabEnd(GameObject obj, object p)
		{
			// Set true even on failure, so the waiting loop in InstanceCG can end.
			isDone = true ;
			if(obj == null)
			{
                mPrefabLoad.SubRef();
				mPrefabLoad = null ;
				Debuger.LogError(string.Format("加载场景动画名:{0}失败!",mName));
				return ;
			}

			// The AudioListeners are removed from the loaded prefab itself (allowDestroyingAssets
			// is true), so the instance carries none.
			AudioListener [] alArr =  obj.GetComponentsInChildren<AudioListener>(true);
			for(int i = 0 ;i <alArr.Length ;++i)
			{
				Object.DestroyImmediate(alArr[i], true);
			}

			mRoot = GameObject.Instantiate(obj) as GameObject;
            // The instance stays inactive until PlayerAnimImp activates it.
            mRoot.SetActive(false);
            mPrefabLoad.SubRef();
            mPrefabLoad = null;


	        s_sequencers.Clear();
            mRoot.GetComponentsInChildren<USSequencer>(true, s_sequencers);
            
	        for (int i = 0; i < s_sequencers.Count; ++i)
	        {
                // A sequencer on the root object is skipped, so only children can be played.
                if (s_sequencers[i].gameObject == mRoot)
	                continue;
                
                // With duplicate names, the first sequencer found is kept and later ones are
                // logged and skipped.
                if (mSequencerList.ContainsKey(s_sequencers[i].name))
	            {
                    Debuger.LogError(string.Format("场景动画:{0} 动画名字{1}重复!", mRoot.name, s_sequencers[i].name));
	                 continue;        
	            }
                Anim anim = new Anim();

                anim.seq = s_sequencers[i];
                anim.isPlayed = false;
                anim.seq.gameObject.SetActive(false);

				mSequencerList.Add(anim.seq.name, anim);
			}
		}
		
		
		
	}

    List<AnimData> mAnimDataList = new List<AnimData>();
	List<string> mResPathList = new List<string>();
    /// <summary>
    /// For example, "Anim/Intro.prefab" becomes "Anim/Intro". Null or empty input returns
    /// string.Empty.
    /// </summary>
    public static string GetResPath(string name)
    {
        if (string.IsNullOrEmpty(name))
            return string.Empty;
        if (name.EndsWith(".prefab"))
        {
            name = name.Substring(0, name.Length - ".prefab".Length);
        }
        return name;
    }

    public void SetResPath(List<string> paths)
    {
		// Ends and frees whatever is loaded. Loading of the new paths waits until InstanceCG runs.
		abort();
        isInit = State.Null;
		mResPathList.Clear();
		mResPathList.AddRange(paths) ;
	}

    void LoadPrefab()
    {
		foreach(var v in mResPathList)
		{
			var c = new AnimData();
			c.Load(v);
			mAnimDataList.Add(c);
		}
        // Clearing the queue means a second call will not load the same paths again.
        mResPathList.Clear();
    }

    AnimData.Anim mCurrentPlay = null;
    public USSequencer current { get { return mCurrentPlay == null ? null : mCurrentPlay.seq; } }

	/// <summary>
	/// Searches the prefabs in list order, and the first match wins. On a miss, logs the name and
	/// returns null with a null root.
	/// </summary>
	AnimData.Anim GetByName(string name, out GameObject root)
    {
		root = null ;
		AnimData.Anim anim = null ;
		foreach(var data in mAnimDataList)
		{
			if((anim = data.Get(name)) != null)
			{
				root = data.mRoot ;
				return anim ;
			}
		}
		
		Debuger.LogError(string.Format("场景动画 没有动画:{0}！", name));
		return null;
    }

	public delegate void OnPlayEnd(object p);
    OnPlayEnd mPlayEnd = null;
	object mPlayEndp = null ;
    public bool isPlay { get; protected set; }
    Camera MainCamera;
    HideObject mHideObject;
	/// <summary>
	/// True when no prefab data exists, and otherwise only once every AnimData has finished
	/// loading.
	/// </summary>
	public bool isDone
	{
		get
		{
			if(mAnimDataList == null || mAnimDataList.Count == 0)
				return true ;

			foreach(var v in mAnimDataList)
			{
				if(!v.isDone)
					return false ;
			}
			return true ;
		}
	}

    GameObject mRoot;
	
    public void PlayerAnim(string name, OnPlayEnd end, object p = null, System.Action<USSequencer> begin = null)
    {
        StartCoroutine(PlayerAnimImp(name, end, p, begin));
    }

	/// <summary>
	/// From Null, starts loading and waits until all prefabs are done. If SetResPath or abort
	/// resets the state to Null during the wait, it loads again. Callers that arrive while it is
	/// Initing wait for Done, and in Done it returns immediately.
	/// </summary>
	public IEnumerator InstanceCG()
	{
		switch (isInit)
		{
			case SceneAnimPlayer.State.Null: isInit = SceneAnimPlayer.State.Initing;
                LoadPrefab();
				while(!isDone || isInit == SceneAnimPlayer.State.Null)
				{
					if(isInit == SceneAnimPlayer.State.Null)
					{
						isInit = SceneAnimPlayer.State.Initing;
						LoadPrefab();
					}
					yield return 0;
				}
				isInit = SceneAnimPlayer.State.Done; break;

            case SceneAnimPlayer.State.Initing:
                while (isInit != State.Done)
                    yield return 0;
                break;
        }
	}

    IEnumerator PlayerAnimImp(string name, OnPlayEnd end, object p, System.Action<USSequencer> begin)
    {
        yield return MainThread.instance.StartCoroutine(InstanceCG());
        MainThread.instance.SetLoading(false);
        // Ends any animation still playing, including its end callback, before the new one is
        // looked up.
        OnCameraEnd(null);
		mCurrentPlay = GetByName(name, out mRoot) ;
		
        // When the name is missing, begin(null) and end(p) are both called at once and nothing
        // plays.
        if (mCurrentPlay == null)
        {
            if (begin != null)
                begin(null);
            // 找不到指定 指定key, 完成该此剧情
            if (end != null)
                end(p);
            yield break;
        }
        isPlay = true;
        SndManage.PlayCgSnd(name);
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
        mPlayEnd = end;
		mPlayEndp = p ;
        
        mHideObject = FindObjectOfType<HideObject>();
        if (mHideObject != null)
            mHideObject.BeginPlay();
        // Exceptions from the sequencer calls are logged, and the camera and HUD setup still
        // proceed.
        try
        {
            mRoot.SetActive(true);
            mCurrentPlay.seq.Stop();
            mCurrentPlay.seq.gameObject.SetActive(true);
            mCurrentPlay.seq.IsLopping = false;
            mCurrentPlay.seq.IsPingPonging = false;
            mCurrentPlay.seq.PlaybackFinished = OnPlayFinsihed;
            mCurrentPlay.seq.PlaybackStopped = OnPlayFinsihed;
            mCurrentPlay.seq.Play();
            mCurrentPlay.seq.SetPlaybackTime(0.033f);
            mCurrentPlay.isPlayed = true;
        }
        catch (System.Exception ex)
        {
            Debuger.LogException(ex);
        }

        Camera animCamera = mRoot.GetComponentInChildren<Camera>();
        // The crossfade runs only when the prefab has its own camera and MainCamera is set,
        // enabled and active.
        if (animCamera != null && MainCamera != null && MainCamera.enabled && MainCamera.gameObject.activeSelf)
        {
            MainCamera = Camera.main;

            CameraAlphaSwitch.Transit(MainCamera, 1.0f, 0.0f, 1.0f, null);
            CameraAlphaSwitch.Transit(animCamera, 0.0f, 1.0f, 1.0f, null);
        }

        ComLayer.GuoChangeHideFilter(mRoot);

        MainTime.instance.PlayGuoChange(true);
        if (begin != null)
            begin(mCurrentPlay.seq);
		// The skip button appears 0.5 seconds after the animation starts.
		yield return new WaitForSeconds(0.5f) ;
        HUDRoot.instance.SetPassPlotActive(true, PassSceneAnim);

        // In robot test mode, the animation is skipped one second after the button appears.
        if (AutoPlayManage.instance.m_isTestRobot)
        {
            yield return new WaitForSeconds(1f);
            PassSceneAnim();
        }
    }

	/// <summary>
	/// Stopping fires PlaybackStopped, which is wired to OnPlayFinsihed, so a skip follows the same
	/// end path as a natural finish.
	/// </summary>
	void PassSceneAnim()
	{
		if(isPlay && current != null)
		{
			current.Stop() ;
			SndManage.StopCgSnd();
		}
	}

    void OnPlayFinsihed(USSequencer sequencer)
    {
        SndManage.StopCgSnd();
        OnCameraEnd(null);
		HUDRoot.instance.SetPassPlotActive(false, null) ;
    }

	void DestroyPlayend()
	{
		// Iterates backwards so RemoveAt does not shift entries that have not yet been visited.
		for(int i = mAnimDataList.Count -1 ;i >=0 ;--i)
		{
			if(mAnimDataList[i].isAllPlayed)
			{
				mAnimDataList[i].abort();
				mAnimDataList.RemoveAt(i);
			}
		}
	}

    void OnCameraEnd(CameraAlphaSwitch cas)
    {
        // isPlay guards the cleanup and callback so they run once per play. DestroyPlayend still
        // runs on every call.
        if (isPlay)
        {
            isPlay = false;
            if (mHideObject != null)
                mHideObject.EndPlay();

            MainTime.instance.PlayGuoChange(false);
            if (mCurrentPlay != null)
            {
                mCurrentPlay.seq.SkipTimelineTo(0);
				mCurrentPlay.seq.gameObject.SetActive(false);
                mCurrentPlay.seq.PlaybackFinished -= OnPlayFinsihed;
                mCurrentPlay.seq.PlaybackStopped -= OnPlayFinsihed;
            }
            if (mRoot != null)
                mRoot.SetActive(false);
            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
            // The callback is copied and cleared before it is invoked, so it cannot run twice even
            // if something calls back into this method.
            OnPlayEnd p = mPlayEnd;
			object o = mPlayEndp ;
            mPlayEnd = null;
			mPlayEndp = null;
            if (p != null)
                p(o);
            CE.GlobalEventSet.FireEvent(CE.eEventType.sceneAnimEnd, null);

            mCurrentPlay = null;
            mRoot = null;
        }
		DestroyPlayend();
    }

	/// <summary>
	/// Ends the current play, including its callback, and destroys every loaded prefab. The queue
	/// is cleared and the state is reset to Null, so nothing loads until SetResPath supplies new
	/// paths.
	/// </summary>
	public void abort()
	{
		OnCameraEnd(null);
		mCurrentPlay = null;
		mRoot = null;
		foreach(var v in mAnimDataList)
		{
			v.abort();
		}
		mAnimDataList.Clear();
		mResPathList.Clear();
        isInit = State.Null;
    }
}
