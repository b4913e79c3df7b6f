/*
 * Shakes this object's position when a CAMERA_SHAKE event arrives, taking strength and duration
 * from the damage-box config entry whose id the event carries. The listener is added in OnEnable
 * and removed in OnDisable, so a disabled object ignores shakes.
 */
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using DG.Tweening;

public class CameraShake : MonoBehaviour {

	float cameraShakeAmplitude;
	float cameraShakeTime;

	DOTweenAnimation dta;

	void OnEnable () {
		Singleton<XJEventManager>.Instance.AddListener(XJEventType.CAMERA_SHAKE, OnCameraShake);
	}
	
	void OnDisable () {
		Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.CAMERA_SHAKE, OnCameraShake);
	}

    void Start()
    {
        dta = GetComponent<DOTweenAnimation>();
    }

	void OnCameraShake(object sender, System.EventArgs e){
		// Hard cast, so event args of any other type throw InvalidCastException.
		CameraShakeEventArgs cameraShakeEventArgs = (CameraShakeEventArgs)e;

		// A DamageBoxId missing from damageBoxDataDictionary makes the indexer throw
		// KeyNotFoundException before any shake starts.
		cameraShakeAmplitude = StrategyGameData.Instance.attackDataConfig.damageBoxDataDictionary[cameraShakeEventArgs.DamageBoxId].shockScreenAmplitude;
		cameraShakeTime = StrategyGameData.Instance.attackDataConfig.damageBoxDataDictionary[cameraShakeEventArgs.DamageBoxId].shockScreenTime;

		// Uses the same amplitude on all three axes, with vibrato 10, randomness 90, snapping off
		// and fade-out on.
		transform.DOShakePosition(cameraShakeTime, cameraShakeAmplitude * Vector3.one, 10, 90f, false, true);
	}
}
