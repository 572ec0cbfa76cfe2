/*
 * A UIBase screen that activates or hides itself on start and reports activation to HudManager,
 * either as a full screen or as an overlay. When framesToWait is above zero, UpdateFunction checks
 * for zero before the base decrements it, so the first Show or Hide comes one frame after
 * Initialize. With framesToWait 1, Initialize runs on the first Update and activation on the
 * second.
 */
using UnityEngine;

public class UIScreen : UIBase {

    public bool ActivateOnStart;
    private bool shouldActivate;

    public bool IsActiveUI {
        get {
            // Also true while an overlay covers the screen, if its type is HudManager.previousUI.
            return (HudManager.GetActiveUI() == this || (HudManager.previousUI == GetType() && HudManager.OverlayActive));
        }
    }

    protected override void StartFunction() {
        base.StartFunction();
        if (framesToWait == 0) {
            if (ActivateOnStart) {
                Activate();
            }
            else {
                Hide();
            }
        }
        else shouldActivate = true;
    }

    public override void UpdateFunction() {
        if (shouldActivate && framesToWait == 0) {
            if (ActivateOnStart) {
                Activate();
            }
            else {
                Hide();
            }
            shouldActivate = false;
        }

        base.UpdateFunction();
    }

    public virtual void Activate() {
        Activate(false);
    }

    private bool isOverlay;
    public virtual void Activate(bool overlay) {
        Show();

        // Remembered so Deactivate reports to the matching HudManager method.
        isOverlay = overlay;
        if (overlay) {
            HudManager.OverlayActivated(this);
        }
        else {
            HudManager.UIScreenActivated(this);
        }
    }

    public virtual void Deactivate() {
        Hide();
        if (isOverlay) {
            HudManager.OverlayDeactivated(this);
        }
        else {
            HudManager.UIScreenDeactivated(this);
        }
    }
}
