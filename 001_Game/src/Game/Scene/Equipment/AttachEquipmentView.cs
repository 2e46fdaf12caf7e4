/*
 * A confirmation panel for attaching, changing or detaching equipment. Initialize fills the
 * summary and stores the submit callback. One of the three alert methods then picks which labels
 * are visible, and a submit tap runs the stored callback.
 */
using Engine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Utility;
using Master.Entity;
using Network.Api;
using System;
using UnityEngine;

namespace Game.Scene.Equipment
{
  public class AttachEquipmentView : Game.Scene.UI.ContentsView
  {
    [SerializeField]
    private InteractionView _SubmitButton;
    [SerializeField]
    private UILabel _attachAlert;
    [SerializeField]
    private UILabel _changeAlert;
    [SerializeField]
    private UILabel _costAlert;
    [SerializeField]
    private UILabel _detouchAlert;
    [SerializeField]
    private UILabel _attachMessage;
    [SerializeField]
    private UILabel _detouchMessage;
    [SerializeField]
    private UILabel _changeMessage;
    [SerializeField]
    private UserEquipmentSummaryView _summary;
    /// <summary>
    /// Set by Initialize. Initialize must run before the button can be tapped, because the tap
    /// handler invokes this directly.
    /// </summary>
    private Action _onSubmit;

    public AttachEquipmentView()
    {
    }

    private void Start()
    {
      _SubmitButton.tappedAction += _SubmitButton_TappedAction;
    }

    public void Initialize(UserEquipment user_equipment, Action on_submit)
    {
      _summary.Set(user_equipment);
      _onSubmit = on_submit;
    }

    /// <summary>
    /// Each alert method turns on its own alert and message plus the shared cost alert and turns
    /// off the other four labels. When these methods are called in a row, the last call decides
    /// what is visible.
    /// </summary>
    public void ChangeAlert()
    {
      _changeAlert.enabled = true;
      _costAlert.enabled = true;
      _changeMessage.enabled = true;

      _attachAlert.enabled = false;
      _detouchAlert.enabled = false;
      _attachMessage.enabled = false;
      _detouchMessage.enabled = false;
    }

    public void AttachAlert()
    {
      _attachAlert.enabled = true;
      _costAlert.enabled = true;
      _attachMessage.enabled = true;

      _changeAlert.enabled = false;
      _detouchAlert.enabled = false;
      _detouchMessage.enabled = false;
      _changeMessage.enabled = false;
    }

    public void DetouchAlert()
    {
      _detouchAlert.enabled = true;
      _costAlert.enabled = true;
      _detouchMessage.enabled = true;

      _attachAlert.enabled = false;
      _changeAlert.enabled = false;
      _attachMessage.enabled = false;
      _changeMessage.enabled = false;
    }

    private void _SubmitButton_TappedAction(InteractionView obj)
    {
      _onSubmit.Invoke();
    }
  }
}
