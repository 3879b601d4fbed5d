/*
 * Turns JSON strings from the native platform layer into typed message objects. PlatformMessage
 * subclasses declare public fields named like the JSON keys, and the base constructor parses the
 * JSON with MiniJSON and converts each matching value into its field. MessageLeaderboardScores
 * does not derive from PlatformMessage and unpacks its nested score list by hand. Both keep the
 * raw JSON for ToString.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace TaldeDex.Internal
{
	public class MessageProductListing : PlatformMessage
	{
		public string sku;
		public string displayPrice;
		public double price;
		public string category;
		public string currency;

		public MessageProductListing(string jsonString) : base(jsonString) { }
	}

	public class MessageProductActivation : PlatformMessage
	{
		public string sku;
		public bool active;
		public bool restoring;
		public string orderId;
		public string storeName;
		public string cartType;
		public string receipt;
		public string signature;
		public MessageProductActivation(string jsonString) : base(jsonString) { }
	}

	public class MessageGameStateLoad : PlatformMessage
	{

		/// <summary>
		/// Passed to LoadFromCloud, which compares it with the local play time in milliseconds.
		/// </summary>
		public long playtime;
		/// <summary>
		/// The "hash:payload" string that SaveToCloud produced.
		/// </summary>
		public string data;

		public MessageGameStateLoad(string jsonString) : base(jsonString) { }
	}

	public class MessageLeaderboardScores 
	{

		public string leaderboard;
		public List<PlayerScore> scores = new List<PlayerScore>();

		// For searching
		private string originalJson;

		// Constructor
		public MessageLeaderboardScores(string jsonString)
		{

			// Save for later
			originalJson = jsonString;

			// Parse base container
			Dictionary<string,object> message = MiniJSON.Json.Deserialize(jsonString) as Dictionary<string,object>;
			// A message without a "leaderboard" or "scores" entry throws here or in the loop
			// below.
			leaderboard = (string)message["leaderboard"];

			// Unpack individual entries
			foreach (Dictionary<string,object> playerScoreRaw in message["scores"] as List<System.Object>) 
			{
			
				// Marshal
				PlayerScore p = new PlayerScore();
				// MiniJSON gives integers as long, so each is unboxed as long and then narrowed to
				// int.
				p.rank = (int) (long) playerScoreRaw ["rank"];
				p.name = (string) playerScoreRaw ["name"];
				p.score = (int) (long) playerScoreRaw ["score"];
				// Missing "self" means false.
				p.self = playerScoreRaw.ContainsKey("self") ? Convert.ToBoolean (playerScoreRaw ["self"]) : false;
                p.picture = null;

                // Fire off facebook stuffs
                if (playerScoreRaw.ContainsKey("fbid"))
                {
                    // Only entries carrying an "fbid" start a profile picture request; the others
                    // keep a null picture.
                    p.picture = Services.GetInstance().GetFacebook().GetProfilePicture((string)playerScoreRaw["fbid"]);
                }

				scores.Add(p);
				
			}

		}

		// Print out for debugging
		public override string ToString() {
			return this.GetType().FullName + " "  + originalJson;
		}

	}

	public class PlatformMessage
	{

		// For searching
		private string originalJson;

		// Constructor
		public PlatformMessage(string jsonString)
		{
			
			// Save for later
			originalJson = jsonString;

			// Stuff it all in
			parseData(jsonString);
		}

		// Unpack json data into this object
		public void parseData(string jsonString)
		{
			// Runs from the base constructor, before any subclass constructor body.
			Dictionary<string,object> raw = MiniJSON.Json.Deserialize(jsonString) as Dictionary<string,object>;

			// Iterate and set object parameters appropriately
			FieldInfo[] fields =  this.GetType().GetFields();
			foreach (var f in fields)
			{
				object obj;
				if (raw.TryGetValue(f.Name, out obj))
				{
					if (f.FieldType == typeof(int))
					{
						// Convert.ChangeType bridges MiniJSON's long and double values, so
						// {"price": 5} sets the double price field to 5.0.
						f.SetValue(this, (int)Convert.ChangeType(obj, typeof(int)));
					}
					else if (f.FieldType == typeof(long))
					{
						f.SetValue(this, (long)Convert.ChangeType(obj, typeof(long)));
					}
					else if (f.FieldType == typeof(float))
					{
						f.SetValue(this, (float)Convert.ChangeType(obj, typeof(float)));
					}
					else if (f.FieldType == typeof(double))
					{
						f.SetValue(this, (double)Convert.ChangeType(obj, typeof(double)));
					}
					else if (f.FieldType == typeof(string))
					{
						f.SetValue(this, (string)Convert.ChangeType(obj, typeof(string)));
					}
					else if (f.FieldType == typeof(bool))
					{
						f.SetValue(this, (bool)Convert.ChangeType(obj, typeof(bool)));
					}
					else
					{
						// Fields of other types keep their default value.
						Log.e("Unsupported type for PlatformMessage! {0}", f.Name);
					}
				}
			}
		}

		// Print out for debugging
		public override string ToString() {
			return this.GetType().FullName + " "  + originalJson;
		}

	}
}
