// Stand-in for UnityEngine.HideInInspector (editor-only marker).
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}
}
