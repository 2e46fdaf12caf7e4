/*
 * Shows all owned characters and lets the player open the quest list of those that have character
 * quests. On arrival it hides the home scene's task display, colours each icon white or gray by
 * whether the unit has character quests, and badges icons with uncleared ones. On unload it shows
 * the task display again only when the request heads to a path containing /Home. The handler is
 * configured once in OnLoad and reinitialised with a fresh proxy list on each arrival, with a task
 * executor from OnPrepare pumped in Update.
 */
using System.Collections;
using System.Linq;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.Chara;
using Game.Scene.UI;
using SceneTree;
using UnityEngine;

namespace Game.Scene
{
    // キャラクタークエスト
    public class CharacterQuestScene : SceneObject
    {
        SelectListView _unitList;
        SelectListViewHandler<Game.Model.Proxy.UserCharacterProxy, Game.Scene.Chara.CharacterIconCell> _unitListHandler;

        TaskExecutor _te;

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            _te = new TaskExecutor();

            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            _unitList = SelectListView.Create(transform, string.Empty);
            _unitListHandler = new SelectListViewHandler<Game.Model.Proxy.UserCharacterProxy, CharacterIconCell>(_unitList);
            _unitListHandler.SetTitle("所持キャラクター一覧");
            _unitListHandler.SetCounterFunc(() => Singleton<Game.Model.Proxy.UserDataProxy>.instance.userUnits.Length);
            _unitListHandler.SetCellSourceInstance(Game.Scene.Chara.CharacterIconCell.Create(this.gameObject));

            yield break;
        }

        // 演出用処理＆データを使用しての表示直前
        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            SceneTitleView.Show("キャラクタークエスト");
            SceneBackButtonView.SetBack("..", false);

            // The null check lets this scene proceed when no home scene is found at /Home/.
            var home = SingletonBehaviour<SceneProcessor>.instance.GetScene<HomeScene>("/Home/");
            if (home != null)
            {
                StartCoroutine(home.ShowTask(false));
            }

            _unitListHandler.Init(_te,
                Singleton<Game.Model.Proxy.UserDataProxy>.instance.GetUserCharacterProxyList(),
                (CharacterIconCell icon) => {
                    // Gray marks characters with no character quest; the select callback below
                    // ignores taps on those icons.
                    if (icon.model.hasCharacterQuest)
                    {
                        icon.IconColor(Color.white);
                    }
                    else
                    {
                        icon.IconColor(Color.gray);
                    }

                    //未クリアのクエストチェック
                    icon.SetBadge(icon.model.hasNotClearedCharacterQuest);
                },
                (CharacterIconCell icon) =>
                {
                    // Taps on characters without quests do nothing, not even the OK sound.
                    if (icon.model.hasCharacterQuest)
                    {
                        Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_ok_s, 1f);
                        // The argument passed is the master's unit id, which CharacterQuestList
                        // casts to an int and uses as its unit id.
                        SingletonBehaviour<SceneProcessor>.instance.Goto("CharacterQuestList", icon.model.master.id);
                    }
                }
            );

            _unitListHandler.OnPressAction((arg1, arg2) =>
            {
                Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_touch, 1f);
            });

            yield return _unitList.ShowTransition();
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            yield return _unitList.HideTransition();
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            // Only a destination path containing /Home restores the task display that OnArrive
            // hid.
            if (scene_request.toPath.Contains("/Home"))
            {
                var home = SingletonBehaviour<SceneProcessor>.instance.GetScene<HomeScene>("/Home/");
                if (home != null)
                {
                    StartCoroutine(home.ShowTask(true));
                }
            }

            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(System.Exception e)
        {
            return base.OnAbort(e);
        }

        void Update()
        {
            // _te is created in OnPrepare; the null check covers frames before that.
            if (_te != null)
            {
                _te.Execute();
            }
        }
    }
}
