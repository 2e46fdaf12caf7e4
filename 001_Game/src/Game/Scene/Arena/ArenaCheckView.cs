/*
 * Fetches the player's arena state from the server and, depending on its status, shows either a
 * message panel or the arena top view. Init stores the task executor, hides both child views and
 * starts CheckTask. CheckTask waits for OpenArenaTask, which sends the open request and replaces
 * _model with the response proxy before running the status switch. HideTransition switches on that
 * same status to choose which child view to hide, so it relies on _model having been replaced
 * first.
 */
using Engine.Common;
using Engine.Platforms;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.UI;
using Master;
using Network;
using Network.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaCheckView : ContentsView
    {
        [SerializeField]
        private ArenaInfomationView _infomationView;

        [SerializeField]
        private ArenaTopView _arenaTopView;

        /// <summary>
        /// Starts as an empty proxy made in Init and is swapped for the server response inside
        /// OpenArenaTask's callback.
        /// </summary>
        private ArenaOpenProxy _model;

        /// <summary>
        /// Executor passed in by the owner; HideTransition queues its hide task here rather than
        /// running it directly.
        /// </summary>
        private TaskExecutor _te;

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Call before the view is shown: both child views start hidden, and only the branch chosen
        /// in CheckTask shows one of them again.
        /// </summary>
        public void Init(TaskExecutor te)
        {
            _te = te;

            _model = new ArenaOpenProxy();

            _infomationView.Hide();

            _arenaTopView.Hide();

            StartCoroutine(CheckTask());
        }

        private IEnumerator CheckTask()
        {
            // The lambda runs inside the request callback, after _model already holds the
            // response, so the switch reads fresh data.
            yield return OpenArenaTask(() =>
                {
                    switch(_model.userData.user_arena.status)
                    {
                        case ArenaStatusType.NONE:
                            // A dialog reporting rewards already received is pushed on top, and
                            // its result handler simply pops it; the information panel below is
                            // still set up and shown.
                            if(_model.hasRewardReceived)
                            {
                                var dialog = ArenaReceivedRewardDialogView.Create(_model);

                                DialogStack.instance.PushInstance(dialog, result =>
                                {
                                    DialogStack.instance.Pop();
                                });
                            }

                            // When the master constant is missing, Init is skipped and the panel
                            // is shown with whatever labels it already had.
                            if (Master.Consts.GetByName("ARENA_STATUS_MESSAGE_NONE") != null)
                            {
                                _infomationView.Init(ArenaStatusType.NONE.GetLabel(), Master.Consts.GetByName("ARENA_STATUS_MESSAGE_NONE").value_str);
                            }

                            _infomationView.Show();

                            break;
                        // OPENED and STARTED share one branch: an optional received-reward dialog,
                        // then the top view. Statuses not listed in this switch show neither view.
                        case ArenaStatusType.OPENED:
                        case ArenaStatusType.STARTED:
                            if(_model.hasRewardReceived)
                            {
                                var dialog = ArenaReceivedRewardDialogView.Create(_model);

                                DialogStack.instance.PushInstance(dialog, result =>
                                {
                                    DialogStack.instance.Pop();
                                });
                            }

                            _arenaTopView.Init();

                            _arenaTopView.Show();
                            break;
                        // ENDED checks for no received-reward dialog and uses its own message
                        // constant.
                        case ArenaStatusType.ENDED:
                            if (Master.Consts.GetByName("ARENA_STATUS_MESSAGE_ENDED") != null)
                            {
                                _infomationView.Init(ArenaStatusType.ENDED.GetLabel(), Master.Consts.GetByName("ARENA_STATUS_MESSAGE_ENDED").value_str);
                            }

                            _infomationView.Show();
                            break;
                    }     
                });


        }

        /// <summary>
        /// Wraps the request so CheckTask can yield on it; onFinish may be null and is then
        /// skipped.
        /// </summary>
        private IEnumerator OpenArenaTask(Action onFinish)
        {
            var request = new ArenaOpenRequest();

            yield return Singleton<RequestProcessor>.instance.Request<ArenaOpenRequest, ArenaOpenResponse, ArenaOpenProxy>(request, proxy =>
            {
                _model = proxy;

                if (onFinish != null)
                {
                    onFinish();
                }
            }, false);
        }

        /// <summary>
        /// Hides the child view matching the current status, then runs the base hide; statuses
        /// outside these cases go straight to the base hide.
        /// </summary>
        public override IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
        {
            // The child's hide coroutine runs as a task on _te, so this method polls the task's
            // status each frame instead of yielding on the coroutine.
            var pe = new ParallelExecutableTask();

            switch (_model.userData.user_arena.status)
            {
                case ArenaStatusType.NONE:
                case ArenaStatusType.ENDED:
                    pe.AddTask(new CoroutineTask(_infomationView.HideTransition(null), 0));

                    _te.AddTask(pe);

                    while (pe.status == TaskStatus.Execute)
                    {
                        yield return null;
                    }
                    break;
                case ArenaStatusType.OPENED:
                case ArenaStatusType.STARTED:
                    pe.AddTask(new CoroutineTask(_arenaTopView.HideTransition(null), 0));

                    _te.AddTask(pe);

                    while (pe.status == TaskStatus.Execute)
                    {
                        yield return null;
                    }
                    break;
            }


            // onfinish is handed only to the base transition, so it fires after the child view has
            // finished hiding.
            yield return base.HideTransition(onfinish, walkthrough);
        }

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
