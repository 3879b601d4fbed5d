/*
 * Builds a tower of sprite sections stacked at sectionHeight intervals, counting them in Height.
 * At most activeSections section objects exist at once: a queue holds them, and each new section
 * beyond that limit destroys the oldest. SetInitialHeight builds only the top part of a tall tower
 * and starts SectionCache, which pre-creates pooled sections over several frames under a time
 * budget. Sorting orders grow with each section and are renumbered when the game leaves
 * BuildState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tower : MonoBehaviour {
	private const int MAX_CACHE_MS = 20;
	private const int ACTIVE_SECTIONS_SD = 20;
	private const int ACTIVE_SECTIONS_HD = 100;
	private const int MAX_DUST_ANIMATIONS = 10;

	[SerializeField] private GameObject sectionPrefab;
	[SerializeField] private Material sectionMaterial;

	[SerializeField] private Transform builtSectionsParent;
	[SerializeField] private Section[] sections;
	[SerializeField] private float sectionHeight = 1;

	[SerializeField] private ParticleSystem[] buildParticles;

	[SerializeField] private GameObject ground;
	[SerializeField] private GameObject[] rocks;

	public Transform towerTop;
	public Transform avatarSlots;

	public GameObject topBirds;

	private int lastSectionSortingOrder;
	private int initialHeight;

	private Material sectionMaterialClone;
	private Queue<GameObject> builtSections;
	private bool? isHD = null;

	/// <summary>
	/// Reads the quality once and caches it: 100 sections in HD, 20 otherwise.
	/// </summary>
	private int activeSections {
		get 
		{
			if(!isHD.HasValue) isHD = QualitySelector.IsHD();
			return isHD.Value ? ACTIVE_SECTIONS_HD : ACTIVE_SECTIONS_SD;
		}
	}

	public int Height { get; private set; }
	public int PartialHeight { get { return Height - initialHeight; } }
	public int InitialHeight { get { return initialHeight; } }

	private static int[] buildTowerDustHashes;

	[Serializable]
	public struct Section {
		public Sprite sprite;
		public float xCenterOffset;
	}

	private void Awake() {
		sectionMaterialClone = new Material(sectionMaterial);
		builtSections = new Queue<GameObject>(activeSections + 1);
		GameEventDispatcher.OnStateChanged += OnStateChanged;

		buildTowerDustHashes = new int[MAX_DUST_ANIMATIONS];
		for(int i=0; i<buildTowerDustHashes.Length; ++i) {
			buildTowerDustHashes[i] = Animator.StringToHash(string.Format("Build_Tower_Dust_{0}", i));
		}
	}

	private void OnDestroy() {
		GameEventDispatcher.OnStateChanged -= OnStateChanged;
	}

	public void ResetHeight() {
		Height = 0;
	}

	public float GetSectionHeigt() {
		return sectionHeight;
	}

	/// <summary>
	/// Example with 20 active sections: height 130 sets Height to 110, destroys the ground, and
	/// adds 20 quiet sections, ending at 130; height 10 keeps the ground and builds all 10 sections
	/// from 0.
	/// </summary>
	public void SetInitialHeight(int height) {
		initialHeight = height;
		if (height > activeSections) {
			Height = height - activeSections;
			if (ground != null && !ground.Equals(null)) {
				GameObject.Destroy(ground);
			}
		} else {
			Height = 0;
		}
		towerTop.position = new Vector3(0, Height * sectionHeight, 0);
		for (int i = Height; i < height; i++) {
			AddSection(quiet: true);
		}
		StartCoroutine(SectionCache());
	}

	private IEnumerator SectionCache() {
		DateTime lastTime = DateTime.Now;
		int neededSections = Mathf.Clamp(activeSections - Height, 0, activeSections);
		if (neededSections > 0) {
			GameObject[] sections = new GameObject[activeSections - Height];
			for (int i = Height; i < activeSections - Height; ++i) {
				sections[i] = Pool.Instantiate(sectionPrefab);
				sections[i].SetActive(false);

				// The time starts again after the frame, so a frame longer than MAX_CACHE_MS yields once.
				while ((DateTime.Now - lastTime).TotalMilliseconds > MAX_CACHE_MS) {
					yield return null;
					lastTime = DateTime.Now;
				}
			}

			for (int i = Height; i < activeSections - Height; ++i) {
				sections[i].SetActive(true);
				Pool.Destroy(sections[i]);
			}
		}
	}

	public void AddSection(bool quiet = false) {
		// Once the queue is full, the oldest section is recycled, and the ground is removed with
		// it because the bottom is no longer shown.
		if (builtSections.Count == activeSections) {
			GameObject section = builtSections.Dequeue();
			Pool.Destroy(section);
			if (ground != null && !ground.Equals(null)) {
				Pool.Destroy(ground);
			}
		}
		builtSections.Enqueue(SetupSection());
		// The sprite and the avatar slot offset both cycle through sections by Height; Height
		// grows only after the section is placed at the old top.
		avatarSlots.localPosition = new Vector3(sections[Height % sections.Length].xCenterOffset, 0, 0);
		Height++;

		towerTop.position = GetCurrentTopPosition();
		// Quiet builds, as used when restoring a height, play no dust and raise no height event.
		if(false == quiet) {
			TowerBuildDust();
			GameEventDispatcher.TowerHeightChanged(this);
		}
	}

	private GameObject SetupSection() {
		GameObject go = Pool.Instantiate(sectionPrefab);
		SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
		spriteRenderer.material = sectionMaterialClone;
		spriteRenderer.sprite = sections[Height % sections.Length].sprite;
		// Each new section draws above the one before it.
		spriteRenderer.sortingOrder = lastSectionSortingOrder++;

		go.transform.SetParent(builtSectionsParent, false);
		go.transform.localPosition = GetCurrentTopPosition();

		return go;
	}

	private void TowerBuildDust() {
		if (QualitySelector.IsHD()) {
			foreach (ParticleSystem ps in buildParticles)
				ps.Play();

			if(Singleton<GameManager>.Instance.buildReferences.towerBuildFx != null) {
				var parent = Singleton<GameManager>.Instance.buildReferences.context.transform;
				var newGO = Pool.Instantiate(Singleton<GameManager>.Instance.buildReferences.towerBuildFx, parent.position, Quaternion.identity);
				newGO.transform.SetParent(parent);
			}
		}
	}

	/// <summary>
	/// Leaving BuildState renumbers the kept sections 0.. from oldest to newest, so later sections
	/// continue from the count instead of an ever-growing value.
	/// </summary>
	private void OnStateChanged(GameState previous, GameState current) {
		if (previous is BuildState) {
			int sortingOrder = 0;
			foreach (GameObject towerSection in builtSections) {
				towerSection.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
				++sortingOrder;
			}
			lastSectionSortingOrder = sortingOrder;
		} else if (previous is TutorialGenieState) {
			for(int i=0; i<rocks.Length; ++i) {
				rocks[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Wraps like AddSection's sprite choice: with 3 sprites, Height 5 gives 4 % 3 = 1, and Height
	/// 0 gives the last index.
	/// </summary>
	public int GetLastSectionIndex() {
		if (Height > 0) {
			return (Height - 1) % sections.Length;
		} else {
			return sections.Length - 1;
		}
	}

	public Vector3 GetCurrentTopPosition() {
		return GetPositionAtHeight(Height);
	}

	public Vector3 GetPositionAtHeight(int height) {
		return new Vector3(0, height * sectionHeight, 0);
	}
}
