// Stand-in for the Unity engine (not Unity's code): the event an animation clip passes to the
// method it names. The host or a test sets its parameters.
namespace UnityEngine
{
    public sealed partial class AnimationEvent
    {
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }
}
