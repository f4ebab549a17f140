// Stand-in for UnityEngine's WWW (the engine can't be had here): there is no network, so every request is done at once with an error and no text.
namespace UnityEngine
{
  public class WWW : CustomYieldInstruction
  {
    public WWW(string url) { }
    public WWW(string url, byte[] postData) { }

    public string error { get { return "no network"; } }
    public string text { get { return ""; } }
    public override bool keepWaiting { get { return false; } }
  }
}
