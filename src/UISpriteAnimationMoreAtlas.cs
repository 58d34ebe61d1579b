using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Very simple sprite animation. Attach to a sprite and specify common prefix such as "idle" and it will cycle through them.
/// Sprites are sorted by name.
/// </summary>
[AddComponentMenu("NGUI/UI/Sprite AnimationMoreAtlas")]
[ExecuteInEditMode]
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimationMoreAtlas : MonoBehaviour
{
    public enum DisableCondition
    {
        DoNotDisable,
        DisableAfterEnd,
        HideGameObject,
    }

    public enum PlayMode
    {
        LOOP,
        ONCE,
    }
    public UISpriteAnimationMoreAtlas.PlayMode playMode;
    
	public UISpriteAnimationMoreAtlas.DisableCondition disableWhenFinished;
	public System.Action onFinished;
    /// <summary>
    /// Target sprite should have its name start with this text
    /// </summary>
    public string mPrefix = "";

    /// <summary>
    /// Target renderer's atlas.
    /// </summary>

    public UIAtlas[] mAtlas;
    
    /// <summary>
    /// Animation framerate - frames per second.
    /// </summary>
    public int mFPS = 30;
    // Sprite belonging to the target renderer's atlas

    UISprite mSprite;
    float mDelta = 0f;
    int mIndex = 0;
    bool mActive = true;
    List<string> mSpriteNames = new List<string>();
    
    void Awake () { RebuildSpriteList(); }

    /// <summary>
    /// Rebuilds the sprite list
    /// </summary>

    void RebuildSpriteList ()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();

        // With an empty prefix the list stays empty and Update never animates.
        if (string.IsNullOrEmpty(mPrefix)) return;
        
        // Automatically find all sprites that have the specified prefix
        if (mSprite != null && mAtlas.Length > 0)
        {
			for(int i = 0; i < mAtlas.Length;i++)
			{
				if(null == mAtlas[i])
					continue;

				List<UISpriteData> sprites = mAtlas[i].spriteList;
				
				for (int j = 0, imax = sprites.Count; j < imax; ++j)
				{
					UISpriteData sp = sprites[j];
					
					// Names are gathered from every assigned atlas; a name present in two atlases
					// is added twice.
					if (sp.name.StartsWith(mPrefix))
					{
						mSpriteNames.Add(sp.name);
					}
				}
			}
            
            // Ordinal-like string sort, so frames should be zero-padded: "run10" sorts before
            // "run2".
            mSpriteNames.Sort();
        }
    }

    /// <summary>
    /// Advance the sprite animation process.
    /// </summary>

    void Update ()
    {
        // A single frame list does not animate; the component also stays still in edit mode.
        if (mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0)
        {
            mDelta += RealTime.deltaTime;
            float rate = 1f / mFPS;

            if (rate < mDelta)
            {
                // Only one frame advances per Update, with the remainder carried, so a low frame
                // rate of the game slows the animation rather than skipping frames.
                mDelta = (rate > 0f) ? mDelta - rate : 0f;

                // After the last frame the index wraps to 0; in ONCE mode mActive becomes false
                // and the finish handling below runs instead of showing frame 0.
                if (++mIndex >= mSpriteNames.Count)
                {
                    mIndex = 0;
                    mActive = playMode == PlayMode.LOOP;
                }

                if (mActive)
                {
                    string name = mSpriteNames[mIndex];
                    //最好是根据是哪个atlas里找到的 设置atlas
                    if (null == mAtlas)
                        return;
					// The first non-null atlas that contains the frame name is used, so a frame
					// name's atlas must be set before the sprite name.
					mSprite.atlas = System.Array.Find<UIAtlas> (mAtlas, (atlas) => {
						if (null == atlas)
							return false;
						//判断是否有这个sprite
						if (atlas.GetSprite (name) != null)
							return true;
						return false;
					});
					mSprite.spriteName = name;
                }
                else
                {
                    if (disableWhenFinished == DisableCondition.DisableAfterEnd)
                    {                    
                        enabled = false;
                    }                          
                    else if (disableWhenFinished == DisableCondition.HideGameObject)
                    {
                        gameObject.SetActive(false);
                    }                        

                    if (onFinished != null)
                        onFinished();
                }
            }
        }
    }

    /// <summary>
    /// Reset the animation to the beginning.
    /// </summary>
    
    public void Play ()
    {
        if (disableWhenFinished == DisableCondition.DisableAfterEnd)
        {
            enabled = true;
        }
        else if (disableWhenFinished == DisableCondition.HideGameObject)
        {
            gameObject.SetActive(true);
        }
        Reset();
    }

    /// <summary>
    /// Reset the animation to the beginning.
    /// </summary>

    public void Reset()
    {
        // Shows the first frame immediately; the next frame appears after 1 / mFPS seconds.
        mActive = true;
        mIndex = 0;

        if (mSprite != null && mSpriteNames.Count > 0)
        {
            string name = mSpriteNames[mIndex];
            if (null != mAtlas)
                mSprite.atlas = System.Array.Find<UIAtlas> (mAtlas, (atlas) => null != atlas && atlas.GetSprite (name) != null);
            mSprite.spriteName = name;
            mSprite.MakePixelPerfect();
        }
    }
}
