/*
 * Overlay that spans a scene change. Register keeps the object alive across loads, plays the sound
 * and sets the static inTransition flag. When a scene finishes loading, it fires the exit trigger
 * and waits for the animator to enter the ExitTransition state. It then plays the sound again,
 * clears inTransition, waits for that state to finish one pass and destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TransitionHandler : MonoBehaviour
{
    public const float INTRO_TRANSITION_DURATION = 1.2f;
    private const string ANIMATOR_STATE_EXIT = "ExitTransition";

    public static bool inTransition = false;

    [SerializeField] private Animator transitionAnimator;
    [SerializeField] private SoundEvent soundEvent;

    private int exitTransitionHash = Animator.StringToHash("exit");

    public void Register()
    {
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
        soundEvent.Play(0);
        inTransition = true;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        StartCoroutine(Animate());
    }

    public void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private IEnumerator Animate()
    {
        transitionAnimator.SetTrigger(exitTransitionHash);
        while (!transitionAnimator.GetCurrentAnimatorStateInfo(0).IsName(ANIMATOR_STATE_EXIT))
        {
            yield return new WaitForEndOfFrame();
        }
        soundEvent.Play(0);
        inTransition = false;
        // A normalizedTime of 1 marks the end of one pass of the state; leaving the state early
        // also ends the wait.
        while (transitionAnimator.GetCurrentAnimatorStateInfo(0).IsName(ANIMATOR_STATE_EXIT) && transitionAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }
}
