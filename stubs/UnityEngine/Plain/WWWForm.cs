// Stand-in for UnityEngine's WWWForm (the engine can't be had here): fields gathered into a url-encoded body.
using System.Text;

namespace UnityEngine
{
  public class WWWForm
  {
    private StringBuilder m_Body = new StringBuilder();

    public void AddField(string fieldName, string value)
    {
      if (m_Body.Length > 0) m_Body.Append('&');
      m_Body.Append(System.Uri.EscapeDataString(fieldName)).Append('=').Append(System.Uri.EscapeDataString(value ?? ""));
    }

    public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }
  }
}
