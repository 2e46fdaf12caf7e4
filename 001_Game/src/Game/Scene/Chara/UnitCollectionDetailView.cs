/*
 * Detail page for one collection entry: a row of icons for each unit in it, plus name, flavor
 * text, role icon and portrait for the selected unit. InitModel rebuilds the row and selects index
 * 0, and tapping an icon moves the cursor and calls UpdateView with that icon's index. Left,
 * right, swipe and quest input go to the callbacks given to Init, and the owner can show another
 * entry by calling InitModel again. Portraits come from the shared AssetPool: each UpdateView
 * unloads the previous one, and late results for a superseded load are unloaded instead of shown.
 */
using System;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.Chara
{
    public class UnitCollectionDetailView : ContentsView
    {
        #region editor field
        [SerializeField]
        private UILabel _flavorLabel;
        [SerializeField]
        private UILabel _cvNameLabel;
        [SerializeField]
        private Transform _roleIconAnchor;
        [SerializeField]
        private UILabel _characterNameLabel;
        [SerializeField]
        private InteractionView _voiceButton;
        [SerializeField]
        private InteractionView _questButton;
        [SerializeField]
        private UITexture _portraitTexture;
        [SerializeField]
        private InteractionView _detailButton;
        #endregion

        #region editor field
        [SerializeField]
        private InteractionView _swipeArea;
        [SerializeField]
        private InteractionView _leftButton;
        [SerializeField]
        private InteractionView _rightButton;
        [SerializeField]
        private UIGrid _grid;
        [SerializeField]
        private Transform _cursor;
        #endregion

        #region private
        private System.Action _onClose;
        private RoleIconView _role;
        private UnitCollectionCellView.UnitCollectionDesc _model;
        private List<CharacterIconView> _iconList;
        private System.Action _onLeft;
        private System.Action _onRight;
        private System.Action _onQuest;
        private TaskExecutor _te;
        /// <summary>
        /// _imgAssetName is the portrait last requested, unloaded on the next UpdateView or on
        /// destroy; _currentLoadImage names the load whose callback may still apply its result.
        /// </summary>
        private string _imgAssetName;
        private string _currentLoadImage;
        private List<string> _cache;
        /// <summary>
        /// Index of the selected unit; -1 until the first UpdateView.
        /// </summary>
        private int _itr = -1;
        #endregion
        #region functions
        protected override void Awake()
        {
            _cache = new List<string>();
            // Buttons start disabled; InitModel enables the quest button when the entry has a
            // quest.
            _questButton.GetComponent<ButtonTweener>().Disable();
            _voiceButton.GetComponent<ButtonTweener>().Disable();
            _detailButton.GetComponent<ButtonTweener>().Disable();
            _iconList = new List<CharacterIconView>();
            _swipeArea.swipeAction += OnSwipe;
            _leftButton.tappedAction += OnLeft;
            _rightButton.tappedAction += OnRight;
            _detailButton.tappedAction += OnDetail;
            _questButton.tappedAction += OnQuest;
            _voiceButton.tappedAction += OnVoice;
        }
        void OnDestroy()
        {
            if (!string.IsNullOrEmpty(_imgAssetName))
            {
                Singleton<AssetPool>.instance.Unload(_imgAssetName);
            }
        }
        /// <summary>
        /// OnLeft, OnRight and OnQuest call these callbacks without a null check, so all three must
        /// be non-null.
        /// </summary>
        public void Init(UnitCollectionCellView.UnitCollectionDesc model, System.Action on_close, System.Action on_left, System.Action on_right, System.Action on_quest, TaskExecutor te)
        {
            _onClose = on_close;
            _onLeft = on_left;
            _onRight = on_right;
            _onQuest = on_quest;
            _te = te;
            InitModel(model);
        }
        public void InitModel(UnitCollectionCellView.UnitCollectionDesc model)
        {
            _model = model;
            // The list must not be empty: its first unit decides the quest button, and its first
            // icon receives the cursor below.
            if (null == model.collectionList[0].unit.CharacterQuest1)
            {

                _questButton.GetComponent<ButtonTweener>().Disable();
            }
            else
            {
                _questButton.GetComponent<ButtonTweener>().Enable();
            }
            // Destroy is deferred, so the children are unparented first and Reposition lays out
            // only the new icons.
            foreach (Transform t in _grid.GetChildList())
            {
                t.parent = null;
                UnityEngine.Object.Destroy(t.gameObject);
            }

            int count = 0;
            InteractionView first = null;
            foreach (var obj in model.collectionList)
            {

                CharacterIconView civ = CharacterIconView.Create(_grid.gameObject);
                var userProxy = new UserCharacterProxy(obj.unit, 1);
                civ.Initialize(userProxy, _te);
                civ.depth = 10;
                // Unknown is tested before encountered, so an entry flagged as both is drawn
                // black; all others are white.
                if (obj.isUnknown)
                {
                    civ.IconColor(Color.black);
                }
                else if (obj.isEncounted)
                {
                    civ.IconColor(new Color(0.3f, 0.3f, 0.3f, 1.0f));
                }
                else
                {
                    civ.IconColor(Color.white);
                }
                // count is passed as an argument, so each handler keeps its own index (0, 1, 2 …)
                // rather than the loop's final value.
                civ.pressedAction += IconTappedAction(count);
                if (count == 0)
                {
                    first = civ;
                }
                count++;
            }
            _grid.Reposition();
            SetCursor(first.transform);
            UpdateView();
        }
        void SetCursor(Transform parent)
        {
            _cursor.transform.position = parent.position;
        }
        void UpdateView(int index = 0)
        {
            //画像の解放
            if (!string.IsNullOrEmpty(_imgAssetName))
            {
                Singleton<AssetPool>.instance.Unload(_imgAssetName);
            }

            _itr = index;
            var obj = _model.collectionList[_itr];
            //role
            if (null == _role)
            {
                _role = RoleIconView.Create(obj.unit, _roleIconAnchor, 10, 4f);
            }
            else
            {
                _role.UpdateIcon(obj.unit);
            }
            var userProxy = new UserCharacterProxy(obj.unit, 1);
            //name
            if (obj.isUnknown)
            {
                _characterNameLabel.text = "？？？";
            }
            else
            {
                _characterNameLabel.text = obj.unit.name;
            }

            _cvNameLabel.text = string.Empty;

            //flavor
            if (obj.isUnknown)
            {
                _flavorLabel.text = "？？？";
            }
            else
            {
                _flavorLabel.text = (obj.unit.flavor).JPKinsoku(26);
            }
            //portrait
            if (obj.isOwned)
            {
                _portraitTexture.color = Color.white;
            }
            else if (obj.isEncounted)
            {
                _portraitTexture.color = new Color(0.7f, 0.7f, 0.7f, 1.0f);
            }
            else if (obj.isUnknown)
            {
                _portraitTexture.color = Color.black;
            }
            // Hidden until the new texture arrives, so the old image never shows in the new
            // colour.
            _portraitTexture.enabled = false;
            _portraitTexture.uvRect = Constants.portraitCollectionUV;
            _imgAssetName = userProxy.portraitAssetName;
            _currentLoadImage = userProxy.portraitAssetName;
            // The callback may run after another selection has started a newer load. The
            // comparison with _currentLoadImage drops such a stale result, and the later checks
            // drop it when the texture was destroyed or the asset came back empty; each dropped
            // asset is unloaded.
            Singleton<AssetPool>.instance.Load(userProxy.portraitAssetName, asset =>
            {
                if (userProxy.portraitAssetName != _currentLoadImage)
                {
                    Singleton<AssetPool>.instance.Unload(asset);
                    return;
                }
                // Cleared once accepted, so any later callback for this request counts as stale.
                _currentLoadImage = string.Empty;
                if (null == _portraitTexture)
                {
                    Singleton<AssetPool>.instance.Unload(asset);
                    return;
                }
                if (asset.asset == null)
                {
                    Singleton<AssetPool>.instance.Unload(asset);
                    return;
                }
                _portraitTexture.enabled = true;
                _portraitTexture.mainTexture = asset.asset as UnityEngine.Texture;
                _portraitTexture.SetDirty();
            }
            );
        }
        /// <summary>
        /// Builds the tap handler for the icon at index: it moves the cursor onto the tapped icon,
        /// shows that unit and plays the touch sound.
        /// </summary>
        Action<InteractionView> IconTappedAction(int index)
        {
            return obj =>
            {
                SetCursor(obj.transform);
                UpdateView(index);
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch);
            };
        }
        #endregion

        #region input
        /// <summary>
        /// A left swipe runs the right-button action and a right swipe the left-button action;
        /// other directions are ignored.
        /// </summary>
        void OnSwipe(InteractionView arg1, InteractionView.SwipeDirection arg2)
        {
            if (arg2 == InteractionView.SwipeDirection.Left)
            {
                OnRight(arg1);
            }
            else if (arg2 == InteractionView.SwipeDirection.Right)
            {
                OnLeft(arg1);
            }

        }
        void OnLeft(InteractionView obj)
        {
            _onLeft();
        }
        void OnRight(InteractionView obj)
        {
            _onRight();
        }
        void OnDetail(InteractionView obj)
        {

        }
        void OnVoice(InteractionView obj)
        {
        }
        void OnQuest(InteractionView obj)
        {
            _onQuest();
        }
        #endregion
    }
}
