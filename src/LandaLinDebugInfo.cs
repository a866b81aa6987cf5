/*
 * Offers an OnGUI hook whose body only compares the stored user email.
 */
using UnityEngine;

public class LandaLinDebugInfo
{
	public LandaLinDebugInfo()
	{
	}

	public void OnGUI()
	{
		if (EvleniaPrefs.instance.userFvEmail.ToLower().Equals("qa.tester2@mail.example"))
        {
		}
	}
}
