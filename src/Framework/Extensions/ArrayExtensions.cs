/*
 * Fills each slot of an array with the same value; an empty array is left unchanged.
 */
namespace DorreMex.Framework.Extensions
{
    public static class ArrayExtensions
    {
        public static void Populate<T>(this T[] arr, T value)
        {
            for (int i = arr.Length - 1; i >= 0; i--)
            {
                arr[i] = value;
            }
        }
    }
}
