// Stand-in for 2D Toolkit's UI pieces (tk2dUIItem, tk2dUIScrollableArea, tk2dUIScrollbar, tk2dUITextInput, tk2dUITweenItem, tk2dUISoundItem, tk2dUITime): a button sends its named message on a click; the rest keep their state.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
  public GameObject sendMessageTarget;
  public string SendMessageOnClickMethodName = string.Empty;
  public bool isPressed;

  // The end of a press: a pressed item is clicked, sending its message to the target with itself as the argument (where the handler takes one).
  public void Release()
  {
    if (!isPressed)
    {
      return;
    }
    isPressed = false;
    if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
    {
      sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.DontRequireReceiver);
    }
  }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
  public float ContentLength;
  public float Value;
  public bool allowSwipeScrolling = true;
}

public class tk2dUIScrollbar : MonoBehaviour
{
}

public class tk2dUITextInput : MonoBehaviour
{
  public string Text = string.Empty;
}

public class tk2dUITweenItem : MonoBehaviour
{
  public void OnEnable()
  {
  }
}

public class tk2dUISoundItem : MonoBehaviour
{
  public void OnEnable()
  {
  }
}

public static class tk2dUITime
{
  // tk2d's UI clock runs on unscaled time, so the UI keeps moving while the game is paused.
  public static float deltaTime
  {
    get { return Time.unscaledDeltaTime; }
  }
}
