/*
 * Button handler like SwitchScreenCanvasBtn that acts only from the main screen. Clicks are
 * ignored while the screen is locked, when the current screen prefab isn't mainScreenPrefab, or
 * while another screen is already queued.
 */
using UnityEngine;
using System.Collections;
using TaldeDex;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SwitchScreenCanvasBtnInMain : MonoBehaviour
{
    [SerializeField] private ScreenCanvas screen;
    [SerializeField] private ScreenCanvas mainScreenPrefab;

    [SerializeField] private bool pauseGame;

    // Use this for initialization
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (UIWidgetMaker.Instance.IsScreenLocked() ||
            ScreenCanvas.GetCurrentScreenCanvasPrefab() != mainScreenPrefab ||
            ScreenCanvas.GetNextScreenCanvas() != null) return;

        if (pauseGame && GameManager.Instance.gameState.IsPlaying())
        {
            GameManager.Instance.Pause(screen);
        }
        else ScreenCanvas.AddScreen(screen);

        // Each vase in the current genie's slots is locked, then unlocked after 0.2 seconds of
        // real time; WaitForSecondsRealtime ignores Time.timeScale, so the delay still ends if
        // pausing changed the time scale.
        StartCoroutine(LockVases());
    }

    private IEnumerator LockVases()
    {
        if (Genie.currentGenie != null && Genie.currentGenie.vases != null && Genie.currentGenie.vases != null &&
            Genie.currentGenie.vases.vaseSlots != null && Genie.currentGenie.vases.vaseSlots.Count > 0)
        {
            foreach (var slot in Genie.currentGenie.vases.vaseSlots)
            {
                if (slot.vase != null)
                {
                    slot.vase.LockVase(true);
                }
            }

            yield return new WaitForSecondsRealtime(0.2f);

            foreach (var slot in Genie.currentGenie.vases.vaseSlots)
            {
                if (slot.vase != null)
                {
                    slot.vase.LockVase(false);
                }
            }
        }
    }
}
