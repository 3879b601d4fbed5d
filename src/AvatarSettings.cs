using System;
using System.Collections.Generic;
using TaldeDex;
using UnityEngine;

/// <summary>
/// One entry of the avatar catalogue (Resources/avatars) with the player's state of that avatar;
/// the states of all avatars are saved together as one memento. An asset, so that every avatar
/// cloned from its prefab shares it.
/// </summary>
public class AvatarSettings : ScriptableObject {
	private const string CATALOGUE = "avatars";
	private const string SAVE_KEY = "AvatarSettings";
	private const int SAVE_VERSION = 1;

	public string id;
	public Avatar.AvatarRarity rarity;
	public Avatar avatarPrefab;
	public float height;
	public bool initiallyUnlocked;
	public float unlockHeight;

	private State state;

	public bool used { get { return state.used; } set { state.used = value; } }
	public int stock { get { return state.stock; } set { state.stock = value; } }
	public int temporalStock { get { return state.temporalStock; } set { state.temporalStock = value; } }
	public bool unlocked { get { return state.unlocked; } set { state.unlocked = value; } }

	[Serializable]
	public class State {
		public string id;
		public bool used;
		public int stock;
		public int temporalStock;
		public bool unlocked;
	}

	[Serializable]
	public class Memento {
		public List<State> avatars = new List<State>();
	}

	private static List<AvatarSettings> all;
	private static IPersistentStorage loadedFrom;

	/// <summary>
	/// Every avatar of the catalogue, in its order; loaded again when the services were built anew.
	/// </summary>
	public static List<AvatarSettings> All {
		get {
			IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
			if (all == null || loadedFrom != storage) {
				Load(storage);
			}
			return all;
		}
	}

	public static AvatarSettings GetSettings(Avatar avatar) {
		return avatar.settings;
	}

	public static AvatarSettings GetSettings(string avatarId) {
		return All.Find(s => s.id == avatarId);
	}

	public static List<AvatarSettings> GetSettings(Avatar.AvatarRarity rarity) {
		return All.FindAll(s => s.rarity == rarity);
	}

	private static void Load(IPersistentStorage storage) {
		Memento saved = null;
		if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION) {
			saved = storage.Load<Memento>(SAVE_KEY);
		}

		Memento memento = new Memento();
		all = new List<AvatarSettings>();
		foreach (Dictionary<string, object> entry in MiniJSON.Json.Deserialize(Resources.Load<TextAsset>(CATALOGUE).text) as List<object>) {
			AvatarSettings settings = new AvatarSettings();
			settings.id = (string)entry["id"];
			settings.rarity = (Avatar.AvatarRarity)Enum.Parse(typeof(Avatar.AvatarRarity), (string)entry["rarity"]);
			settings.height = Convert.ToSingle(entry["height"]);
			settings.initiallyUnlocked = (bool)entry["unlocked"];
			settings.unlockHeight = Convert.ToSingle(entry["unlock_height"]);

			settings.state = saved != null ? saved.avatars.Find(s => s.id == settings.id) : null;
			if (settings.state == null) {
				settings.state = new State { id = settings.id };
			}
			memento.avatars.Add(settings.state);

			settings.avatarPrefab = MakePrefab(settings);
			all.Add(settings);
		}

		storage.Register(SAVE_KEY, memento, SAVE_VERSION);
		loadedFrom = storage;
	}

	/// <summary>
	/// A blank avatar (the art is missing): an inactive object with the avatar, its animator and
	/// collider, and an empty art child that flips.
	/// </summary>
	private static Avatar MakePrefab(AvatarSettings settings) {
		GameObject go = new GameObject(settings.id);
		go.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(go);

		GameObject art = new GameObject("Art");
		art.transform.SetParent(go.transform, false);
		art.AddComponent<SpriteRenderer>();
		art.AddComponent<Flippable>();

		Avatar avatar = go.AddComponent<Avatar>();
		avatar.animator = go.AddComponent<Animator>();
		go.AddComponent<Collider>();
		avatar.art = art;
		avatar.settings = settings;
		avatar.avatarPrefab = avatar;
		return avatar;
	}
}
