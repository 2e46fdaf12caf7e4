/*
 * Dialog showing one owned equipment's summary, with a lock toggle and a submit button. Create
 * loads the prefab, instantiates it and passes the equipment and optional lock callbacks to Set.
 * Tapping the visible lock icon sends a lock request, and the callback given to that request flips
 * the icons and tells every lock callback the new state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Engine.Platforms.Unity.NGUI;
using Engine.Common;
using Game.Model.Proxy;
using Network.Api;
using Game.Scene.UI;

namespace Game.Scene.Equipment
{
    public class UserEquipmentDetailView : Engine.Platforms.Unity.NGUI.Dialog.DialogView
    {
        [SerializeField] private InteractionView _lockedIcon;

        [SerializeField] private InteractionView _unlockedIcon;

        [SerializeField] InteractionView _SubmitButton;

        [SerializeField] UserEquipmentSummaryView _summary;

        System.Action<bool> _onLocked;

        UserEquipment _model;

        public static UserEquipmentDetailView Create(UserEquipment user_equipment, params System.Action<bool>[] on_locked)
        {
            // If the prefab is active, Awake runs during Instantiate, before Set, so the tap
            // handlers are in place before the model is assigned.
            var src = Resources.Load<UserEquipmentDetailView>("Scene/UI/Equipment/UserEquipmentDetail");
            var view = Instantiate(src);
            view.Set(user_equipment, on_locked);
            return view;
        }

        void Awake()
        {
            _SubmitButton.tappedAction += iv => Submit(new Engine.Platforms.Unity.NGUI.Dialog.DialogResult());

            // The locked icon is visible while the item is locked, so tapping it requests
            // unlocking; the unlocked icon requests locking.
            _lockedIcon.tappedAction += obj => StartCoroutine(Lock(false));

            _unlockedIcon.tappedAction += obj => StartCoroutine(Lock(true));
        }

        void Set(UserEquipment user_equipmnet, params System.Action<bool>[] on_locked)
        {
            _model = user_equipmnet;
            _lockedIcon.gameObject.SetActive(_model.locked);
            _unlockedIcon.gameObject.SetActive(!_model.locked);

            // Null entries are skipped and the rest are combined into one delegate. With none
            // given, _onLocked stays null.
            foreach (System.Action<bool> handler in on_locked)
            {
                if (null == handler)
                {
                    continue;
                }
                _onLocked += handler;
            }

            _summary.Set(_model);
        }

        IEnumerator Lock(bool locking)
        {
            var request = new EquipmentLockRequest(_model.user_equipment_id, locking);

            // The icons and callbacks change only inside the callback passed to Request, not at
            // the moment of the tap.
            yield return StartCoroutine(Singleton<Game.Network.RequestProcessor>.instance.Request(request, () =>
            {
                _lockedIcon.gameObject.SetActive(locking);
                _unlockedIcon.gameObject.SetActive(!locking);

                if (null != _onLocked)
                {
                    _onLocked(locking);
                }
            }, false));
        }

        /// <summary>
        /// The back action is routed to the submit button, so it goes through the same Submit path
        /// as tapping that button.
        /// </summary>
        public override void OnBack()
        {
            _SubmitButton.Tap();
        }
    }
}
