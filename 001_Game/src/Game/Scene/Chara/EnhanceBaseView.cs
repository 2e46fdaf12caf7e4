/*
 * Shows the enhancement summary: current and updated parameters, a fixed row of numbered item
 * slots, the currency cost and the execute button. Init builds one slot per ENHANCE_MAX_ITEM_COUNT
 * from the _source template. OnUpdate is called with the description after each change. When the
 * updated character is at max level, OnUpdate first hands back selected units whose exp goes past
 * the overflow. It then fills slots in selection order and blanks the rest. Animation flies each
 * filled slot's item along a random Bezier curve into the actor texture, then plays a burst. Slot
 * and execute taps go to callbacks given to Init.
 */
using DG.Tweening;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Menu.Character;
using Game.Model.Proxy;
using Game.Scene.Equipment;
using Game.Scene.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Chara
{
    public class EnhanceBaseView : ContentsView
    {
        [SerializeField]
        private ParameterSummaryView _paramView = null;

        [SerializeField]
        private UIGrid _grid = null;

        [SerializeField]
        private InteractionView _buttonExecute = null;

        [SerializeField]
        private UILabel _cost = null;

        [SerializeField]
        private EnhancerTapIconCell _source = null;

        private CharacterEnhanceDescription _desc;

        private Engine.Common.TaskExecutor _te;

        private List<EnhancerTapIconCell> _iconList;

        private Action _onTapIcon;
        private Action _onTapExecute;

        private List<EnhancerTapIconCell> _activeIconList;


        /// <summary>
        /// The execute handler and the executor are set up in Awake, so they exist before Init
        /// runs.
        /// </summary>
        protected override void Awake()
        {
            _buttonExecute.tappedAction += OnTapExecute;

            _te = new Engine.Common.TaskExecutor();
        }

        public void Init(CharacterEnhanceDescription desc, Action onTapIcon, Action onTapExecute)
        {
            _desc = desc;
            _onTapIcon = onTapIcon;
            _onTapExecute = onTapExecute;

            _paramView.SetCurrent(desc.character);

            // Slots are made once here; OnUpdate only refills them and never creates more.
            _iconList = new List<EnhancerTapIconCell>();
            var maxCount = Master.Consts.GetByName("ENHANCE_MAX_ITEM_COUNT").value_int;

            for (var i = 0; maxCount > i; i++)
            {
                var cell = Instantiate(_source);
                // The 1-based number picks the slot's number sprite; the first slot is 1.
                cell.Initialize(i + 1, _te);
                cell.tappedAction += OnTapIcon;

                cell.gameObject.SetActive(true);
                cell.transform.ResetTo(_grid.transform);
                _iconList.Add(cell);
            }

            // Laid out once, after every slot has been parented under the grid.
            _grid.Reposition();
        }

        /// <summary>
        /// Must run after Init, because it indexes _iconList. It also needs the selection count to
        /// be no more than ENHANCE_MAX_ITEM_COUNT, which EnhancerSelectView's tap limit keeps.
        /// </summary>
        public void OnUpdate(CharacterEnhanceDescription desc)
        {
            var character = desc.updatedCharacter;

            // 最大レベル + 余分にアイテムが選択されていたら
            if (character.level == character.max_level && 0 < desc.selectionList.Count)
            {
                // Items are taken in the order given by sorting on singleExp. Units are removed
                // from the front while the exp taken stays within overflowExp. Example:
                // overflowExp 250 and a front entry with singleExp 100 and quantity 3 gives 100
                // (quantity 2), then 200 (quantity 1). The next step would reach 300, which is
                // over 250, so it stops.
                var newList = new List<ItemSelectionInfo>(desc.selectionList);
                newList = newList.Sort(true, obj => obj.singleExp);

                // The Count > 0 test guarding this branch makes newList[0] valid for the first
                // tmpExp.
                var overExp = character.overflowExp;
                var consumedExp = 0;

                var isModified = false;

                var tmpExp = newList[0].singleExp;
                // The loop stops on the exp test or once newList has no items left.
                while (consumedExp + tmpExp <= overExp
                    && 0 < newList.Count)
                {
                    consumedExp += newList[0].singleExp;
                    newList[0].Decrease();

                    if (newList[0].quantity == 0)
                    {
                        newList.RemoveAt(0);
                        tmpExp = 0 < newList.Count ? newList[0].singleExp : 0;
                    }
                    isModified = true;
                }

                // Whenever this branch runs, the selection is stored in sorted order, even when
                // nothing was removed.
                desc.selectionList = newList;

                // The notice appears only if at least one unit was removed; its handler pops that
                // one dialog.
                if (isModified)
                {
                    DialogStack.instance.PushGenericNotify(string.Empty, "最大経験値をこえた分のアイテム選択を解除しました", res =>
                    {
                        DialogStack.instance.Pop(1);
                    });
                }
            }

            _desc = desc;

            _paramView.SetCurrent(_desc.character);
            _paramView.SetUpdated(_desc.updatedCharacter);

            // The template cell stays hidden; only its instances are shown.
            _source.gameObject.SetActive(false);
            _buttonExecute.GetComponent<ButtonTweener>().Disable();

            _activeIconList = new List<EnhancerTapIconCell>();
            // Filled slots are also kept in _activeIconList, which Animation reads.
            for (var i = 0; _desc.selectionList.Count > i; i++)
            {
                _iconList[i].SetIcon(_desc.selectionList[i]);
                _activeIconList.Add(_iconList[i]);
            }

            // Slots past the selection are cleared, which removes icons left over from a longer
            // earlier selection.
            var maxCount = Master.Consts.GetByName("ENHANCE_MAX_ITEM_COUNT").value_int;
            for (var i = _desc.selectionList.Count; maxCount > i; i++)
            {
                _iconList[i].SetIcon(null);
            }

            // A cost of 0 shows "---". Otherwise the cost is formatted with digit grouping, e.g.
            // 12345 as "12,345". Execute is enabled here only when the cost is nonzero and the
            // user's gold covers it.
            if (_desc.needCurrency == 0)
            {
                _cost.text = "---";
            }
            else
            {
                _cost.text = _desc.needCurrency.ToString("N0");
                if (_desc.needCurrency <= Engine.Common.Singleton<UserDataProxy>.instance.user.gold)
                {
                    _buttonExecute.SetButtonEnable(true);
                }
            }
        }

        /// <summary>
        /// Needs OnUpdate to have filled _activeIconList. Shots start 0.1 s apart without waiting
        /// for each other. With three slots they start at 0, 0.1 and 0.2 s, and the burst comes at
        /// about 0.8 s.
        /// </summary>
        public IEnumerator Animation(UITexture actor_tex)
        {
            foreach (var item in _activeIconList)
            {
                StartCoroutine(Shot(item, actor_tex));
                yield return new SleepCoroutine(0.1f);
            }

            // This 0.5 s pause matches each Shot's 0.5 s flight, so the burst follows the last
            // trail's arrival.
            yield return new SleepCoroutine(0.5f);

            // Burst
            var burst = Instantiate(Resources.Load("ui_eff_burst") as GameObject);
            burst.transform.ResetTo(actor_tex.gameObject);

            yield return new SleepCoroutine(0.5f);
        }

        /// <summary>
        /// Empties the slot, then spawns a trail at the slot, offset in local space and parented to
        /// this view. The trail moves along a cubic Bezier from the slot to the actor texture for
        /// 0.5 s. On arrival it spawns the gain effect and restarts the actor's colour tween, and
        /// it destroys the trail 0.1 s later.
        /// </summary>
        private IEnumerator Shot(EnhancerTapIconCell item, UITexture actor_tex)
        {
            // The default of this reference type is null, so SetIcon removes the icon and hides
            // the selected view.
            item.SetIcon(default(ItemSelectionInfo));

            var trail = Resources.Load("ui_eff_trail") as GameObject;
            var trail_instance = Instantiate(trail, item.transform.position, Quaternion.identity);
            trail_instance.transform.parent = this.transform;
            trail_instance.transform.localScale = Vector3.one;
            trail_instance.transform.localPosition += new Vector3(55, -60, 0);

            var out_rad = UnityEngine.Random.Range(0f, UnityEngine.Mathf.PI * 2);
            var in_rad = UnityEngine.Random.Range(0f, UnityEngine.Mathf.PI * 2);

            // xとyに対してbeizercurveが変わるため
            var v0 = trail_instance.transform.position;
            var v3 = actor_tex.transform.position;
            // Each inner control point lies one world unit from its end in a random direction, so
            // every shot bends differently.
            var v1 = v0 + new Vector3(UnityEngine.Mathf.Cos(out_rad), UnityEngine.Mathf.Sin(out_rad), 0);
            var v2 = v3 + new Vector3(UnityEngine.Mathf.Cos(in_rad), UnityEngine.Mathf.Sin(in_rad), 0);
            var bez = new Bezier(v0, v1, v2, v3);
            // Drives t from 0 to 1 linearly over 0.5 s and moves the trail to the curve point at
            // t.
            DOTween.To(pNewValue => trail_instance.transform.position = bez.GetPointAtTime(pNewValue), 0f, 1f, .5f).SetEase(Ease.Linear);

            yield return new WaitForSeconds(0.5f);

            // Gain
            var gain = Instantiate(Resources.Load("ui_eff_gain") as GameObject);

            // The actor texture must carry a TweenColor, since ani is used without a null check.
            var ani = actor_tex.GetComponent<TweenColor>();
            ani.enabled = true;
            ani.ResetToBeginning();

            gain.transform.ResetTo(actor_tex.gameObject);

            yield return new WaitForSeconds(0.1f);

            // The trail is destroyed only after the gain effect has started.
            Destroy(trail_instance);
        }

        #region Events

        /// <summary>
        /// Tap handlers forward to the Init callbacks and do nothing when none was given.
        /// </summary>
        private void OnTapIcon(InteractionView obj)
        {
            _onTapIcon?.Invoke();
        }

        private void OnTapExecute(InteractionView obj)
        {
            _onTapExecute?.Invoke();
        }

        #endregion
    }
}
