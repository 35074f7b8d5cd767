// Stand-in for the Unity engine (not Unity's code): an audio clip asset. No sound is played.
namespace UnityEngine
{
    public partial class AudioClip : Object
    {
    }
}
