using UnityEngine;

/// <summary>
/// Attaching this script to a popup list allows you to change the current language used by Localization.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	/// <summary>
	/// Filled in Awake so the list has entries before any Start runs.
	/// </summary>
	void Awake () { mList = GetComponent<UIPopupList>(); Refresh(); }

	/// <summary>
	/// Attached after Awake sets the initial value, so that assignment does not change the
	/// language.
	/// </summary>
	void Start () { EventDelegate.Add(mList.onChange, () => Localization.language = UIPopupList.current.value); }

	/// <summary>
	/// Refresh the contents of the popup list.
	/// </summary>

	public void Refresh ()
	{
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i) mList.items.Add(Localization.knownLanguages[i]);
			mList.value = Localization.language;
		}
	}
}
