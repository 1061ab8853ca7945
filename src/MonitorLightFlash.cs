/*
 * Any collision with this object asks the system control singleton to flash the monitor lights.
 */
using UnityEngine;

public class MonitorLightFlash : MonoBehaviour
{
  private void OnCollisionEnter(Collision collision)
  {
    sendFlashLightCommand();
  }
  
  private void sendFlashLightCommand()
  {
    SystemControl.Instance.flashMonitorLights();
  }
}
