/*
 * Asks the player to confirm using the quest's release item, showing the stamina cost, item cost
 * and item name, and reports the answer as a QuestConsumeItemResult. Create loads the prefab and
 * fills it through Init. When the player lacks the item, the OK button is swapped for a shop
 * button and the cost and alert are highlighted.
 */
using UnityEngine;
using SceneTree;
using Game.Scene.UI;
using Game.Model.Proxy;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Master;
using Master.Entity;

namespace Game.Scene.Quest
{
  public class QuestConsumeItemResult : DialogResult
  {
    public bool isYes;

    public QuestConsumeItemResult(bool isYes)
    {
      this.isYes = isYes;
    }
  }

  public class QuestConsumeItemDialogView : DialogView
  {
    [SerializeField] UILabel _staminaCost;
    [SerializeField] UILabel _itemCost;
    [SerializeField] UILabel _itemName;
    [SerializeField] UILabel _alartLabel;
    [SerializeField] ButtonTweener _okButtonTweener;
    [SerializeField] InteractionView _okButton;
    [SerializeField] InteractionView _cancelButton;
    [SerializeField] InteractionView _shopButton;
    UserQuestProxy _userQuestProxy;

    public QuestConsumeItemDialogView() {}

    public static QuestConsumeItemDialogView Create(UserQuestProxy userQuestProxy)
    {
      var path = "Scene/Quest/QuestConsumeItemDialog";
      var prefab = Resources.Load<QuestConsumeItemDialogView>(path);
      var instance = GameObject.Instantiate<QuestConsumeItemDialogView>(prefab);
      instance.Init(userQuestProxy);
      return instance;
    }

    public void Init(UserQuestProxy userQuestProxy)
    {
      _userQuestProxy = userQuestProxy;
      var quest = userQuestProxy.quest;
      _staminaCost.text = quest.cost_stamina.ToString();
      _itemCost.text = quest.release_item_value.ToString();
      _itemName.text = quest.ReleaseItem.name;
      _okButton.tappedAction += OnYes;
      _cancelButton.tappedAction += OnNo;
      _shopButton.tappedAction += OnGotoShop;

      // Without the item, only cancel and shop can close the dialog, and the item cost takes the
      // alert label's color.
      if (!userQuestProxy.hasReleaseItem)
      {
        _okButton.SetActive(false);
        _shopButton.SetActive(true);
        _itemCost.color = _alartLabel.color;
      }

      // Runs in both branches, so the alert's visibility always matches hasReleaseItem.
      _alartLabel.SetActive(!userQuestProxy.hasReleaseItem);
    }

    private void OnYes(InteractionView obj)
    {
      Submit(new QuestConsumeItemResult (true));
    }

    private void OnNo(InteractionView obj)
    {
      Submit(new QuestConsumeItemResult (false));
    }

    private void OnGotoShop(InteractionView obj)
    {
      // Submits false first, then navigates to the shop: to the release-item shop spec when one is
      // defined, and to the shop root otherwise.
      Submit(new QuestConsumeItemResult (false));
      var shopSpec = ShopSpecs.questReleaseItemShopSpec;
      if (shopSpec != null)
      {
        SceneProcessor.instance.Goto("/Shop/", shopSpec.id);
      } else
      {
        SceneProcessor.instance.Goto("/Shop/");
      }

    }

    public override void OnBack()
    {
      // Back behaves like tapping cancel, so it goes through OnNo and submits false.
      _cancelButton.Tap();
    }
  }

}
