using UnityEngine;

namespace Game.Scene.Chara {
    /// <summary>
    /// Holds no behaviour; Start and Update are empty.
    /// </summary>
    public class EvolveCharacterStatusContainer : MonoBehaviour {
        // Start is called before the first frame update
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }
}
