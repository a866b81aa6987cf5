/*
 * Keeps its object, plus a child instance of the build prefab, alive across scene loads. On its
 * first Update it shows a loading message in non-PROD builds and loads the login scene 0.03
 * seconds later.
 */
using UnityEngine;

public class GlobalScriptsManager : MonoBehaviour {

	public GameObject buildPrefab;

	private bool firstUpdateOccured;

	void Awake() {
		DontDestroyOnLoad(gameObject);
		GameObject _child = (GameObject) Instantiate(buildPrefab);
		_child.transform.parent = this.transform;
	}

	void Update() {
		if (!firstUpdateOccured) {
			firstUpdateOccured = true;
			
			if (Build.Instance.type != Build.BuildTypes.PROD) {
				GameObject.Find("GUI Text").GetComponent<GUIText>().text = "Loading Login...";
			}
			
			Invoke ("LoadEvleniaLogin", 0.03f);
		}
	}

	private void LoadEvleniaLogin() {
		Application.LoadLevel("Evlenia Login");
	}	
}
