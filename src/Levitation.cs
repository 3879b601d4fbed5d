using UnityEngine;

public class Levitation : MonoBehaviour {
}
