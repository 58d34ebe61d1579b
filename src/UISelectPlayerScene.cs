/*
 * Drives the character-select scene: it places one model per prefab, plays an intro that reveals
 * them, and lets the player pick one by clicking. `Awake` instantiates each prefab under the
 * matching position and builds a `RoleModelData` from the config, keyed by the prefab name.
 * `PlaySceneStart` hides all models and effects, then a coroutine reveals models 0 to 2 at
 * half-second intervals and calls `ShowPanelUI`. `m_hasSelectPlayer` gates clicking: `Update`
 * ignores input while it is true, and a click on a configured model sets it again, reports the
 * name through `SetUIRoleChange` and moves the camera. `PlayChangeModel` and `PlayModelAnim` let
 * outside code show one model, fade the others and play its show animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PackTool;

public class UISelectPlayerScene : MonoBehaviour
{
    [System.Serializable]
    public class SceneRenderSetting
    {
        public bool fog = false;
        public FogMode fogMode;
        public Color fogColor;
        public Color ambientLight;
        public float fogDensity;
        public float fogStartDistance = 0.0f;
        public float fogEndDistance;
        public float flareFadeSpeed;
        public float flareStrength;
        public float haloStrength;
        public void GetSetting()
        {
            fog = RenderSettings.fog;
            fogMode = RenderSettings.fogMode;
            fogColor = RenderSettings.fogColor;
            fogDensity = RenderSettings.fogDensity;
            fogStartDistance = RenderSettings.fogStartDistance;
            fogEndDistance = RenderSettings.fogEndDistance;
            flareFadeSpeed = RenderSettings.flareFadeSpeed;
            flareStrength = RenderSettings.flareStrength;
            ambientLight = RenderSettings.ambientLight;
            haloStrength = RenderSettings.haloStrength;
        }
        public void ToSetting()
        {
            RenderSettings.fog = fog;
            RenderSettings.fogMode = fogMode;
            RenderSettings.fogColor = fogColor;
            RenderSettings.fogDensity = fogDensity;
            RenderSettings.fogStartDistance = fogStartDistance;
            RenderSettings.fogEndDistance = fogEndDistance;
            RenderSettings.flareFadeSpeed = flareFadeSpeed;
            RenderSettings.flareStrength = flareStrength;
            RenderSettings.ambientLight = ambientLight;
            RenderSettings.haloStrength = haloStrength;
        }
    }
    /// <summary>
    /// Per-character animation and fade state. The idle clip loops on layer 0, and the show clip
    /// runs on layer 10 with `ClampForever`. The show clip therefore overrides idle and holds its
    /// last frame until `ResetIdle` plays idle with `StopAll`.
    /// </summary>
    public class RoleModelData
    {
        public Transform m_model;
        public SelectPlayerMatChange m_matChange;
        public MatAlphaChange m_fxMatChange;
        public string m_idleAnimName = string.Empty;
        public string m_showAnimName = string.Empty;
        public string m_camAnimName = string.Empty;
        private Animation m_anim;
        private AnimationState m_animState;
        private EffectTriggerManage m_effectMgr;
        /// <summary>
        /// Returns false only when the "model" child is missing. Missing clips are logged but still
        /// return true, and the effect manager may be null.
        /// </summary>
        public bool Init(Transform go, GameObject fxObj, string idleName, string showName, string camName)
        {
            m_model = go.FindChild("model");
            if (m_model == null)
            {
                Debuger.LogError("模型："+go.name + "找不到model层");
                return false;
            }
            m_idleAnimName = idleName;
            m_showAnimName = showName;
            m_camAnimName = camName;
            m_effectMgr = m_model.GetComponent<EffectTriggerManage>();
            m_anim = m_model.GetComponent<Animation>();        
            m_anim.playAutomatically = false;
            m_anim.cullingType = AnimationCullingType.AlwaysAnimate;
            // A missing fade component is added with speed 2. The effect object is assigned in
            // both cases, so the fade drives it too.
            m_matChange = go.GetComponent<SelectPlayerMatChange>();
            if (m_matChange == null)
            {
                m_matChange = go.gameObject.AddComponent<SelectPlayerMatChange>();
                m_matChange.m_speed = 2.0f;
            }
            m_matChange.m_fxObject = fxObj;
            AnimationState state = m_anim[m_idleAnimName];
            if(state == null)
            {
                Debuger.LogError("模型：" + go.name + "找不到动画：" + m_idleAnimName);
            }
            else
            {
                state.layer = 0;
                state.wrapMode = WrapMode.Loop;
            }
            state = m_anim[m_showAnimName];
            if(state == null)
            {
                Debuger.LogError("模型：" + go.name + "找不到动画：" + m_showAnimName);
            } 
            else
            {
                state.layer = 10;
                state.wrapMode = WrapMode.ClampForever;
            }
            // Stops anything auto-started so the model begins in its idle loop.
            m_anim.Stop();
            m_anim.Play(m_idleAnimName);
            return true;
        }
        /// <summary>
        /// Fades the model and its effect in, then restarts idle so a held show pose does not carry
        /// over.
        /// </summary>
        public void PlayShow()
        {
            if(m_matChange != null)
            {
                m_matChange.Show(true);
            }
            if (m_fxMatChange != null)
            {
                m_fxMatChange.Show(true);
            }
            ResetIdle();
        }
        public void PlayHide()
        {
            if (m_matChange != null)
            {
                m_matChange.Hide(true);
            }
            if (m_fxMatChange != null)
            {
                m_fxMatChange.Hide(true);
            }
        }
        public void ResetIdle()
        {
            m_anim.Play(m_idleAnimName, PlayMode.StopAll);
        }
        /// <summary>
        /// Returns the show clip's length in seconds so the caller can wait for it. It returns 0 if
        /// the clip is missing or already playing. `StopSameLayer` leaves the layer-0 idle
        /// untouched beneath the 0.3-second crossfade.
        /// </summary>
        public float PlayShowAnim()
        {
            AnimationState state = m_anim[m_showAnimName];
            if (state != null)
            {
                if(!m_anim.IsPlaying(m_showAnimName))
                {
                    m_animState = state;
                    m_anim.CrossFade(m_showAnimName,0.3f,PlayMode.StopSameLayer);
                    if(m_effectMgr != null)
                    {
                        m_effectMgr.PlayAni(m_showAnimName);
                    }
                    return state.length;
                }
            }
            return 0;
        }
    }
    public CameraPosTransition m_camTransition = null;
    public Transform[] m_modelPostions;
    [Pack]
    public GameObject[] m_modelPrefabs;
    private GameObject[] m_modelObjects = null;
    public GameObject[] m_fxObjects;
    public SceneRenderSetting m_renderSetting = null;
    private RoleModelData m_curModelData = null;
    public System.Action<string> SetUIRoleChange;
    public System.Action ShowPanelUI;
    private Dictionary<string, RoleModelData> m_roleModelDataDict = new Dictionary<string, RoleModelData>();
    private RaycastHit m_hit = new RaycastHit();
    /// <summary>
    /// Does nothing when no camera transition is assigned.
    /// </summary>
    public  void PlayCamTransfrom(string camName)
    {
        if (m_camTransition == null)
        {
            return;
        }
        m_camTransition.Transition(camName, false);
    }
    /// <summary>
    /// Walks every model: the named one becomes current, moves the camera to its view and fades in,
    /// and all others fade out. An unknown name fades out all of them.
    /// </summary>
    public void PlayChangeModel(string modelName)
    {
        foreach(var element in m_roleModelDataDict)
        {
            if(element.Key == modelName)
            {
                m_curModelData = element.Value;
                PlayCamTransfrom(element.Value.m_camAnimName);
                m_curModelData.PlayShow();
            }
            else
            {
                element.Value.PlayHide();
            }
        }
    }
    public float PlayModelAnim(string modelName)
    {
        if(m_roleModelDataDict.ContainsKey(modelName))
        {
            m_curModelData = m_roleModelDataDict[modelName];
            return m_curModelData.PlayShowAnim();
        }
        return 0;
    }
    /// <summary>
    /// Starts true, so clicks are ignored until the intro coroutine clears it.
    /// </summary>
    bool m_hasSelectPlayer = true;
    public void PlaySceneStart()
    {
        m_hasSelectPlayer = true;
        foreach (GameObject modelObj in m_modelObjects)
        {
            modelObj.SetActive(false);
        }
        foreach (GameObject fxObj in m_fxObjects)
        {
            fxObj.SetActive(false);
        }
        StartCoroutine(SceneStartEffectPlaying());
    }
    /// <summary>
    /// Reveals models 0, 1 and 2 in turn. Each gets a "fx_csm_end" burst at its effect object and a
    /// light sound, then appears after 0.5 s. A further second passes before the voice line, after
    /// which input is enabled and the panel is shown. Arrays need at least three entries, and each
    /// model must be in the dictionary, or the indexers throw.
    /// </summary>
    IEnumerator SceneStartEffectPlaying()
    {
        PrefabLoad.Load("fx_csm_end", LoadStartEffectEnd, m_fxObjects[0].transform, false, false);
        SndManage.PlayUISnd(SndManage.UISndType.ui_choose_player_light);
        yield return new WaitForSeconds(0.5f);
        m_modelObjects[0].SetActive(true);
        m_fxObjects[0].SetActive(true);
        m_roleModelDataDict[m_modelObjects[0].name].ResetIdle();
        PrefabLoad.Load("fx_csm_end", LoadStartEffectEnd, m_fxObjects[1].transform, false, false);
        SndManage.PlayUISnd(SndManage.UISndType.ui_choose_player_light);
        yield return new WaitForSeconds(0.5f);
        m_modelObjects[1].SetActive(true);
        m_fxObjects[1].SetActive(true);
        m_roleModelDataDict[m_modelObjects[1].name].ResetIdle();
        PrefabLoad.Load("fx_csm_end", LoadStartEffectEnd, m_fxObjects[2].transform, false, false);
        SndManage.PlayUISnd(SndManage.UISndType.ui_choose_player_light);
        yield return new WaitForSeconds(0.5f);
        m_modelObjects[2].SetActive(true);
        m_fxObjects[2].SetActive(true);
        m_roleModelDataDict[m_modelObjects[2].name].ResetIdle();
        yield return new WaitForSeconds(1.0f);
        SndManage.PlayTalkSnd("guide_07");
        m_hasSelectPlayer = false;
        ShowPanelUI();
    }
    /// <summary>
    /// `para` is the effect object's Transform passed to `PrefabLoad.Load`. The copy takes that
    /// object's render layer and world position but is not parented to it.
    /// </summary>
    private void LoadStartEffectEnd(GameObject go, object para)
    {
        GameObject newFX = Instantiate(go) as GameObject;
        Transform parent = para as Transform;
        string strLayerName = LayerMask.LayerToName(parent.gameObject.layer);
        ComLayer.SetRenderLayer(newFX, strLayerName);
        newFX.transform.position = parent.position;
        newFX.SetActive(true);
    }
    List<GameObject> m_startFxObjects = new List<GameObject>();
    /// <summary>
    /// Model i is placed at `m_modelPostions[i]` and paired with `m_fxObjects[i]`, so both arrays
    /// must be at least as long as `m_modelPrefabs`. Renaming each instance to its prefab name
    /// makes it match the config and dictionary keys.
    /// </summary>
    private void InitModelAnim()
    {
        m_roleModelDataDict.Clear();
        int count = m_modelPrefabs.Length;
        m_modelObjects = new GameObject[count];
        for (int i = 0; i < count; ++i)
        {
            GameObject newObj = Instantiate(m_modelPrefabs[i]) as GameObject;
            newObj.name = m_modelPrefabs[i].name;
            ComLayer.SetLayerInHierarchy(newObj, m_modelPostions[i].gameObject.layer);     
            newObj.transform.parent = m_modelPostions[i];
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localEulerAngles = Vector3.zero;
            newObj.transform.localScale = Vector3.one;
            m_modelObjects[i] = newObj;
        }
        if (m_modelObjects != null && m_modelObjects.Length > 0)
        {
            int index = 0;
            foreach(var element in m_modelObjects)
            {
                UISelectPlayerConfig.SelectPlayerConfigItem configItem = null;
                if (UISelectPlayerConfig.HasConfig())
                {
                    UISelectPlayerConfig.IsHasRoleModel(element.name, out configItem);
                }
                if (configItem != null)
                {
                    RoleModelData data = new RoleModelData();
                    if (data.Init(element.transform, m_fxObjects[index], configItem.m_idleAnimName, 
                        configItem.m_showAnimName, configItem.m_camAnimName) && !m_roleModelDataDict.ContainsKey(element.name))
                    {
                        m_roleModelDataDict.Add(element.name, data);
                    }
                    else
                    {
                        Debuger.LogError("模型数据初始化失败，模型：" + element.name);
                    }
                }
                else
                {
                    Debuger.LogError("没有模型找到模型配置数据，模型：" + element.name);
                }
                index++;
            }
            // The intro and the selection expect exactly three characters. Any other count is
            // logged but still allowed.
            if (m_roleModelDataDict.Count != 3)
            {
                Debuger.LogError("选人角色信息不完整，当前数量：" + m_roleModelDataDict.Count);
            }
        }
    }

    /// <summary>
    /// Puts every model back into idle when the scene object is re-enabled, so a held show pose
    /// does not persist. `OnEnable` runs after `Awake`, so the dictionary is already filled on
    /// first enable.
    /// </summary>
    private void OnEnable()
    {
        if (m_roleModelDataDict.Count > 0)
        {
            foreach (var element in m_roleModelDataDict)
            {
                element.Value.ResetIdle();
            }
        }       
    }

    void Awake()
    {
        InitModelAnim();
        // Requests the same effect the intro spawns, ahead of the intro itself.
        PrefabLoad.Load("fx_csm_end");
    }
    void Start()
    {       
    }
    // Update is called once per frame
    void Update()
    {
        if (m_hasSelectPlayer || m_camTransition == null)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            // The hit object's name must equal a prefab name for the click to count, so the
            // collider has to sit on the renamed root. After a hit the flag stays true, which
            // blocks further picks until `PlaySceneStart` runs again.
            Ray ray = m_camTransition.Ca.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out m_hit))
            {
                if(m_roleModelDataDict.ContainsKey(m_hit.transform.name))
                {
                    m_hasSelectPlayer = true;
                    if(SetUIRoleChange != null)
                    {
                        SetUIRoleChange(m_hit.transform.name);
                    }
                    PlayCamTransfrom(m_roleModelDataDict[m_hit.transform.name].m_camAnimName);
                }
            }
        }
    }
}
