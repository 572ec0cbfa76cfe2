/*
 * Static hub for the UI. Awake collects every UIScreen in the scene and fits the UI camera. Each
 * frame, Update converts the mouse to UI-camera world space and lets only the active overlay, or
 * else the active screen, run HandleUI. At most one screen and one overlay are tracked, and the
 * Activated callbacks deactivate the previous one before recording the new one. Static members
 * that reach _singleton need Awake to have run first.
 */
using System;
using UnityEngine;

public class HudManager : MonoBehaviour {
    public static int BaseDepth = -10;
    public static Vector2 mousePosition = Vector2.zero;
    private static HudManager _singleton;
    private static UIScreen activeUI;
    private static UIScreen activeOverlay;
    public static Type previousUI;
    public static bool UnhideGuide = false;
    public static bool UnhideCrisisBar = false;
    public Camera uiCamera;
    public static HudElement PauseButton;

    public AudioClip buttonSound;

    private static UIScreen[] screens;

    public static Camera UICamera {
        get { return _singleton.uiCamera; }
    }

    public static bool UIActive {
        get { return activeUI != null; }
    }

    public static UIScreen GetActiveUI() {
        return activeUI;
    }

    public static UIScreen GetActiveOverlay() {
        return activeOverlay;
    }

    public static bool OverlayActive {
        get { return activeOverlay != null; }
    }

    public static void UIScreenActivated(UIScreen activated) {
        if (activeUI) {
            // Remembers the outgoing screen's type before replacing it.
            previousUI = activeUI.GetType();
            activeUI.Deactivate();
        }

        activeUI = activated;
    }

    public static void UIScreenDeactivated(UIScreen deactivated) {
        // Clears only when the caller is the tracked screen, so a late deactivation of an older
        // screen cannot drop the current one.
        if (activeUI == deactivated) {
            activeUI = null;
        }
    }

    public static void ActivateUIScreen(Type T) {
        UIScreen uiscreen = null;
        for (int index = 0; index < screens.Length; ++index) {
            var type = screens[index].GetType();
            // Takes the first screen, in FindObjectsOfType order, whose type is T, a base of T or
            // derived from T.
            if (type.IsAssignableFrom(T) || T.IsAssignableFrom(type)) {
                uiscreen = screens[index];
                break;
            }
        }

        if (uiscreen && activeUI != uiscreen) {
            uiscreen.Activate();
        }
    }

    public static void ActivateOverlay(Type T) {
        UIScreen uiscreen = null;
        for (int index = 0; index < screens.Length; ++index) {
            var type = screens[index].GetType();
            if (type.IsAssignableFrom(T) || T.IsAssignableFrom(type)) {
                uiscreen = screens[index];
                break;
            }
        }

        if (uiscreen && activeOverlay != uiscreen) {
            // Overlays pass true to Activate, while ActivateUIScreen uses the parameterless call.
            uiscreen.Activate(true);
        }
    }

    public static void OverlayActivated(UIScreen overlay) {
        if (activeOverlay) {
            activeOverlay.Deactivate();
        }

        activeOverlay = overlay;
    }

    public static void OverlayDeactivated(UIScreen overlay) {
        if (activeOverlay == overlay) {
            activeOverlay = null;
        }
    }

    public static void ButtonSound() {
        SFX.Play(ref _singleton.buttonSound, 0.5f);
    }

    private void Awake() {
        uiCamera = GameObject.FindWithTag("UICamera").camera;
        screens = (UIScreen[]) FindObjectsOfType(typeof(UIScreen));
        // Orthographic size is half the view height, so when the screen is too narrow the size is
        // set to make the visible width exactly 200 units. For example, 480 x 800 gives 200 x
        // 1.667 x 0.5, about 166.7.
        var heightToWidth = (float) Screen.height / Screen.width;
        var viewWidth = 300f / heightToWidth;
        if (viewWidth < 200.0) {
            uiCamera.orthographicSize = 200f * heightToWidth * 0.5f;
        }

        _singleton = this;
    }

    public static void HideUI() {
        // Uses Hide rather than Deactivate and clears the references directly, so previousUI is
        // left unchanged.
        if (activeOverlay) {
            activeOverlay.Hide();
            activeOverlay = null;
        }

        if (activeUI) {
            activeUI.Hide();
            activeUI = null;
        }
    }

    public static Type previousWhenPaused;
    public static Type pausedScreen;
    private void GotoOptions(System.Object sender) {
        pausedScreen = activeUI.GetType();
        previousWhenPaused = previousUI;
    }

    private void Update() {
        if (UICamera)
            mousePosition = UICamera.ScreenToWorldPoint(MouseInputManager.MousePosition);

        if (activeOverlay) {
            activeOverlay.HandleUI();
        }
        else if (activeUI) {
            activeUI.HandleUI();
        }
    }
}
