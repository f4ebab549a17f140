// Stand-in for the DisplayMetricsAndroid plug-in (Android's display metrics can't be had here): the density of the engine's screen.
using UnityEngine;

public class DisplayMetricsAndroid : MonoBehaviour
{
  public int GetDPI()
  {
    // Zero when unknown.
    return (int)Screen.dpi;
  }
}
