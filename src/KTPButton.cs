/*
 * Controls a KTPlay button: Start hides it and clears buttonActive, while Show and Hide act only
 * when buttonActive is set and KTPlay is enabled; pressing opens KTPlay.
 */
using UnityEngine;

using DG.Tweening;

public class KTPButton : MonoBehaviour
{
    public GameObject button;
    public static KTPButton Instance;
    public DOTweenAnimation openAnimation;

    private bool buttonActive = true;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        button.SetActive(false);
        buttonActive = false;
    }

    public void Show()
    {
        if (!buttonActive) { return; }
        if (!KTPlay.IsEnabled()) { return; }

        button.SetActive(true);
    }

    public void Hide()
    {
        if (!buttonActive) { return; }
        if (!KTPlay.IsEnabled()) { return; }

        openAnimation.DOPlayBackwards();
        // Deactivation waits the tween's duration so the reverse animation can finish first.
        Invoke("DisableButton",openAnimation.duration);
    }

    private void DisableButton()
    {
        button.SetActive(false);
    }

    public void ButtonPressed()
    {
        KTPlay.Show();
    }
}
