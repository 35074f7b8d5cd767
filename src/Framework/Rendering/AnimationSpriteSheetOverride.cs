/*
 * Swaps sprites by name after animation has run. In each LateUpdate, every SpriteRenderer on this
 * object or its children is checked; if its current sprite's name is a key in the dictionary, the
 * mapped sprite replaces it. Start only logs an error when the dictionary is missing or empty.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.Rendering
{
    [System.Serializable]
    public class StringSpriteDictionary : SerializableDictionary<string, Sprite>
    {
    }
    public class AnimationSpriteSheetOverride : MonoBehaviour
    {
        public StringSpriteDictionary m_SpriteDictionary;

        public bool HasSpriteDictionary => m_SpriteDictionary != null && m_SpriteDictionary.Count > 0;

        public Sprite GetSprite(string name)
        {
            return m_SpriteDictionary[name];
        }

        // Start is called before the first frame update
        public void Start()
        {
            if (!HasSpriteDictionary)
            {
                Debug.LogError("Object " + name + " has no sprite dictionary attached. Please build it in the editor");
            }
        }

        /// <summary>
        /// LateUpdate runs after the Animator has set this frame's sprites, so the replacements are
        /// what gets rendered.
        /// </summary>
        public void LateUpdate()
        {
            // This lookup includes this object's own renderer and, by default, only renderers on
            // active objects.
            var sprites = GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in sprites)
            {
                // A SpriteRenderer with no sprite has nothing to replace.
                if (sr.sprite == null)
                {
                    continue;
                }
                string current = sr.sprite.name;
                if (m_SpriteDictionary.ContainsKey(current))
                {
                    sr.sprite = GetSprite(current);
                }
            }
        }
    }
}
