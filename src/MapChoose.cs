/*
 * Holds a map index that Initialize sets; hidden from the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapChoose : MonoBehaviour {
	[HideInInspector]
	public int mapIndex;
	public void Initialize(int id){
		mapIndex = id;
	}
}
