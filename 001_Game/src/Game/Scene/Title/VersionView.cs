/*
 * Fills the title screen's version labels from the stored display_id and the application version.
 */
using UnityEngine;

namespace Game.Scene.Title {
    public class VersionView : MonoBehaviour {
        [SerializeField] private UILabel  _displayId;
        [SerializeField] private UILabel  _version;

        public VersionView() {
            
        }

        public void Initialize() {
            var display_id = Engine.Platforms.Unity.Prefs.Get("display_id", string.Empty);
            Debug.Log(@"displayId : " + display_id);
            if (!string.IsNullOrEmpty(display_id)) {
                // display_id needs at least nine characters, or Substring throws. The first nine
                // characters are split into groups of three, so 123456789 shows as ID:123 456 789,
                // and any later characters are dropped.
                _displayId.text = @"ID:" + display_id.ToString().Substring(0,3) + " " + display_id.ToString().Substring(3,3) + " " + display_id.ToString().Substring(6,3);
            }

            _version.text = @"Ver." + Application.version;
        }
        
        
        private void Start() {
        
        }
        
        private void Update() {
        
        }
    }
}
