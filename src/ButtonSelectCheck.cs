/*
 * On pointer enter, makes the object under the pointer the landing page's selected button; a
 * raycast hitting nothing is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSelectCheck : MonoBehaviour, IPointerEnterHandler
{
    public LandingPageAnimator landingPage;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(eventData.pointerCurrentRaycast.gameObject != null)
            landingPage.SetButton(eventData.pointerCurrentRaycast.gameObject);
    }
}
