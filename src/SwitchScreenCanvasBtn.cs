/*
 * Button handler that opens the serialized screen: it pauses the game with that screen when
 * pauseGame is set and play is in progress, and otherwise adds the screen directly.
 */
using UnityEngine;
using TaldeDex;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SwitchScreenCanvasBtn : MonoBehaviour
{
    [SerializeField] private ScreenCanvas screen;
    [SerializeField] private bool pauseGame;

    // Use this for initialization
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (pauseGame && GameManager.Instance.gameState.IsPlaying())
        {
            GameManager.Instance.Pause(screen);
        }
        else ScreenCanvas.AddScreen(screen);
    }
}
