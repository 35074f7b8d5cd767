namespace DorreMex.Framework.PatternsAndStructures
{
    /// <summary>
    /// Plain C# singleton: the first read of Instance creates the object with its parameterless
    /// constructor, and every later read returns that same object.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new T();
                }
                return s_Instance;
            }
        }
    }
}
