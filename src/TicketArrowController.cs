/*
 * Single scene-wide controller for the ticket arrow visuals. cannonFired fades the building
 * arrows, lowers the alley arrows and shows the zoomed view, and gameReset puts them back and
 * restores the bonus arrow.
 */
using UnityEngine;

public class TicketArrowController : MonoBehaviour 
{
    /// 
    /// Public singleton accessor
    /// 
    public static TicketArrowController Instance
    {
        get
        {
            return _instance;
        }
    }

    public GameObject buildingArrows;
    public GameObject alleyArrows;
    public GameObject zoomedIn;
    public GameObject bonusArrow;

    public Vector3 positionOffset;

    static TicketArrowController _instance = null;

    MoveTicketArrows buildings;
    MoveTicketArrows alleys;

    /// <summary>
    /// Only the first instance is kept; a later one removes just this component, not its
    /// GameObject.
    /// </summary>
    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Debug.LogWarning("Attempting to create a second instance of TicketArrowController, destroying.");
            Destroy(this);
            return;
        }

        _instance = this;

        // Both arrow objects must carry MoveTicketArrows, cached here for cannonFired and
        // gameReset.
        buildings = buildingArrows.GetComponent<MoveTicketArrows>();
        alleys = alleyArrows.GetComponent<MoveTicketArrows>();
    }

	void Start () 
    {
        zoomedIn.SetActive(false);
    }
	
	void Update () 
    {
        // Once GameScore reports the jackpot while zoomed in, the zoomed view and the bonus arrow
        // are hidden.
        if (zoomedIn.activeInHierarchy && GameScore.Instance.GotJackpotScore)
        {
            zoomedIn.SetActive(false);
            bonusArrow.SetActive(false);
        }
	}

    public void cannonFired()
    {
        buildings.justFadeOutArrows();
        alleys.moveObjectDown(false);
        zoomedIn.SetActive(true);
    }

    public void gameReset()
    {
        bonusArrow.SetActive(true);

        zoomedIn.SetActive(false);
        buildings.moveObjectDown(false);
        alleys.moveObjectUp(false);    

    }
}
