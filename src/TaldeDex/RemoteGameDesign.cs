using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace TaldeDex {
	public static class RemoteGameDesign {
		// Remote design values keyed "category.name" (name defaults to the field's).
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		// Types whose static params were processed: they take later values at once.
		static readonly HashSet<Type> processed = new HashSet<Type>();

		/// <summary>
		/// path[idx] is the category and path[idx + 1] the field name; a type not used yet takes the
		/// value in its ProcessStaticParams, which runs when the type is first used.
		/// </summary>
		public static bool UpdateParamFromRemote(string[] path, int idx, object value) {
			values[path[idx] + "." + path[idx + 1]] = value;
			foreach (Type type in processed) Apply(type);
			return true;
		}

		public static void ProcessStaticParams(Type type) {
			processed.Add(type);
			Apply(type);
		}

		static void Apply(Type type) {
			if (values.Count == 0) return;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				var attr = (GameDesignParamAttribute)Attribute.GetCustomAttribute(f, typeof(GameDesignParamAttribute));
				object v;
				if (attr == null || !values.TryGetValue(attr.category + "." + (string.IsNullOrEmpty(attr.name) ? f.Name : attr.name), out v)) continue;
				// A value the field can't take is skipped: it stops neither the other values nor the type.
				try {
					f.SetValue(null, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, v.ToString(), true) : Convert.ChangeType(v, f.FieldType, CultureInfo.InvariantCulture));
				} catch (Exception e) {
					Log.w("Remote design value {0}.{1} = {2} refused: {3}", type.Name, f.Name, v, e.Message);
				}
			}
		}
	}
}
