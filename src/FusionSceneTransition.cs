/*
 * Singleton that moves the camera into and out of the fusion scene. In hides the HUD buttons,
 * curves the camera toward the fusion reference while zooming and fading to black, then snaps to
 * cameraRef, does a short final zoom, opens the fusion screen and fades back in. Out starts from
 * the same transition pose and curves back to the gameplay reference, deactivating root when done.
 * Both first stop this object's coroutines, including running fades, so entry and exit never
 * overlap.
 */
using System.Collections;
using UnityEngine;

public class FusionSceneTransition : Singleton<FusionSceneTransition> {

    #region Editor fields
    [SerializeField]
    ScreenCanvas fusionScreenPrefab;

    [SerializeField]
    float transitionZoom = 10;

    [SerializeField]
    float finalZoom = 10;

    [SerializeField]
    float transitionZoomDuration = 2;

    [SerializeField]
    AnimationCurve moveInCurve;

    [SerializeField]
    AnimationCurve transitionZoomInCurve;

    [SerializeField]
    AnimationCurve finalZoomInCurve;

    [SerializeField]
    AnimationCurve moveOutCurve;

    [SerializeField]
    AnimationCurve zoomOutCurve;

    [SerializeField]
    Transform cameraRef;

    [SerializeField]
    GameObject root;
    #endregion

    void Start() {
        if (root != null) {
            root.SetActive(false);
        }
    }

    public void In(bool pauseGame) {
        // Stops a pending Out so root is not deactivated partway through entry.
        StopAllCoroutines();
        StartCoroutine(InternalIn(pauseGame));
    }

    public void Out() {
        StopAllCoroutines();
        // A fade of the way in that this stops would leave the overlay dark.
        CameraController.Instance.SetOverlayColor(new Color(0, 0, 0, 0));
        StartCoroutine(InternalOut());
    }

    IEnumerator InternalIn(bool pauseGame) {
        if (root != null) {
            root.SetActive(true);
        }

        GeneralUI.Instance.ShowFusionBtn(false);
        GeneralUI.Instance.ShowSettingsBtn(false);
        GeneralUI.Instance.ShowProgressBtn(false);

        CameraController.Instance.SetPosition(GameManager.Instance.continueReferences.fusionCameraReference.position, new CameraCurvePositioning(transitionZoomDuration, moveInCurve));
        CameraController.Instance.SetZoom(transitionZoom, new CameraCurveZoom(transitionZoomDuration, transitionZoomInCurve));
        // Example: a 2 second transition waits 1.5 s and fades over 0.5 s, reaching black as the
        // move ends.
        StartCoroutine(CameraFadeColor(0, 1, Color.black, transitionZoomDuration / 4.0f, 3.0f * transitionZoomDuration / 4.0f));

        yield return new WaitForSeconds(transitionZoomDuration);

        CameraController.Instance.SetPosition(cameraRef.transform.position, new CameraInstantPositioning());
        // Snapping one unit short of finalZoom and curving to it gives a short zoom step after the
        // cut.
        CameraController.Instance.SetZoom(finalZoom - 1, new CameraInstantZoom());
        CameraController.Instance.SetZoom(finalZoom, new CameraCurveZoom(0.4f, finalZoomInCurve));

        // The game is paused only when asked and while actually playing; otherwise the screen is
        // simply pushed.
        if (pauseGame && GameManager.Instance.gameState.IsPlaying()) {
            GameManager.Instance.Pause(fusionScreenPrefab);
        } else {
            ScreenCanvas.AddScreen(fusionScreenPrefab);
        }

        StartCoroutine(CameraFadeColor(1, 0, Color.black, 0.2f));

        TutorialHandManager.Instance.EnableDragToFuse();
    }

    IEnumerator InternalOut() {
        TutorialHandManager.Instance.DisableDragToFuse();

        CameraController.Instance.SetPosition(GameManager.Instance.continueReferences.fusionCameraReference.position, new CameraInstantPositioning());
        CameraController.Instance.SetZoom(transitionZoom, new CameraInstantZoom());
        // Zoom 0 is the target for the way back to the gameplay camera reference.
        CameraController.Instance.SetPosition(GameManager.Instance.continueReferences.cameraReference.position, new CameraCurvePositioning(transitionZoomDuration, moveOutCurve));
        CameraController.Instance.SetZoom(0, new CameraCurveZoom(transitionZoomDuration, zoomOutCurve));
        yield return new WaitForSeconds(transitionZoomDuration);

        if (root != null) {
            root.SetActive(false);
        }
    }

    /// <summary>
    /// Runs on unscaled time so fades continue while the game is paused; the optional delay is also
    /// waited first.
    /// </summary>
    IEnumerator CameraFadeColor(float from, float to, Color color, float time, float delay = 0) {
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }

        Color tempColor = color;
        tempColor.a = from;

        float timer = 0;
        while (timer < time) {
            timer += Time.unscaledDeltaTime;
            tempColor.a = Mathf.Lerp(from, to, timer / time);
            CameraController.Instance.SetOverlayColor(tempColor);
            yield return null;
        }

        // Sets the exact end value, which also covers a zero time where the loop never runs.
        tempColor.a = to;
        CameraController.Instance.SetOverlayColor(tempColor);
    }
}
