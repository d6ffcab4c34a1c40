// Stands in for Unity's UI (UnityEngine.UI): Graphic, Text, Image. Nothing is drawn; values read back.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        // Like Unity, null reads back as "".
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [System.NonSerialized] Sprite m_OverrideSprite; // a clone starts without it, as in Unity

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        // Reads back the sprite shown: the override if one is set, else sprite.
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
    }
}
