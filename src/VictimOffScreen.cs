/*
 * Shows a screen arrow once this object climbs to maxYvalue and slides it horizontally to follow
 * the object's screen x. It hides the arrow after the object stays more than 0.5 below that height
 * for 0.5 seconds.
 */
using UnityEngine;

public class VictimOffScreen : MonoBehaviour
{
	public float maxYvalue;

	private const float MaxClearDelay = 0.5f;

	private GameObject arrowSprite;
	private Camera cam;

	private Vector3 updatePos;

	private Vector3 screenSpace;

	private float currentY;
	private float clearDelay;
	private float clampLeftPos_X;
	private bool adjustArrow;
	
	void Start()
	{
		arrowSprite = GameObject.Find("ArcadeGameLogic/PlayingState/PlayingCanvas/CarlArrow");
		if (arrowSprite != null)
		{
			// updatePos keeps the arrow's starting y and z; only x changes later.
			updatePos = arrowSprite.transform.position;
		}
		
		cam = Camera.main;
		adjustArrow = false;
	}
	
	void Update()
	{
		if (arrowSprite == null)
		{
			return;
		}

		currentY = gameObject.transform.position.y;

		if (!adjustArrow && currentY >= maxYvalue)
		{
			//Turn on Sprite
			arrowSprite.SetActive(true);
			adjustArrow = true;

			clearDelay = 0.0f;
			// -1000 lets the first screen x through; after that the arrow only moves right, since
			// x is taken only when larger.
			clampLeftPos_X = -1000.0f;
		}
		
		if (adjustArrow)
		{
			screenSpace = cam.WorldToScreenPoint(gameObject.transform.position);
			
			if (screenSpace.x > clampLeftPos_X)
			{
				updatePos.x = screenSpace.x;
				arrowSprite.transform.position = updatePos;
				
				clampLeftPos_X = screenSpace.x;
			}
			
			// MaxClearDelay is both the drop distance and the time: rising back within 0.5 of
			// maxYvalue resets the timer, so only a continuous half second low hides the arrow.
			if (currentY < maxYvalue - MaxClearDelay)
			{
				clearDelay += Time.deltaTime;
				if (clearDelay >= MaxClearDelay)
				{
					adjustArrow = false;
					arrowSprite.SetActive(false);
				}
			}
			else
			{
				clearDelay = 0.0f;
			}
		}
	}
}
