/*
 * Shows how many values are selected on the dot view, and the sum of those values with a thousands
 * separator. An empty list gives no dots and "0".
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Equipment
{
  public class EnhancerSelectionInfoView : MonoBehaviour
  {
    [SerializeField]
    private TenDotsView _dots;
    [SerializeField]
    private UILabel _totalPriceLabel;

    public EnhancerSelectionInfoView()
    {
    }

    public void UpdateView(List<int> list)
    {
      _dots.UpdateView(list.Count);
      var sum = 0;
      for (int i = 0; i < list.Count; i++)
      {
        sum += list[i];
      }
      _totalPriceLabel.text = sum.ToString("N0");
    }
  }
}
