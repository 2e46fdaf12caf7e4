/*
 * Provides a name-entry dialog whose submit result carries the entered name. Create wires both
 * input change and submit to one handler and starts with submit disabled. The handler normalizes
 * and validates the text, enabling submit and storing the name only when it passes. The back
 * action submits a null result.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;

namespace Game.Scene.Tutorial
{
  public class NameInputResult : DialogResult
  {
    public string name;

    public NameInputResult(string name)
    {
      this.name = name;
    }
  }

  public class NameInputDialogView : CommonNotifyDialogView
  {
    [SerializeField] UILabel _inputLabel;
    [SerializeField] UIInput _input;

    string _name;

    public static NameInputDialogView Create()
    {
      var prefab = PrefabInstantiate.Create<NameInputDialogView>("Scene/Tutorial/NameInputDialog");

      prefab._input.onChange.Add(new EventDelegate(prefab.OnInputSubmit));
      prefab._input.onSubmit.Add(new EventDelegate(prefab.OnInputSubmit));

      prefab.submitEnable = false;

      return prefab;
    }

    protected override DialogResult submitResult { get { return new NameInputResult(_name); } }

    /// <summary>
    /// Fills the field and the stored name but leaves submit as it is, so submit stays disabled
    /// until the handler accepts an input.
    /// </summary>
    public void Set(string default_name)
    {
      _name = default_name;
      _inputLabel.text = _name;
      _input.value = _name;
    }
    
    void OnInputSubmit()
    {
      Debug.Log("before:" + _input.value);

      _input.value = _input.value.Replace("\t", "　");
      _input.value = _input.value.Replace(" ", "　");
      _input.value = _input.value.Replace("\r", string.Empty);
      _input.value = _input.value.Replace("\n", string.Empty);
      
      _input.value = _input.value.Sanitize();

      Debug.Log("after:" + _input.value);

      // A failed check disables submit but keeps the last accepted _name.
      if (!OnNameValidate(_input.value))
      {
        submitEnable = false;
        return;
      }

      submitEnable = true;

      _name = _input.value;
    }

    bool OnNameValidate(string val)
    {
      if (string.IsNullOrEmpty(val))
      {
        return false;
      }
      
      // Also rejects names made only of the full-width spaces produced by the handler.
      if (string.IsNullOrWhiteSpace(val))
      {
        return false;
      }

      // Counts UTF-16 characters after normalization: ten are accepted, eleven are rejected.
      if (10 < val.Length)
      {
        return false;
      }

      return true;
    }

    public override void OnBack()
    {
      Submit(null);
    }
  }
}
