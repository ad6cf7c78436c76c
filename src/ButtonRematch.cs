/*
 * StartCoroutine runs RematchAsync up to its first yield, so the rematch request happens before
 * Rematch returns.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

public class ButtonRematch : MonoBehaviour {

IEnumerator RematchAsync()
{
	DataScript.instance.Rematch();
	yield break;
}
public void Rematch()
{
	StartCoroutine(RematchAsync());
}
}
