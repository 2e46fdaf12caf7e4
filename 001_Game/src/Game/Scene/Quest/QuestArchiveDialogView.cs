/*
 * Wraps the quest archive in a dialog. Create instantiates the prefab, and Init passes the quest
 * id to the embedded archive view and routes its close callback to Submit. Every close, including
 * the back action, ends the dialog with a QuestArchiveDialogResult that carries the chosen quest
 * or null.
 */
using UnityEngine;
using Game.Scene.UI;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model;
using Game.Model.Proxy;
using Master.Entity;

namespace Game.Scene.Quest
{
  public class QuestArchiveDialogResult : ConfirmDialogResult
  {
    /// <summary>
    /// Null when the dialog closed without a selection.
    /// </summary>
    public UserQuestProxy userQuestProxy;

    public QuestArchiveDialogResult(bool result, UserQuestProxy proxy) : base(result)
    {
      userQuestProxy = proxy;
    }
  }

  public class QuestArchiveDialogView : DialogView
  {
    [SerializeField]QuestArchiveView _archiveView;

    public QuestArchiveDialogView() {}

    public static QuestArchiveDialogView Create()
    {
      var path = "Scene/Quest/QuestArchiveDialog";
      var prefab = Resources.Load<QuestArchiveDialogView>(path);
      var instance = GameObject.Instantiate<QuestArchiveDialogView>(prefab);
      return instance;
    }

    public void Init(int questId = 0)
    {
      _archiveView.Init(questId);
      _archiveView.onClose = OnClose;
    }

    public override void OnBack()
    {
      OnClose(false);
    }

    void OnClose(bool result, UserQuestProxy userQuestProxy = null)
    {
      Submit(new QuestArchiveDialogResult (result, userQuestProxy));
    }
  }

}
