using UnityEngine;

/// <summary>
/// Sprite whose atlas material can be drawn with another shader (for example the gray one for
/// locked icons): ReplaceShader, or setting shader, swaps in a copy of the atlas material that
/// uses it; null draws with the atlas material again.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/NGUI SpriteEx")]
public class UISpriteEx : UISprite
{
    [HideInInspector]
    [SerializeField]
    Shader mReplaceShader;

    public Shader ReplaceShader
    {
        get
        {
            return mReplaceShader;
        }
        set
        {
            if (mReplaceShader == value)
                return;
            RemoveFromPanel();
            mReplaceShader = value;
            MarkAsChanged();
        }
    }

    public override Shader shader
    {
        get
        {
            if (mReplaceShader != null)
                return mReplaceShader;
            return base.shader;
        }
        set
        {
            ReplaceShader = value;
        }
    }

    public override Material material
    {
        get
        {
            Material mat = base.material;
            if (mReplaceShader == null)
                return mat;
            return UIMaterialReplaceShader.GetShaderMaterial(mat, mReplaceShader);
        }
    }
}
