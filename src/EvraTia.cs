/*
 * Draws test-only GUILayout buttons, shown only when the stored user email, compared
 * case-insensitively, matches a fixed test account. One button stores a fixed deep link path in
 * the prefs. The other sets the privacyAware user preference back to false.
 */
using UnityEngine;

public class EvraTia
{
	public EvraTia()
	{
	}

	public void OnGUI()
	{
		if (EvleniaPrefs.instance.userFvEmail.ToLower().Equals("qa.tester1@mail.example"))
        {   
            if(GUILayout.Button("\nCache Deep Link URL\n"))
            {
                EvleniaPrefs.instance.deepLinking = "/movie/Captain-Phillips/5468ff68-8a01-11df-8578-c70955ca1238";
            }
        }

        if (EvleniaPrefs.instance.userFvEmail.ToLower().Equals("qa.tester1@mail.example"))
        {   
            if(GUILayout.Button("\nClear Privacy Transition\n"))
            {
                MyProfileModel myProfileModel = GameObject.FindWithTag("Scene Scripts").GetComponent<MyProfileModel>();
                myProfileModel.SetUserPref("privacyAware","false");
            }
        }
	}
}
