/*
 * GenericPair holds two independently typed values in settable properties. Pair narrows it to a
 * single type so the two values can be swapped, either into a new pair or in place.
 */
using System;

namespace DorreMex.Framework.PatternsAndStructures
{
	/// <summary>
	/// Type Pair.
	/// </summary>
	public class GenericPair<T,U> {

		public GenericPair(){}

		public GenericPair(T first, U second) {
			First = first;
			Second = second;
		}

		public GenericPair(GenericPair<T,U> pair) : this (pair.First, pair.Second){}

		public T First { get; set; }

		public U Second { get; set; }
	}

	public class Pair<T> : GenericPair<T,T> {

		public Pair(T first, T second) : base(first, second) {}

		public Pair(Pair<T> pair) : base(pair){}

		public Pair<T> Reverse() {
			return new Pair<T>(Second, First);
		}

		public void ReverseInPlace() {
			T tmp = First;
			First = Second;
			Second = tmp;
		}

		public override string ToString ()
		{
			return "(" + First + "," + Second + ")";
		}

		public string GetInstanciationString() {

			// typeof(T) prints the type's full name, for example System.Int32 for int.
			return "new Pair<" + typeof(T) + ">(" + First + "," + Second + ")";
		}
	}
}
