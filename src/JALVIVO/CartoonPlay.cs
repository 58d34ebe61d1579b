using System.Collections;
using UnityEngine;
using PackTool;

namespace JALVIVO
{
    /// <summary>
    /// Plays one emoticon on a pooled sprite of the label: loads the atlas of its frames, then
    /// shows frame after frame every interval seconds, round and round, until Release.
    /// </summary>
    public class CartoonPlay
    {
        UISprite mSprite;
        CartoonConfig mConfig;
        AssetLoad<UIAtlas>.Data mLoad;
        Coroutine mRoutine;

        public static CartoonPlay Get(UISprite sprite, RenderCache.CartoonData data)
        {
            CartoonPlay play = PoolData<CartoonPlay>.Get();
            play.mSprite = sprite;
            play.mConfig = data.config;
            if (sprite != null && data.config != null && data.config.spriteNames != null && data.config.spriteNames.Length != 0)
            {
                play.mLoad = UISpriteDataLoad.LoadAsync(data.config.spriteNames[0], null, null);
                play.mRoutine = sprite.StartCoroutine(play.Play());
            }
            return play;
        }

        IEnumerator Play()
        {
            while (!mLoad.isDone)
            {
                yield return 0;
            }
            mSprite.atlas = mLoad.asset;
            int frame = 0;
            while (true)
            {
                mSprite.spriteName = mConfig.spriteNames[frame];
                frame = (frame + 1) % mConfig.spriteNames.Length;
                yield return new WaitForSeconds(mConfig.interval);
            }
        }

        /// <summary>
        /// Stops the frames, gives back the atlas and returns this player to the pool.
        /// </summary>
        public void Release()
        {
            if (mSprite != null && mRoutine != null)
            {
                mSprite.StopCoroutine(mRoutine);
            }
            if (mLoad != null)
            {
                mLoad.SubRef();
            }
            mSprite = null;
            mConfig = null;
            mLoad = null;
            mRoutine = null;
            PoolData<CartoonPlay>.Free(this);
        }
    }
}
