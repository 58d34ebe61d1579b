/*
 * Keeps the render queue of this object's materials matched to a fixed value, or to its UIPanel's
 * starting queue plus an offset. Start replaces the renderer's materials with the array from
 * PackTool.Util.GetCopyMaterial and keeps it in mMats. Update then writes the queue into those
 * materials, only when the target changes. Start also adds a ParticleScaler when particles are
 * present.
 */
using UnityEngine;

// 对特效或者粒子提供材质拷贝的优化方式，也可单独作为一个独立的组件使用
public class UIRenderQueue : MonoBehaviour
{
    public enum Type
    {
        Relatively, // 相对渲染队列
        Absolutely  // 绝对渲染队列
    }

    public int renderQueue = 3000;

    public UIRenderQueue.Type type = UIRenderQueue.Type.Relatively;

    public UIPanel panel = null;

	private int lastQueue;
	private Material[] mMats;
    private Material[] mSrcMats;
    private int i;

    /// <summary>
    /// Returns the existing component or adds one, so repeated calls do not stack duplicates on one
    /// GameObject.
    /// </summary>
    public static UIRenderQueue Get( GameObject go )
    {
        UIRenderQueue r = go.GetComponent<UIRenderQueue>();
        if( r != null )
            return r;
        return go.AddComponent<UIRenderQueue>();
    }

    void Start()
    {
        Renderer r = gameObject.GetComponent<Renderer>();
        // Without a Renderer the component disables itself, so Update and CheckQueue stop running.
        if( r == null )
            enabled = false;
        else
        {
            mSrcMats = r.sharedMaterials;
            // With no materials, mMats stays null, which makes CheckQueue do nothing.
            if (mSrcMats == null || mSrcMats.Length == 0)
            {
                enabled = true;
                return;
            }
            else
            {
                {
                    mMats = PackTool.Util.GetCopyMaterial(mSrcMats);
                    r.sharedMaterials = mMats;
                }
            }

            //添加特效控制器
            if( ParticleScaler.HasParticles( gameObject ) )
            {
                ParticleScaler[] p = gameObject.GetComponentsInChildren<ParticleScaler>( true );
                // A scaler is added only when neither this object nor any child already has one.
                if( p == null || p.Length == 0 )
                {
                    ParticleScaler s = gameObject.AddComponent<ParticleScaler>();
                    s.alsoScaleGameobject = false;
                    s.AutoScaleByScene( 1 );
                }
            }
        }
    }

	void Update()
	{
		CheckQueue();
	}

	private void CheckQueue()
	{
		if( mMats != null )
        {
            if( type == Type.Absolutely )
            {
                if( lastQueue != renderQueue )
                {
                    for( int i = 0; i < mMats.Length; i++ )
                    {
                        if( mMats[ i ] != null )
                        {
                            mMats[ i ].renderQueue = renderQueue;
                        }
                    }
                }
                lastQueue = renderQueue;
            }
            else if( panel != null )
            {
                // Relative mode offsets from the panel; for example, startingRenderQueue 3000 plus
                // renderQueue 5 gives 3005. Without a panel nothing is written.
                var queue = panel.startingRenderQueue + renderQueue;
                if( lastQueue != queue )
                {
                    for( int i = 0; i < mMats.Length; i++ )
                    {
                        if( mMats[ i ] != null )
                        {
                            mMats[ i ].renderQueue = queue;
                        }
                    }
                }
                lastQueue = queue;
            }
        }
	}
}
