/*
 * Empty component class whose only content is its base, SingletonMonoBehaviour of itself.
 */
using UnityEngine;

using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Framework.DebugTools {
	public class MasterMonoBehaviour : SingletonMonoBehaviour<MasterMonoBehaviour> {

	}

}
