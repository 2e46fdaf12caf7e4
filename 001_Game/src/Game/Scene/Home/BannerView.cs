/*
 * Shows the user's banners in a looping scroll on the home screen and turns a banner tap into a
 * scene change. Awake hides the object and creates a serial task and a TaskExecutor. Initialize
 * fills the scroll, queues one image load per banner into the serial task and hands that task to
 * the executor, which Update drives every frame. With no banners the object stays hidden.
 */
using System;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Master.Entity;
using SceneTree;
using UnityEngine;

namespace Game.Scene.Home
{
    public class BannerView : BaseBehaviour
    {
        [SerializeField]
        private LoopScroll _scroll;
        
        /// <summary>
        /// Holds one image-load coroutine per banner so the loads run one after another.
        /// </summary>
        SerialExecutableTask task;

        private TaskExecutor _te;
        
        private void Awake()
        {
            task = new SerialExecutableTask();

            //初回遷移時にだけ動作するためTaskExecutor定義
            _te = new TaskExecutor();
            
            gameObject.SetActive(false);
        }

        /// <summary>
        /// インスタンス生成されるたびに呼ばれるのでExecuteで実行
        /// </summary>
        public void Initialize()
        {
            //バナー情報があるか。
            if(UserDataProxy.instance.hasUserBanner)
            {
                gameObject.SetActive(true);
                //データ作成（アセットID,シーンパス）
                var userBannerList = UserDataProxy.instance.GetUserBannerProxyList();
            
                // Each row is renamed to its asset_id and its AssetImage loads from the "banner"
                // group; when the texture arrives, the collider and widget are sized to it so the
                // tap area matches the image. ClearAction before adding the tap handler keeps a
                // reused row from also firing an earlier banner's OnTap.
                _scroll.Show(userBannerList, 
                    (arg1, arg2) =>
                    {
                        //この先を入力するとInitializeTaskで、バナーテクスチャを書き換え
                        arg1.name = arg2.asset_id;
                        arg1.gameObject.SetActive(true);
                        
                        var image = arg1.gameObject.GetComponentInChildren<UI.AssetImage>();

                        image.Initialize("banner", arg2.asset_id, String.Empty, String.Empty, arg =>
                        {
                            image.texture.enabled = true;
                            image.texture.mainTexture = arg;
                            image.GetComponent<BoxCollider>().size = 
                                new Vector3(image.texture.width, image.texture.height, 0);
                            image.GetComponent<UIWidget>().width = image.texture.width;
                            image.GetComponent<UIWidget>().height = image.texture.height;
                        }, null);
                        task.AddTask(new CoroutineTask(image.Load()));

                        arg1.ClearAction();
                        arg1.tappedAction += (obj) => { OnTap(arg2); };
                    });
                //開店時一番初めのバナーを表示
                _scroll.Select(0);
                // Each onUpdate callback advances the scroll by simulating a right-arrow press.
                _scroll.loopSpan = 5f;
                _scroll.onUpdate += () => { _scroll.RightArrowPress(null); };
                // The queued loads start only when Update calls the executor's Execute.
                _te.AddTask(task);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only SCENE_PATH banners navigate, and only after the tutorial is finished; other types
        /// and a null banner do nothing.
        /// </summary>
        private void OnTap(UserBannerProxy arg2)
        {
            //チュートリアル完了条件を達成していなければ、遷移できない
            if (!UserDataProxy.instance.GetGameUnlocked(LockType.TutorialEnd))
            {
                return;
            }
            if (arg2 != null)
            {
                switch (arg2.type)
                {
                    case BannerActionType.SCENE_PATH:
                        SingletonBehaviour<SceneProcessor>.instance.Goto(arg2.scenePath);
                        break;
                    default:
                        break;
                }
            }
        }

        private void Start()
        {
        }
        
        private void Update()
        {
            // Advances the queued banner image loads one step per frame.
            _te?.Execute();
        }
    }
}
