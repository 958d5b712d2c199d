using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide state and sound. Progress (opening seen, cleared stages, endings) lives in statics,
/// is loaded from PlayerPrefs in Awake and saved whenever it changes, so it lasts across launches.
/// </summary>
public class App : MonoBehaviour {
	public static App instance;

	static bool _opMita;
	static int _clearedStageNumber;
	public static bool opMita { get { return _opMita; } set { _opMita = value; Save(); } }
	public static int clearedStageNumber { get { return _clearedStageNumber; } set { _clearedStageNumber = value; Save(); } }
	/// <summary>Call Save after changing an entry.</summary>
	public static Dictionary<Ends.EndType, bool> endStatuses = new Dictionary<Ends.EndType, bool>();

	public bool skipOpening;
	public Ends ends = new Ends();
	public TitleScreenMgr titleScreenMgr;

	public AudioSource bgmSource;
	public AudioSource seSource;
	public AudioClip hanyouBGM, sabisiiMuraBGM;
	public AudioClip posiBtnSE, closeBtnSE;
	public AudioClip SE1, SE2, SE3, SE4, SE5, SE6;
	public AudioClip kendeKiruSE, naguruSE, poisonSE, penkiSE, kaifukuSE;

	void Awake() {
		instance = this;
		_opMita = PlayerPrefs.GetInt("opMita") == 1;
		_clearedStageNumber = PlayerPrefs.GetInt("clearedStageNumber");
		endStatuses = new Dictionary<Ends.EndType, bool>();
		foreach (Ends.EndType endType in System.Enum.GetValues(typeof(Ends.EndType))) {
			endStatuses[endType] = PlayerPrefs.GetInt("end" + endType) == 1;
		}
	}

	void Start() {
		titleScreenMgr.Init();
	}

	public static void Save() {
		PlayerPrefs.SetInt("opMita", _opMita ? 1 : 0);
		PlayerPrefs.SetInt("clearedStageNumber", _clearedStageNumber);
		foreach (var endStatus in endStatuses) {
			PlayerPrefs.SetInt("end" + endStatus.Key, endStatus.Value ? 1 : 0);
		}
		PlayerPrefs.Save();
	}

	public void PlayBGM(AudioClip clip) {
		bgmSource.clip = clip;
		bgmSource.Play();
	}

	public void StopBGM() {
		bgmSource.Stop();
	}

	public void PlaySE(AudioClip clip) {
		seSource.PlayOneShot(clip);
	}
}
