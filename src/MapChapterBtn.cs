/*
 * Wires a button so a click swaps its sprite, hides its second child if shown, then hands the id
 * to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MapChapterBtn : MonoBehaviour {
	Button actionButton;

	public void Initialize(int id, Action<int> callback){
		actionButton = GetComponent<Button>();
		// Each Initialize call adds another listener, so one click then runs every one.
		actionButton.onClick.AddListener(() => {
			actionButton.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[5];
			if(actionButton.transform.GetChild(1).gameObject.activeSelf)
				actionButton.transform.GetChild(1).gameObject.SetActive(false);
			callback(id);
		});
	}
}
