/*
 * Gives each alley, as it starts, a location number from 1 to 6 using a counter shared by all
 * instances.
 */
using UnityEngine;

public class ReportAlleyLocation : MonoBehaviour
{
    private const uint TotalAlleyLocations = 6;
    private static uint allAlleyeyLocations = 0;
    
    private uint ourAlleyLocation;
    private bool alreadyTriggered;
    
    void Start()
    {
        // Numbers wrap around: the seventh alley to start gets (6 % 6) + 1 = 1.
        ourAlleyLocation = (allAlleyeyLocations % TotalAlleyLocations) + 1;
        allAlleyeyLocations++;
    }
    
    void OnTriggerEnter(Collider other)
    {
        alreadyTriggered = true;
    }
}
