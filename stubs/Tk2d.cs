// Stand-in for 2D Toolkit's sprite and button (tk2dSprite, tk2dButton). The button raises its
// events when the host's pointer goes down or up on its object.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color = Color.white;
    public string spriteName;
    public void SetSprite(string name) => spriteName = name;
}

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);
    public event ButtonHandlerDelegate ButtonDownEvent;
    public event ButtonHandlerDelegate ButtonUpEvent;

    void Update()
    {
        if (Engine.PointerTarget != gameObject) return;
        if (Input.GetMouseButtonDown(0)) ButtonDownEvent?.Invoke(this);
        if (Input.GetMouseButtonUp(0)) ButtonUpEvent?.Invoke(this);
    }

    internal override void OnCopied() { base.OnCopied(); ButtonDownEvent = null; ButtonUpEvent = null; }
}
