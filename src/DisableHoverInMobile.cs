/*
 * On mobile platforms, clears the highlighted sprite of every Selectable under this object,
 * inactive ones included, so sprite-swap buttons show no hover state.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableHoverInMobile : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (Application.isMobilePlatform)
        {
            Selectable[] sls = GetComponentsInChildren<Selectable>(true);
            for (int i = 0; i < sls.Length; i++)
            {
                // SpriteState is a struct, so it is edited as a copy and assigned back.
                SpriteState ss = sls[i].spriteState;
                ss.highlightedSprite = null;
                sls[i].spriteState = ss;
            }
        }
    }
}
