/*
 * Field-only attribute carrying a required category, an optional name defaulting to empty, and
 * settable help text.
 */
using System;

namespace TaldeDex {
	[AttributeUsage(AttributeTargets.Field)]
	public class GameDesignParamAttribute : Attribute {
		public readonly string category;
		public readonly string name;

		public string Help { get; set; }

		public GameDesignParamAttribute(string category, string name = "") {
			this.category = category;
			this.name = name;
		}
	}
}
