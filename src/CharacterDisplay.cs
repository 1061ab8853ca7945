/*
 * Shows one posing character model at a display point. On enable it registers itself as the game's
 * store display and shows the model for a null id list. Each new id list replaces the current
 * model, and drag input turns the model about its Y axis.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDisplay: MonoBehaviour
{
	public Transform displayPoint;

	private GameObject _currentCarl;

	private void OnEnable()
	{
		MobileGame.Instance.storeDisplay = this;
		DisplayConfiguration(null);
	}

	private void OnDisable()
	{
		Destroy(_currentCarl);
	}

	public void DisplayConfiguration(List<string> ids)
	{
		Destroy(_currentCarl);

		_currentCarl = CarlFactory.Instance.CreateACarl(CarlFactory.CarlType.Posing, displayPoint.position, Quaternion.Euler(0f, 180f, 0f), ids);
	}

	public void Rotate(Vector2 change)
	{
		Vector3 rot = _currentCarl.transform.localRotation.eulerAngles;
		// Horizontal change is subtracted from the yaw, so a positive x turns the model toward
		// lower angles.
		rot.y -= change.x;
		_currentCarl.transform.localRotation = Quaternion.Euler(rot);
	}
}
