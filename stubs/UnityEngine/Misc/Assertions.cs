// Stand-in for the Unity engine (not Unity's code): the UnityEngine.Assertions and
// UnityEngine.Serialization namespaces, which src/ imports but takes no member from.
namespace UnityEngine.Assertions
{
    public static partial class Assert { }
}

namespace UnityEngine.Serialization
{
    public partial class FormerlySerializedAsAttribute : System.Attribute { }
}
