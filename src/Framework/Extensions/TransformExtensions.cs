using UnityEngine;

/// <summary>
/// This file defines the TransformExtensions class, which contains Transform class
/// extensions
/// </summary>
namespace DorreMex.Framework.Extensions
{
	public static class TransformExtensions
	{
		/// <summary>
		/// Clears all the given transform’s children
		/// </summary>
		/// <param name="t">The transform to clear</param>
		public static void ClearChildren (this Transform t)
		{
			// Destroy is deferred to the end of the frame, so the children still count until then.
			// Iterating backwards keeps the indices valid either way.
			for (int i = t.childCount - 1; i >= 0; i--)
			{
				Object.Destroy(t.GetChild(i).gameObject);
			}
		}


		/// <summary>
		/// Returns the path from root to current
		/// </summary>
		/// <returns>The path</returns>
		/// <param name="current">The current.</param>
		public static string GetPath (this Transform current)
		{
			// Example: Button under Panel under Canvas gives "/Canvas/Panel/Button".
			if (current.parent == null)
			  return "/" + current.name;

			return current.parent.GetPath() + "/" + current.name;
		}
	}
}
