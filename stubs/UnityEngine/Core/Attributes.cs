// Stand-in for UnityEngine's script attributes (the engine can't be had here): markers only; SerializeField also tells Instantiate what to copy.
using System;

namespace UnityEngine
{
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute { }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ExecuteInEditMode : Attribute { }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class AddComponentMenu : Attribute
  {
    /// <summary>
    /// The menu name is ignored in this stub; Unity lists the script under it in the Add Component
    /// menu.
    /// </summary>
    public AddComponentMenu(string menuName) { }
  }
}
