/*
 * Fills the dropped-item panel from a quest history. Dungeon quests show five treasure counts
 * under the treasure root; other quests show normal and rare drop counts under the drop root.
 * Initialize activates exactly one of the two roots. SetDropItemCount writes the two drop labels
 * directly and leaves the roots as they are.
 */
using Engine.Platforms.Unity.NGUI;
using Game.Quest;
using UnityEngine;

namespace Game.Scene.Battle
{
    /// <summary>
    /// バトル後のドロップアイテム表示
    /// </summary>
    public class DroppedItemView : MonoBehaviour
    {
        [SerializeField]
        private UILabel _title;

        [SerializeField]
        private UILabel _countNormal;

        [SerializeField]
        private UILabel _countRare;

        // 依頼
        [SerializeField]
        private GameObject _dropRoot;

        // ダンジョン
        [SerializeField]
        private GameObject _treasureRoot;

        [SerializeField]
        private UILabel _treasure1DropCount = default;

        [SerializeField]
        private UILabel _treasure2DropCount = default;

        [SerializeField]
        private UILabel _treasure3DropCount = default;

        [SerializeField]
        private UILabel _treasure4DropCount = default;

        [SerializeField]
        private UILabel _treasure5DropCount = default;

        public void SetDropItemCount(int normal, int rare)
        {
            // Formats with a space after the "x", while Initialize writes "x" followed directly by
            // the number.
            _countNormal.text = "x "+normal.ToString();
            _countRare.text = "x "+rare.ToString();
        }

        public void Initialize(QuestHistoryDescriptor quest_descriptor)
        {
            // The quest type decides which root is shown; the inactive root keeps whatever text it
            // had.
            if(quest_descriptor.isDungeon)
            {
                _treasureRoot.SetActive(true);
                _dropRoot.SetActive(false);

                int treasure1, treasure2, treasure3, treasure4, treasure5;
                // The five counts map in order to the five treasure labels; a count of 3 shows as
                // "x3".
                quest_descriptor.GetTreasureCount(out treasure1, out treasure2, out treasure3, out treasure4, out treasure5);
                _treasure1DropCount.text = "x" + treasure1;
                _treasure2DropCount.text = "x" + treasure2;
                _treasure3DropCount.text = "x" + treasure3;
                _treasure4DropCount.text = "x" + treasure4;
                _treasure5DropCount.text = "x" + treasure5;
            }
            else
            {
                int normal = 0;
                int rare = 0;
                // The zero starting values are overwritten by the out parameters.
                quest_descriptor.GetDropItemCount(out normal, out rare);

                _treasureRoot.SetActive(false);
                _dropRoot.SetActive(true);

                _countNormal.text="x"+normal;
                _countRare.text="x"+rare;
            }
        }
    }
}
