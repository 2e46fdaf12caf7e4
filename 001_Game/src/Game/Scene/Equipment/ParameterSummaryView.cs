/*
 * Shows a character's or an equipment's stats next to a preview of the values they would take
 * after a change. SetCurrent fills the level slider and the current-value labels from one proxy
 * and stores its level and exp. SetUpdated then compares a second proxy against the text already
 * in those labels, and for each stat that differs it shows the arrow sprite and the new value in a
 * colored label. SetCurrent must run before SetUpdated, because the comparison parses the current
 * labels as integers and the slider delta is measured from the stored level. ClearUpdated hides
 * every preview and leaves the current values as they are.
 */
using UnityEngine;
using Game.Model.Proxy;
using Game.Scene.UI;

namespace Game.Scene.Equipment
{
    public class ParameterSummaryView : MonoBehaviour
    {
        /// <summary>
        /// Slider showing progress toward the next level; SetUpdated also gives it a previewed
        /// position and the number of levels gained.
        /// </summary>
        [SerializeField] private MultiSliderBar _levelSlider;

        /// <summary>
        /// Each stat has three fields: the label for the current value, a sprite shown only when
        /// the value changes, and a label for the new value.
        /// </summary>
        [SerializeField] private UILabel _currentLevel;
        [SerializeField] private UISprite _LevelChangeTriangle;
        [SerializeField] private UILabel _updateLevel;

        [SerializeField] private UILabel _currentHP;
        [SerializeField] private UISprite _HPChangeTriangle;
        [SerializeField] private UILabel _updateHP;

        [SerializeField] private UILabel _currentOffense;
        [SerializeField] private UISprite _OffenseChangeTriangle;
        [SerializeField] private UILabel _updateOffense;

        [SerializeField] private UILabel _currentPhyDefense;
        [SerializeField] private UISprite _PhyDefenseChangeTriangle;
        [SerializeField] private UILabel _updatePhyDefense;

        [SerializeField] private UILabel _currentAgility;
        [SerializeField] private UISprite _AgilityChangeTriangle;
        [SerializeField] private UILabel _updateAgility;

        [SerializeField] private UILabel _currentMagDefense;
        [SerializeField] private UISprite _MagDefenseChangeRriangle;
        [SerializeField] private UILabel _updateMagDefense;

        [SerializeField] private UILabel _currentMovement;
        [SerializeField] private UISprite _MovementChangeTriangle;
        [SerializeField] private UILabel _updateMovement;

        [SerializeField] private UILabel _currentInitialMP;
        [SerializeField] private UISprite _initialMPTriangle;
        [SerializeField] private UILabel _updatedInitialMP;

        [SerializeField] private UILabel _currentMaxMP;
        [SerializeField] private UISprite _MaxMPTriangle;
        [SerializeField] private UILabel _updatedMaxMP;

        /// <summary>
        /// Parent of the mastery row; it is hidden for characters and shown for equipment.
        /// </summary>
        [SerializeField] private GameObject _masteryContainer;
        [SerializeField] private UILabel _currentMastery;
        [SerializeField] private UISprite _MasteryTriangle;
        [SerializeField] private UILabel _updatedMastery;

        /// <summary>
        /// Level and exp of the proxy last passed to SetCurrent. SetUpdated uses _level as the
        /// baseline for the level delta shown on the slider.
        /// </summary>
        private int _level;
        private int _exp;


        /// <summary>
        /// Fills the current column from a character and hides the mastery row. Earlier previews
        /// are not cleared here, so a ClearUpdated or SetUpdated call is what removes them.
        /// </summary>
        public void SetCurrent(UserCharacterProxy user_character_proxy)
        {
            _level = user_character_proxy.level;
            _exp = user_character_proxy.exp;

            _levelSlider.Init();
            // The fill ratio is exp over the exp needed for the current level, e.g. 150 / 400 =
            // 0.375. Both operands are cast to float, so a zero requirement gives Infinity or NaN
            // rather than an exception.
            _levelSlider.SetCurrent((float)user_character_proxy.exp / (float)user_character_proxy.currentLevelRequireExp);
            // Below max level the text is the prefix plus the remaining exp with group separators,
            // e.g. 400 - 150 gives 250, and 12345 gives "12,345" in a culture that uses commas. At
            // max level it reads "Max".
            if (_level < user_character_proxy.max_level)
            {
                _levelSlider.SetText("あと" + (user_character_proxy.currentLevelRequireExp - user_character_proxy.exp).ToString("N0"));
            }
            else
            {
                _levelSlider.SetText("Max");
            }

            _currentLevel.text = user_character_proxy.level.ToString();

            _currentHP.text = user_character_proxy.hp.ToString();

            _currentOffense.text = user_character_proxy.strength.ToString();

            _currentPhyDefense.text = user_character_proxy.defence.ToString();

            _currentMagDefense.text = user_character_proxy.magicalDefence.ToString();

            _currentAgility.text = user_character_proxy.agility.ToString();

            _currentMovement.text = user_character_proxy.movementValue.ToString();

            _currentInitialMP.text = user_character_proxy.mp_initial.ToString();

            _currentMaxMP.text = user_character_proxy.mp_max.ToString();

            // Characters have no mastery, so the row is hidden, but its labels keep whatever text
            // they had.
            _masteryContainer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Works like the character overload, but for equipment, and it shows the mastery row.
        /// Defense and the stats below it are read from the model's fields here, whereas SetUpdated
        /// reads the proxy's own properties.
        /// </summary>
        public void SetCurrent(EquipmentProxy equipment_proxy)
        {
            _level = equipment_proxy.level;
            _exp = equipment_proxy.exp;

            _levelSlider.Init();
            _levelSlider.SetCurrent((float)equipment_proxy.exp / (float)equipment_proxy.currentLevelRequireExp);
            if (_level < equipment_proxy.maxLevel)
            {
                _levelSlider.SetText("あと" + (equipment_proxy.currentLevelRequireExp - equipment_proxy.exp).ToString("N0"));
            }
            else
            {
                _levelSlider.SetText("Max");
            }

            _currentLevel.text = equipment_proxy.level.ToString();

            _currentHP.text = equipment_proxy.hp.ToString();

            _currentOffense.text = equipment_proxy.strength.ToString();

            _currentPhyDefense.text = equipment_proxy.model.param_def.ToString();

            _currentMagDefense.text = equipment_proxy.model.param_mdef.ToString();

            _currentAgility.text = equipment_proxy.model.param_agi.ToString();

            _currentMovement.text = equipment_proxy.model.param_mov.ToString();

            _currentInitialMP.text = equipment_proxy.model.param_mp_initialize.ToString();

            _currentMaxMP.text = equipment_proxy.model.param_mp_max.ToString();

            _currentMastery.text = equipment_proxy.mastery.ToString();

            _masteryContainer.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides every arrow and empties every new-value label, including mastery even when that
        /// row is hidden, so each SetUpdated starts from a blank preview.
        /// </summary>
        public void ClearUpdated()
        {
            _levelSlider.ClearUpdated();

            _LevelChangeTriangle.enabled = false;
            _updateLevel.text = string.Empty;

            _HPChangeTriangle.enabled = false;
            _updateHP.text = string.Empty;

            _OffenseChangeTriangle.enabled = false;
            _updateOffense.text = string.Empty;

            _PhyDefenseChangeTriangle.enabled = false;
            _updatePhyDefense.text = string.Empty;

            _MagDefenseChangeRriangle.enabled = false;
            _updateMagDefense.text = string.Empty;

            _AgilityChangeTriangle.enabled = false;
            _updateAgility.text = string.Empty;

            _MovementChangeTriangle.enabled = false;
            _updateMovement.text = string.Empty;

            _initialMPTriangle.enabled = false;
            _updatedInitialMP.text = string.Empty;

            _MaxMPTriangle.enabled = false;
            _updatedMaxMP.text = string.Empty;

            _MasteryTriangle.enabled = false;
            _updatedMastery.text = string.Empty;
        }

        /// <summary>
        /// Shows one stat's change. Nothing happens when the new value's text equals the current
        /// label's text, so an unchanged stat keeps the hidden arrow and empty label left by
        /// ClearUpdated.
        /// </summary>
        private void SetUpdatedElement(UILabel current_label, int new_value, UISprite arrow_sprite, UILabel updated_label)
        {
            if (current_label.text != new_value.ToString())
            {
                arrow_sprite.enabled = true;
                // The current label must hold plain integer text as written by SetCurrent.
                // int.Parse throws on anything else, such as a label that SetCurrent has not
                // filled yet.
                int val = int.Parse(current_label.text);
                // A drop is shown in red, e.g. 120 to 95; a rise uses the fixed color below, e.g.
                // 120 to 140. Equal values never reach this point.
                if (new_value < val)
                {
                    updated_label.color = Color.red;
                }
                else
                {
                    updated_label.color = new Color(1, 0.827451f, 0.3647059f, 1);
                }
                updated_label.text = new_value.ToString();
            }
        }

        /// <summary>
        /// Previews a character's values against the current column. A null proxy only clears the
        /// preview.
        /// </summary>
        public void SetUpdated(UserCharacterProxy user_character_proxy)
        {
            ClearUpdated();

            if (user_character_proxy == null)
            {
                return;
            }

            // The level argument is the gain over the level stored by SetCurrent, e.g. 5 to 7
            // gives 2. The fill ratio is computed the same way as in SetCurrent, from the new exp.
            _levelSlider.SetUpdated((float)user_character_proxy.exp / (float)user_character_proxy.currentLevelRequireExp, user_character_proxy.level - _level);
            // The max check uses the previewed level, not the stored one.
            if (user_character_proxy.level < user_character_proxy.max_level)
            {
                _levelSlider.SetText("あと" + (user_character_proxy.currentLevelRequireExp - user_character_proxy.exp).ToString("N0"));
            }
            else
            {
                _levelSlider.SetText("Max");
            }

            // Level goes through the same comparison, so a level-up shows its arrow and new number
            // beside the slider.
            SetUpdatedElement(_currentLevel, user_character_proxy.level, _LevelChangeTriangle, _updateLevel);

            SetUpdatedElement(_currentHP, user_character_proxy.hp, _HPChangeTriangle, _updateHP);
            SetUpdatedElement(_currentOffense, user_character_proxy.strength, _OffenseChangeTriangle, _updateOffense);
            SetUpdatedElement(_currentPhyDefense, user_character_proxy.defence, _PhyDefenseChangeTriangle, _updatePhyDefense);
            SetUpdatedElement(_currentMagDefense, user_character_proxy.magicalDefence, _MagDefenseChangeRriangle, _updateMagDefense);
            SetUpdatedElement(_currentAgility, user_character_proxy.agility, _AgilityChangeTriangle, _updateAgility);
            SetUpdatedElement(_currentMovement, user_character_proxy.movementValue, _MovementChangeTriangle, _updateMovement);
            SetUpdatedElement(_currentInitialMP, user_character_proxy.mp_initial, _initialMPTriangle, _updatedInitialMP);
            SetUpdatedElement(_currentMaxMP, user_character_proxy.mp_max, _MaxMPTriangle, _updatedMaxMP);

            _masteryContainer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Previews an equipment's values the same way as the character overload, adding mastery as
        /// a tenth compared stat.
        /// </summary>
        public void SetUpdated(EquipmentProxy equipment_proxy)
        {
            ClearUpdated();

            _levelSlider.SetUpdated((float)equipment_proxy.exp / (float)equipment_proxy.currentLevelRequireExp, equipment_proxy.level - _level);
            if (equipment_proxy.level < equipment_proxy.maxLevel)
            {
                _levelSlider.SetText("あと" + (equipment_proxy.currentLevelRequireExp - equipment_proxy.exp).ToString("N0"));
            }
            else
            {
                _levelSlider.SetText("Max");
            }

            SetUpdatedElement(_currentLevel, equipment_proxy.level, _LevelChangeTriangle, _updateLevel);

            SetUpdatedElement(_currentHP, equipment_proxy.hp, _HPChangeTriangle, _updateHP);
            SetUpdatedElement(_currentOffense, equipment_proxy.strength, _OffenseChangeTriangle, _updateOffense);
            SetUpdatedElement(_currentPhyDefense, equipment_proxy.defence, _PhyDefenseChangeTriangle, _updatePhyDefense);
            SetUpdatedElement(_currentMagDefense, equipment_proxy.magicalDefence, _MagDefenseChangeRriangle, _updateMagDefense);
            SetUpdatedElement(_currentAgility, equipment_proxy.agility, _AgilityChangeTriangle, _updateAgility);
            SetUpdatedElement(_currentMovement, equipment_proxy.movementValue, _MovementChangeTriangle, _updateMovement);
            SetUpdatedElement(_currentInitialMP, equipment_proxy.mp_initial, _initialMPTriangle, _updatedInitialMP);
            SetUpdatedElement(_currentMaxMP, equipment_proxy.mp_max, _MaxMPTriangle, _updatedMaxMP);
            SetUpdatedElement(_currentMastery, equipment_proxy.mastery, _MasteryTriangle, _updatedMastery);

            // Shown here so that switching from a character to an equipment reveals the mastery
            // row again.
            _masteryContainer.gameObject.SetActive(true);
        }
    }
}
