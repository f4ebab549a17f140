// Stand-in for UnityEngine's Light (the engine can't be had here): a Behaviour, nothing lit.
namespace UnityEngine
{
  public class Light : Behaviour
  {
  }
}
