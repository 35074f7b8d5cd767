/*
 * Loads a database asset from Resources on the first GetAsset call and caches it in a static
 * field, which C# keeps separately for each set of type arguments. Lookups then go to the
 * subclass's InternalGetAsset, and later calls ignore the path they pass.
 */
using UnityEngine;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Framework.EditorTools
{
    public abstract class BaseScriptableObjectDatabase<TKey, TValue , AssetType> : ScriptableObjectExtended {

        protected static BaseScriptableObjectDatabase<TKey, TValue, AssetType> s_assetDatabase = null;

        public static AssetType GetAsset(TKey key, string path)
        {
            BaseScriptableObjectDatabase<TKey, TValue, AssetType> assetDatabase = GetDatabase(path);
            return assetDatabase.InternalGetAsset(key);
        }

        protected static BaseScriptableObjectDatabase<TKey, TValue, AssetType> GetDatabase(string resourcePath)
        {
            if(s_assetDatabase == null)
            {
                // If the loaded asset is not this database type, the cast throws; if none is
                // found, the field stays null and the next call tries again.
                s_assetDatabase = (BaseScriptableObjectDatabase<TKey,TValue,AssetType>) Resources.Load(resourcePath);
            }
            return s_assetDatabase;
        }

        protected abstract AssetType InternalGetAsset(TKey key);
    }
}
