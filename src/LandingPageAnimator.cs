/*
 * Drives the mode-select screen: keeps one of the two buttons selected, lets only the selected
 * animal's animator play, fades the overlay out in builds, and quits on Cancel.
 */
using TELLETOR.Managment.GameMode;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class LandingPageAnimator : MonoBehaviour
{
    public Animator otterAnimator;
    public Animator owlAnimator;
    public Button otterButton;
    public Button owlButton;
    public Image overlay;

    private EventSystem eventSystem;

    void Start()
    {
        eventSystem = EventSystem.current;
        // Random.Range(0, 2) with ints returns 0 or 1, so otter and owl are equally likely.
        eventSystem.SetSelectedGameObject(Random.Range(0, 2) == 0 ? otterButton.gameObject : owlButton.gameObject);

        if (!Application.isEditor)
        {
            // Overlay starts opaque and fades out over half a second; skipped in the editor.
            overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, 1.0f);
            overlay.DOFade(0.0f, 0.5f);
        }
    }

    void Update()
    {
        // Speed 0 freezes the unselected animal's animation.
        otterAnimator.speed = eventSystem.currentSelectedGameObject == otterButton.gameObject ? 1.0f : 0.0f;
        owlAnimator.speed = eventSystem.currentSelectedGameObject == owlButton.gameObject ? 1.0f : 0.0f;

        // Selection can become null; restoring one keeps exactly one animal animating.
        if(eventSystem.currentSelectedGameObject == null)
            eventSystem.SetSelectedGameObject(Random.Range(0, 2) == 0 ? otterButton.gameObject : owlButton.gameObject);
    
        if (Input.GetButton("Cancel"))
            Quit();
    }

    public void SetButton(GameObject button)
    {
        eventSystem.SetSelectedGameObject(button);
    }

    public void Quit()
    {
        GameController.Quit();
    }
}
