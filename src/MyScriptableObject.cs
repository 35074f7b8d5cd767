using DorreMex.Framework.EditorTools;
using UnityEngine;

public class MyScriptableObject : ScriptableObjectExtended
{
    // Regular fields get serialized in the Editor
    public string StringField;
    public int IntField;
    public GameObject ObjectField;
    public Sprite SpriteField;
    public AudioClip SoundField;
    public Color ColorField;
    /// <summary>
    /// The argument must match the CharacterPrefab field name exactly, since it names the field to
    /// fill after loading.
    /// </summary>
    [LoadOnDemand("CharacterPrefab")]
    [SerializeField]
    string m_CharacterPrefabPath;

    // Use the NonSerialized field to prevent overserializing a heavy object (like a prefab with a mesh)
    [System.NonSerialized]
    public GameObject CharacterPrefab;
}
