/*
 * Base component for a HUD screen: it collects its child sprites and containers, sends mouse
 * press, hold and release to the topmost clickable element, and drags elements between containers.
 * Start and Update only call the virtual StartFunction and UpdateFunction, so subclasses extend
 * startup and per-frame work by overriding them and calling the base. Initialize can be deferred
 * by framesToWait frames. HandleUI is not called from here; whoever drives it needs Initialize to
 * have run first, because the drop path reads containers. Show and Hide toggle every collected
 * object, and Show makes the next HandleUI call ignore input.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBase : MonoBehaviour {

    protected List<PackedSprite> hudElements = new List<PackedSprite>();
    protected List<Sprite> otherElements = new List<Sprite>();

    protected Container[] containers;

    /// <summary>
    /// Element being dragged; while it is set, HandleUI only moves it with the mouse and finally
    /// drops it.
    /// </summary>
    protected HudElement dragged;
    /// <summary>
    /// Number of Update frames to wait before Initialize runs; zero initializes inside Start.
    /// UpdateFunction counts it down to -1 and leaves it there.
    /// </summary>
    public int framesToWait;
    private bool shouldInit;
    /// <summary>
    /// Element that received the last press; hold and release events are delivered only to it.
    /// </summary>
    private HudElement focussedElement;
    /// <summary>
    /// Set by Show, so the HandleUI call right after showing returns without handling input.
    /// </summary>
    private bool skipFrame;

    void Start() {
        StartFunction();
    }

    void Update() {
        UpdateFunction();
    }

    protected virtual void StartFunction() {
        if (framesToWait == 0) {
            Initialize();
        }
        else {
            shouldInit = true;
        }
    }

    void Initialize() {
        // The true argument includes inactive children, so the elements of a hidden screen are
        // still collected.
        PackedSprite[] pSprites = GetComponentsInChildren<PackedSprite>(true);
        foreach (PackedSprite sprite in pSprites) {
            hudElements.Add(sprite);
        }

        Sprite[] sprites = GetComponentsInChildren<Sprite>(true);
        foreach (Sprite sprite in sprites) {
            otherElements.Add(sprite);
        }

        containers = GetComponentsInChildren<Container>(true);
    }

    public virtual void UpdateFunction() {
        // Example: framesToWait 2 becomes 1 on the first Update and 0 on the second, which runs
        // Initialize; after that it settles at -1.
        if (framesToWait >= 0) framesToWait--;

        if (shouldInit && framesToWait <= 0) {
            Initialize();
            shouldInit = false;
        }
    }

    public virtual void HandleUI() {
        if (skipFrame) {
            skipFrame = false;
            return;
        }

        HudElement hudElement;

        if (dragged) {

            if (MouseInputManager.MouseDown(true)) {
                dragged.MoveTo(HudManager.mousePosition);

                dragged.MouseDown();
            }

            else {
                // The first non-full container under the mouse takes the drop. If the element's
                // own container is full, it is skipped here, and the element falls through to the
                // no-collision path, which only resorts that container.
                bool collidesWithContainer = false;
                for (int i = 0; i < containers.Length; i++) {

                    if (containers[i].CheckCollision(HudManager.mousePosition) && !containers[i].Full) {
                        collidesWithContainer = true;
                        if (dragged.container) {
                            if (dragged.container == containers[i]) {
                                dragged.container.Resort();
                                break;
                            }
                            else {
                                // When moving between containers, the element leaves and resorts
                                // the old one before it joins the new one.
                                dragged.container.Remove(dragged);
                                dragged.container.Resort();
                            }
                        }

                        dragged.container = containers[i];
                        containers[i].Add(dragged);
                        containers[i].Resort();

                        break;
                    }
                }

                // When the drop is outside any container, only the old container is resorted and
                // the element keeps its container.
                if (!collidesWithContainer) {
                    if (dragged.container) {
                        dragged.container.Resort();
                    }
                }

                dragged = null;
            }
        }
        else if (MouseInputManager.MousePressed(true)) {
            // A press picks the topmost hit element, focuses it and starts a drag if it is
            // draggable. RegisterUICollision reports that the UI took this click.
            if (CheckCollision(HudManager.mousePosition, out hudElement)) {
                focussedElement = hudElement;
                hudElement.MousePressed();
                if (hudElement.Draggable) {
                    dragged = hudElement;
                    hudElement.StartDrag();
                }
                MouseInputManager.RegisterUICollision();
            }
        }
        else if (MouseInputManager.MouseDown(true)) {
            if (CheckCollision(HudManager.mousePosition, out hudElement)) {
                if (hudElement == focussedElement) {
                    hudElement.MouseDown();
                }

                MouseInputManager.RegisterUICollision();
            }
        }
        else if (MouseInputManager.MouseReleased(true)) {
            if (CheckCollision(HudManager.mousePosition, out hudElement)) {
                if (hudElement == focussedElement) {
                    hudElement.MouseReleased();
                    focussedElement = null;
                }

                MouseInputManager.RegisterUICollision();
            }
            else if (focussedElement != null) {
                MouseInputManager.RegisterUICollision();
                focussedElement = null;
            }
        }

    }

    /// <summary>
    /// Reused by every CheckCollision call and cleared at its start.
    /// </summary>
    private List<HudElement> collided = new List<HudElement>();
    bool CheckCollision(Vector2 position, out HudElement outHudElement) {
        outHudElement = null;

        collided.Clear();
        // Index -1 checks HudManager.PauseButton before the list. Null list entries are removed,
        // and i is stepped back so the next entry is not skipped.
        for (int i = -1; i < hudElements.Count; i++) {
            PackedSprite hud = i == -1 ? HudManager.PauseButton : hudElements[i];

            if (hud == null && i >= 0) {
                hudElements.RemoveAt(i--);
                continue;
            }
            if (hud is HudElement) {
                if (!((hud as HudElement).Clickable)) continue;
                HudElement element = hud as HudElement;
                if (!element.gameObject.active) continue;
                Rect rect = element.GetRect();

                if (rect.Contains(position)) {
                    collided.Add(element);
                }
            }
        }

        if (collided.Count == 0) return false;

        // The lowest Depth wins and ties keep the earlier hit, so the pause button wins a tie.
        // Example: depths 3, 1, 1 give index 1.
        int level = collided[0].Depth;
        int index = 0;

        for (int i = 1; i < collided.Count; i++) {
            if (collided[i].Depth < level) {
                level = collided[i].Depth;
                index = i;
            }
        }
        outHudElement = collided[index];
        return true;
    }

    public virtual void Hide() {

        for (int i = 0; i < hudElements.Count; i++) {
            // Null entries are skipped here; only Show and CheckCollision remove them.
            if (hudElements[i]) {
                hudElements[i].gameObject.SetActiveRecursively(false);
            }
        }

        for (int i = 0; i < otherElements.Count; i++) {
            otherElements[i].gameObject.SetActiveRecursively(false);
        }
    }

    public virtual void Show() {
        skipFrame = true;

        for (int i = 0; i < hudElements.Count; i++) {
            if (hudElements[i] == null) {
                hudElements.RemoveAt(i--);
                continue;
            }

            hudElements[i].gameObject.SetActiveRecursively(true);
        }

        for (int i = 0; i < otherElements.Count; i++) {
            otherElements[i].gameObject.SetActiveRecursively(true);
        }
    }
}
