/*
 * Plain mutable fields for one ranked score entry, with no logic of its own.
 */
using UnityEngine;

namespace TaldeDex {
	public class PlayerScore {
		public int rank;
		public string name;
		public int score;
		public bool self;
		public Texture2D picture;
	}
}
