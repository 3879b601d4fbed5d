/*
 * Wraps an int in a serializable struct that converts implicitly both ways, so it can stand in for
 * an int; the value is stored unchanged.
 */
using System;

namespace TaldeDex {
	[Serializable]
	public struct ProtectedInt {
		public int value;

		public static implicit operator int(ProtectedInt v) { return v.value; }

		public static implicit operator ProtectedInt(int v) { return new ProtectedInt { value = v }; }

		public override string ToString() { return value.ToString(); }
	}
}
