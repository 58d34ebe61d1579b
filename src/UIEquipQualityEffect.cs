/*
 * Shows a quality frame particle effect on an item icon. SetEffect picks which of two effects to
 * show from the item's quality. ShowEffect reuses an effect object it already holds, or loads one
 * through UIHelper.PlayerEffect. SetScale fits the particles to the icon's displayed size. Showing
 * one effect first hides the other.
 */
using UnityEngine;

public class UIEquipQualityEffect : MonoBehaviour {

    private enum FxType
    {
        Fx_Zi,
        Fx_Jin
    }

    //紫色品质特效
    private GameObject fx_zi;
    //金色最高品质特效
    private GameObject fx_jin;
    //紫色特效父对象
    public GameObject parent_zi;
    //金色特效父对象
    public GameObject parent_jin;

    //特效size控制层级
    public int fx_depth;

    /// <summary>
    /// 设置特效
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="itemIcon"></param>
    public void SetEffect(string itemId, UISprite itemIcon)
    {
        //非装备类
        if (!ItemPrototypeLoad.GetItemPrototype(itemId).IsEquipType()
            && ItemPrototypeLoad.GetTypeByItemId(itemId) != 23
            && ItemPrototypeLoad.GetTypeByItemId(itemId) != 15)
        {
            // Items that are neither equipment nor of type 23 or 15 get no effect, so any effect
            // left over from a previously shown item is hidden.
            if (fx_jin != null && fx_jin.activeSelf)
            {
                fx_jin.SetActive(false);
            }
            if (fx_zi != null && fx_zi.activeSelf) 
            {
                fx_zi.SetActive(false);
            }

            return;
        }

        int qualityId = ItemQualityLoad.GetQualityIDByItemId(itemId);
        // Quality 3 uses the purple effect and quality 4 the gold one; every other quality hides
        // both.
        switch (qualityId)
        {
            case 3:
                if (fx_jin != null && fx_jin.activeSelf)
                {
                    fx_jin.SetActive(false);
                }
                ShowEffect(FxType.Fx_Zi, itemIcon, "fx_ui_pinzhikuangB", parent_zi);
                break;
            case 4:

                if (fx_zi != null && fx_zi.activeSelf)
                {
                    fx_zi.SetActive(false);
                }
                ShowEffect(FxType.Fx_Jin, itemIcon, "fx_ui_pinzhikuangA", parent_jin);
                break;
            default:
                
                if (fx_jin != null && fx_jin.activeSelf)
                {
                    fx_jin.SetActive(false);
                }
                if (fx_zi != null && fx_zi.activeSelf)
                {
                    fx_zi.SetActive(false);
                }

                break;
        }
    }

    private void ShowEffect(FxType fxType, UISprite itemIcon, string effectName, GameObject parentObj)
    {
        if (fxType == FxType.Fx_Zi)
        {
            if (fx_zi != null)
            {
                fx_zi.SetActive(true);

                SetScale(itemIcon, parentObj);
            }
            else
            {
                // The effect loads asynchronously, so the object is stored, placed at a fixed
                // offset and scaled only inside the callback.
                UIHelper.PlayerEffect(parentObj, effectName, fx_depth, delegate(GameObject go)
                {
                    fx_zi = go;
                    fx_zi.transform.localPosition = new Vector3(8.7f, 9.7f, 0f);

                    SetScale(itemIcon, parentObj);
                });
            }
        }
        else if (fxType == FxType.Fx_Jin)
        {
            if (fx_jin != null)
            {
                fx_jin.SetActive(true);

                SetScale(itemIcon, parentObj);
            }
            else
            {
                
                UIHelper.PlayerEffect(parentObj, effectName, fx_depth, delegate(GameObject go)
                {
                    fx_jin = go;
                    fx_jin.transform.localPosition = new Vector3(8.7f, 9.7f, 0f);

                    SetScale(itemIcon, parentObj);
                });
            }
        }
    }

    /// <summary>
    /// 根据图片的大小调整缩放, 不用图片缩放，现在的缩放实际上是图片中的图片，不是实际图片大小
    /// </summary>
    /// <param name="itemIcon"></param>
    void SetScale(UISprite itemIcon, GameObject go)
    {
        

        UISpriteData sprite = itemIcon.GetAtlasSprite();
        if (sprite == null)
            return;
        // Compares the icon's displayed size with the atlas sprite's full size, padding included.
        // For a 100x100 sprite with no padding, pixel size 1 and an 80x80 widget, both ratios are
        // 0.8, so the particles are scaled by 0.8. Unequal ratios are averaged.
        int spriteWidth = Mathf.RoundToInt(itemIcon.pixelSize * (sprite.width + sprite.paddingLeft + sprite.paddingRight));
        int spriteHeight = Mathf.RoundToInt(itemIcon.pixelSize * (sprite.height + sprite.paddingTop + sprite.paddingBottom));
        float scaleX = (float)itemIcon.width / (float)spriteWidth;
        float scaleY = (float)itemIcon.height / (float)spriteHeight;

        float scale = (scaleX + scaleY) / 2f;
        // The scaler goes on the parent object, not on the effect itself, and is added the first
        // time it is missing.
        ParticleScaler par = GetPar(go);
        par.SetScaleEffect(scale);
    }

    private ParticleScaler GetPar(GameObject go)
    {
        ParticleScaler result = go.gameObject.GetComponent<ParticleScaler>();
        if (result == null)
        {
            result = go.gameObject.AddComponent<ParticleScaler>();
        }
        return result;
    }
}
