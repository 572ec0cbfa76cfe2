/*
 * Clickable HUD sprite: MousePressed and MouseReleased forward to the public delegates, and
 * MouseDown tints the element white and can grow it by 25%. Each frame, Update pins z to
 * HudManager.BaseDepth plus depth. Once MouseDown stops being called, Update restores the base
 * tint and size after a two-frame countdown. GetRect returns the element's scaled bounds, centred
 * on its transform.
 */
using UnityEngine;

public class HudElement : PackedSprite {
    public delegate void HudEvent(object sender);

    public bool Clickable = true;
    public HudElement.HudEvent mouseReleased;
    public HudElement.HudEvent mousePressed;
    private float x;
    private float y;
    public string text = string.Empty;
    public bool Draggable;
    public bool PlaySound;
    public bool centerText = true;
    protected Color baseColor = new Color(0.9f, 0.9f, 0.9f, 1f);
    /// <summary>
    /// Start and UpdateBaseColor build the grey tint as 1 minus this value in each channel, so the
    /// default 0.1 gives 0.9.
    /// </summary>
    public float colorVariance = 0.1f;
    public int depth;
    public bool alignRight;
    public bool doNotRelocate;
    public bool shouldScale;
    public Container container;
    protected int mouseDown;
    private float scale = 1f;
    private bool grown;
    private float baseWidth;
    private float baseHeight;

    public int Depth {
        get {
            return this.depth;
        }
    }

    public float Height {
        get {
            return this.height;
        }
    }

    public Color BaseColor {
        get {
            return this.baseColor;
        }
    }

    public void UpdateBaseColor() {
        this.baseColor = new Color(1f - this.colorVariance, 1f - this.colorVariance, 1f - this.colorVariance, 1f);
    }

    public void SetBaseColor(Color c) {
        this.baseColor = c;
        this.SetColor(this.baseColor);
    }

    protected override void Awake() {
        base.Awake();
    }

    public override void Start() {
        this.baseColor = new Color(1f - this.colorVariance, 1f - this.colorVariance, 1f - this.colorVariance, 1f);
        base.Start();
        this.InitializeText();
        // Only clickable elements get the tint; others keep the sprite's own colour.
        if (this.Clickable) {
            this.SetColor(this.baseColor);
        }

        base.Start();
    }

    public void InitializeText() {
    }

    public void SetText(string newText) {
        this.text = newText;
        this.InitializeText();
    }

    private void Update() {
        // Moves by the difference so that z lands on BaseDepth + depth; for example, BaseDepth -10
        // and depth 3 give z = -7. Setting doNotRelocate turns this off.
        if (this.T.position.z != HudManager.BaseDepth + this.depth && !this.doNotRelocate) {
            this.T.Translate(0f, 0f, -this.T.position.z + (HudManager.BaseDepth + this.depth));
        }

        // The decrement runs only while the counter is positive, and MouseDown resets it to 2, so
        // repeated MouseDown calls keep it from reaching zero. Two Updates without a MouseDown
        // restore the base colour and size.
        if (this.Clickable && this.mouseDown > 0 && --this.mouseDown == 0) {
            this.SetColor(this.baseColor);
            if (this.shouldScale) {
                this.Shrink();
            }
        }
    }

    public float Scale {
        get {
            return this.scale;
        }
    }

    public Rect GetRect() {
        // x and y are the left and top edges of a box centred on the transform, and the Rect's y
        // is the bottom edge. Example: position (10, 20), width 4, height 2 and scale 1 give
        // Rect(8, 19, 4, 2).
        this.x = this.T.position.x - this.width * 0.5f * this.scale;
        this.y = this.T.position.y + this.height * 0.5f * this.scale;
        return new Rect(this.x, this.y - this.height * this.scale, this.width * this.scale, this.height * this.scale);
    }

    public virtual void MouseReleased() {
        if (this.mouseReleased != null) {
            if (this.PlaySound) {
                HudManager.ButtonSound();
            }

            this.mouseReleased(this);
        }
    }

    public virtual void MousePressed() {
        if (this.mousePressed != null) {
            this.mousePressed(this);
        }
    }

    public void Shrink() {
        if (this.grown) {
            this.SetSize(this.baseWidth, this.baseHeight);
            this.grown = false;
        }
    }

    public void Grow() {
        // The grown flag makes Grow and Shrink idempotent, so the size saved here is always the
        // ungrown one; 40 x 20 becomes 50 x 25.
        if (!this.grown) {
            this.baseWidth = this.width;
            this.baseHeight = this.height;
            this.SetSize(this.baseWidth * 1.25f, this.baseHeight * 1.25f);
            this.grown = true;
        }
    }

    public virtual void MouseDown() {
        this.mouseDown = 2;
        this.SetColor(Color.white);
        if (this.shouldScale) {
            this.Grow();
        }
    }

    public void MoveTo(Vector2 screenPosition) {
        // Keeps the current z, so the depth that Update sets is preserved.
        var position = transform.position;
        position.x = screenPosition.x;
        position.y = screenPosition.y;
        transform.position = position;
    }

    public void StartDrag() {
    }
}
