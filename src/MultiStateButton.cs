/*
 * A Button that advances through states on each click, shows the state's sprite and colour on
 * m_AffectedImage's Image, and invokes the state's event. The state count is the length of the
 * longest of the three lists, so a shorter list has no effect for states past its end. The base
 * click handling runs before the state advances.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class MultiStateButton : Button
{
    public Graphic m_AffectedImage;
    public List<Sprite> m_ButtonTextures;
    public List<Color> m_ButtonColors;
    
    public List<UnityEvent> m_ButtonEvents;

    public int m_ButtonState = 0;
    int m_StateCount;

    protected override void Awake()
    {
        base.Awake();

        if (m_ButtonTextures == null) m_ButtonTextures = new List<Sprite>();
        if (m_ButtonEvents == null) m_ButtonEvents = new List<UnityEvent>();
        if (m_ButtonColors == null) m_ButtonColors = new List<Color>();

        // Counted once in Awake, so later changes to the lists do not change the cycle length.
        m_StateCount = Mathf.Max(m_ButtonTextures.Count, m_ButtonEvents.Count, m_ButtonColors.Count);
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        Toggle();
    }

    public void Toggle()
    {
        // Wraps around, so with 3 states, state 2 goes back to 0.
        m_ButtonState = (m_ButtonState + 1) % m_StateCount;
        OnButtonStateChange(true);
    }

    /// <summary>
    /// Passing false refreshes only the visuals, for example to show a state set from outside
    /// without firing its event.
    /// </summary>
    public void OnButtonStateChange(bool logic)
    {
        if (m_ButtonState < m_ButtonTextures.Count && m_ButtonTextures[m_ButtonState] != null)
        {
            // The Image is read from the Graphic's GameObject, so m_AffectedImage must sit on an
            // object that has an Image.
            m_AffectedImage.GetComponent<Image>().sprite = m_ButtonTextures[m_ButtonState];
        }

        if (m_ButtonState < m_ButtonColors.Count)
        {
            m_AffectedImage.GetComponent<Image>().color = m_ButtonColors[m_ButtonState];
        }
        
        if (logic)
        {
            LogicButtonStateChange();
        }
    }

    void LogicButtonStateChange()
    {
        if (m_ButtonState < m_ButtonEvents.Count && m_ButtonEvents[m_ButtonState] != null)
        {
            m_ButtonEvents[m_ButtonState].Invoke();
        }
    }
}
