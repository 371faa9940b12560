/*
 * Plays interface sounds on a UI object for pointer hover and click. Hover plays a fixed effect
 * unless that is turned off or the attached Button is not interactable. Clicks take one of two
 * routes. With a Button present, Start registers OnClick on the button's click event unless the
 * button already has an inspector call targeting this component. Without a Button, OnPointerClick
 * calls OnClick directly. OnClick then picks the sound from the chosen enum value.
 */
using Handelabra.OneDeckDungeon.View;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PointerSFX : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    /// <summary>
    /// DoorOpen and None have no case in OnClick, so they play nothing there.
    /// </summary>
    public enum PointerDownEffect
    {
        Click,          // click sound
        DoorOpen,       // door open sound
        None,           // no sound at all
        HideBlockingImage, // hide/close sound
        ShowFullCard,
    }

    public PointerDownEffect PlayPointerDownEffect;
    public bool PlayPointerEnterEffect = true;

    void Start()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            bool addOnClickListener = true;
            // Skipping the runtime listener when an inspector call already targets this component
            // keeps a click from being handled twice.
            for (int i = 0; i < button.onClick.GetPersistentEventCount(); i++)
            {
                if (button.onClick.GetPersistentTarget(i) == this)
                {
                    addOnClickListener = false;
                    break;
                }
            }

            if (addOnClickListener)
            {
                button.onClick.AddListener(OnClick);
            }
        }
    }

    public virtual void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (PlayPointerEnterEffect)
        {
            // Without a Button, the object counts as interactable, so hover always plays.
            bool interactable = true;
            Button button = GetComponent<Button>();
            if (button != null)
            {
                interactable = button.interactable;
            }

            if (interactable)
            {
                EffectsHelper.PlayEffect("PointerEnter");
            }
        }
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData pointerEventData)
    {
        Button b = GetComponent<Button>();
        if (b == null)
        {
            //if this is on a button, allow Unity to handle the sound for the click, to be consistent
            OnClick();
        }
    }

    public void OnClick()
    {
        switch (PlayPointerDownEffect)
        {
            case PointerDownEffect.Click:
                EffectsHelper.PlayEffect("PointerDown");
                break;
            case PointerDownEffect.ShowFullCard:
                EffectsHelper.PlayEffect("ShowFullCard");
                break;
            case PointerDownEffect.HideBlockingImage:
                EffectsHelper.PlayEffect("HideBlockingImage");
                break;
        }
    }

    /// <summary>
    /// Static, so it can be called without a PointerSFX instance.
    /// </summary>
    public static void PlayPickupDieSound()
    {
        EffectsHelper.PlayEffect("PickupDie");
    }
}
