/*
 * Starts Umeng analytics with logging enabled, then draws two IMGUI buttons that report the start
 * and finish of a named level.
 */
using UnityEngine;

public class Example : MonoBehaviour {

	void Start () {

		Umeng.Analytics.StartWithAppKeyAndChannelId ("app key","App Store");
		Umeng.Analytics.SetLogEnabled (true);
	
	}

	void OnGUI(){

		if (GUI.Button (new Rect (150f, 100f, 500f, 100f), "StartLevel")) {

			Umeng.GA.StartLevel("your level name");

		}

		if (GUI.Button (new Rect (150f, 300f, 500f, 100f), "FinishLevel")) {

			Umeng.GA.FinishLevel("your level name");
			
		}
		
	}

}
