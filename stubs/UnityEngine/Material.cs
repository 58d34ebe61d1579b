// Stand-in for the Unity engine: Material, its shader and named properties kept in a table.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        int m_PropsOwner;
        int m_RenderQueue = -1;

        public Shader shader;

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Props = new Dictionary<string, object>(source.Props);
            m_PropsOwner = GetInstanceID();
            m_RenderQueue = source.m_RenderQueue;
        }

        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        // a copy made by Instantiate takes its own copy of the properties
        Dictionary<string, object> Props
        {
            get
            {
                if (m_PropsOwner != GetInstanceID())
                {
                    m_Props = new Dictionary<string, object>(m_Props);
                    m_PropsOwner = GetInstanceID();
                }
                return m_Props;
            }
        }

        /// <summary>
        /// True here only once the property has been set on this material, while Unity answers from
        /// the properties the shader declares, so a declared but unset property reads false in this
        /// stub.
        /// </summary>
        public bool HasProperty(string propertyName) { return Props.ContainsKey(propertyName); }

        T Get<T>(string key, T fallback)
        {
            object v;
            return Props.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        public void SetFloat(string propertyName, float value) { Props[propertyName] = value; }

        public void SetColor(string propertyName, Color color) { Props[propertyName] = color; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }

        public void SetTexture(string propertyName, Texture texture) { Props[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
    }
}
