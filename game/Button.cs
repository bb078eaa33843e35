/*
 * Tracks mouse hover and press on a GUI text element, and raises Click only when the button is
 * released while the pointer is still over it. Hovering tints the text red until exit restores
 * white.
 */
using System;

using UnityEngine;

/// <summary>
/// A class implementing a basic button.
/// </summary>
[AddComponentMenu("GUI/Button")]
public class Button : MonoBehaviourExt {
    private bool m_hover;
    private bool m_down;
    private EventHandler clickHandlers;

    public event EventHandler Click {
        add { clickHandlers += value; }
        remove { clickHandlers -= value; }
    }
    
    public ButtonState state {
        get {
            // Pressed but off the button reports normal, not armed.
            if (m_down && m_hover) return ButtonState.armed;
            if (m_hover) return ButtonState.hover;    
            return ButtonState.normal;
        }
    }
    
    protected void OnMouseClick() {
        if (clickHandlers != null) clickHandlers(this, EventArgs.Empty);
    }
    
    public virtual void OnMouseEnter() {
        m_hover = true;
        guiText.material.color = Color.red;
    }
    public virtual void OnMouseDown() {
        m_down = true;
    }
    public virtual void OnMouseUp() {
        // Releasing away from the button clears the press without clicking.
        if (m_hover && m_down) {
            m_down = false;
            OnMouseClick();
        } else m_down = false;
    }
    public virtual void OnMouseExit() {
        m_hover = false;
        guiText.material.color = Color.white;
    }
    
    void Update() {}
}
