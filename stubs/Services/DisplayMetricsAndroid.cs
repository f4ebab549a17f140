// Stand-in for the DisplayMetricsAndroid plug-in (Android's display metrics can't be had here): a fixed screen density.
using UnityEngine;

public class DisplayMetricsAndroid : MonoBehaviour
{
  public int GetDPI()
  {
    return 160;
  }
}
