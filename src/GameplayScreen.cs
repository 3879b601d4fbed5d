/*
 * Gameplay screen canvas with no behaviour beyond SimpleScreenCanvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameplayScreen : SimpleScreenCanvas {
    
}
