using UnityEngine;

/// <summary>
/// Starts the shared BGM when this component first starts.
/// </summary>
public class bgm : MonoBehaviour {

	// Use this for initialization
	void Start () {
		App.instance.PlayBGM(App.instance.hanyouBGM);
    }

	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        
    }
}
