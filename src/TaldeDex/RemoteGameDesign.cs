using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace TaldeDex {
	public static class RemoteGameDesign {
		// Remote design values keyed "category.name" (name defaults to the field's); none are known yet.
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static void ProcessStaticParams(Type type) {
			if (values.Count == 0) return;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				var attr = (GameDesignParamAttribute)Attribute.GetCustomAttribute(f, typeof(GameDesignParamAttribute));
				object v;
				if (attr == null || !values.TryGetValue(attr.category + "." + (string.IsNullOrEmpty(attr.name) ? f.Name : attr.name), out v)) continue;
				f.SetValue(null, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, v.ToString(), true) : Convert.ChangeType(v, f.FieldType, CultureInfo.InvariantCulture));
			}
		}
	}
}
