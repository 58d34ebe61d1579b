/*
 * Fills an NGUI popup list with Localization's known languages and keeps Localization.language in
 * step with the list's selection, in both directions.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection: MonoBehaviour
{
	UIPopupList mList;

	void Awake ()
	{
		mList = GetComponent<UIPopupList>();
		// Refresh runs in Awake, so the items and selection are set before Start hooks up the
		// change handler.
		Refresh();
	}

    void Start()
    {
        // The handler reads UIPopupList.current, the list that raised the change, rather than
        // mList.
        EventDelegate.Add(mList.onChange, delegate() { Localization.language = UIPopupList.current.value; });
    }

    public void Refresh()
    {
        if (mList != null && Localization.knownLanguages != null)
        {
            // Clearing first keeps a repeated Refresh from adding the languages twice.
            mList.Clear();

            for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
                mList.items.Add(Localization.knownLanguages[i]);

            mList.value = Localization.language;
        }
    }
}
