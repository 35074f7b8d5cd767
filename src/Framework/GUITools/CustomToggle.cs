/*
 * A Toggle that keeps TargetObject active exactly while it is on, and raises onClickEvent on a
 * click that leaves it on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    public class CustomToggle : Toggle
    {
        //_____________________________________________________
        public GameObject           TargetObject;

        [SerializeField]
        public UnityEvent           onClickEvent;

        //_____________________________________________________
        protected override void Awake()
        {
            base.Awake();
            // Matches the object to the starting state, because the listener added next only hears
            // later changes.
            TargetObject.SetActive(isOn);
            onValueChanged.AddListener(EnableObject);
        }

        //_____________________________________________________
        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            // Checked after the base click has applied the new state, so a click that turns the
            // toggle off raises nothing.
            if (isOn)
            {
                onClickEvent.Invoke();
            }
        }

        //_____________________________________________________
        private void EnableObject(bool val)
        {
            TargetObject.SetActive(val);
        }
    }
}
