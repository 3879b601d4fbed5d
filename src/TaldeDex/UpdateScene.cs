/*
 * Localises the assigned canvas when the scene starts and opens the store for updating when
 * OnUpdateNow is invoked.
 */
using UnityEngine;

namespace TaldeDex {
    public class UpdateScene : MonoBehaviour {
        public GameObject canvas;

        void Start() {
            LocalizationSupport loc = Services.GetInstance().GetI18NSupport();
            loc.LocalizeGameObject(canvas);
        }

        public void OnUpdateNow() {
            Services.GetInstance().OpenStoreForUpdate();
        }
    }
}
