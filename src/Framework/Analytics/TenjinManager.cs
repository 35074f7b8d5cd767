/*
 * Declares a component class with no members beyond what SingletonMonoBehaviour provides.
 */
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Framework.Analytics
{
    public class TenjinManager : SingletonMonoBehaviour<TenjinManager>
    {
    }
}
