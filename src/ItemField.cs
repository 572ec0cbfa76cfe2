/*
 * Drives one item row. The public SetInformation decides ownership from the category and
 * inventory. The private overload then sets the button label, price text and colour, nugget
 * visibility and placement, the title, and the word-wrapped description. A button release reaches
 * Pressed, which fires onEquipped or onBought and then ignores presses for 0.1 seconds. Start
 * wires that handler and builds the shared TextSize. UpdateInformation reapplies the stored data
 * after gold, inventory or selections change.
 */
using System;
using UnityEngine;

public class ItemField : MonoBehaviour {
    public string uniqueName;
    public TextSprite title;
    public TextSprite price;
    public TextSprite buttonText;
    public TextMesh description;
    public HudElement nugget;
    public HudElement button;
    public float maxDescriptionWidth = 10f;
    public bool owned;
    public ObjectCallBack onEquipped;
    public ObjectCallBack onBought;
    public ItemFieldIcon icon;
    private ItemData currentData;
    /// <summary>
    /// Shared by every ItemField and built from the first instance's description mesh; all
    /// description wrapping is measured with it.
    /// </summary>
    private static TextSize ts;

    private bool canBuy = true;

    /// <summary>
    /// Display prices for GOLD items, whose price is a 1-based tier. Tier 1 maps to index 0 and
    /// "$0.99", so the tier must be 1 to 43.
    /// </summary>
    private static string[] tierToPriceText = new string[] {
        "$0.99",
        "$1.99",
        "$2.99",
        "$3.99",
        "$4.99",
        "$5.99",
        "$6.99",
        "$7.99",
        "$8.99",
        "$9.99",
        "$10.99",
        "$11.99",
        "$12.99",
        "$13.99",
        "$14.99",
        "$15.99",
        "$16.99",
        "$17.99",
        "$18.99",
        "$19.99",
        "$20.99",
        "$21.99",
        "$22.99",
        "$23.99",
        "$24.99",
        "$25.99",
        "$26.99",
        "$27.99",
        "$28.99",
        "$29.99",
        "$30.99",
        "$31.99",
        "$32.99",
        "$33.99",
        "$34.99",
        "$35.99",
        "$36.99",
        "$37.99",
        "$38.99",
        "$39.99",
        "$40.99",
        "$41.99",
        "$42.99"
    };

    private void Start() {
        // Assigns rather than adds, replacing any release handler already set on the button.
        button.mouseReleased = new HudElement.HudEvent(Pressed);
        if (ts == null) {
            ts = new TextSize(description);
        }
    }

    public void SetInformation(ItemData data) {
        currentData = data;

        uniqueName = data.uniqueName;
        // Wagons, drills, diggers and upgrades count as owned once the inventory holds one. GOLD
        // is always treated as owned, so it takes the owned branch. Every other category is passed
        // as not owned.
        switch (data.itemCategory)
        {
            case ItemCategory.WAGONS:
            case ItemCategory.DRILLS:
            case ItemCategory.DIGGERS:
            case ItemCategory.UPGRADE:
                SetInformation(data.title, data.description, string.Empty + data.price, (Inventory.ItemCount(this.uniqueName) > 0));
                break;
            case ItemCategory.GOLD:
                SetInformation(data.title, data.description, string.Empty + data.price, true);
                break;
            default:
                SetInformation(data.title, data.description, string.Empty + data.price, false);
                break;
        }
      
        icon.SetIcon(data.itemCategory, data.uniqueName);
    }

    private void SetInformation(string titleStr, string descriptionStr, string priceStr, bool owned) {
        // A price of "0" also takes this path, so free items get their category's owned layout
        // instead of BUY.
        if (owned || priceStr == "0") {
            // Drops the first six characters, so "wagon_normal" becomes "normal"; uniqueName needs
            // at least six characters.
            var prefabName = this.uniqueName.Substring(6);
            switch (this.currentData.itemCategory) {
                case ItemCategory.DRILLS:
                    // The button is hidden for the currently selected item and offers EQUIP
                    // otherwise; either way, no price or nugget shows.
                    if (Player.Singleton.selectedDrill == Player.StringToWagonType(prefabName)) {
                        buttonText.SetText(string.Empty);
                        button.gameObject.active = false;
                    } else {
                        buttonText.SetText("EQUIP");
                        button.gameObject.active = true;
                    }

                    this.nugget.gameObject.active = false;
                    this.price.gameObject.active = false;
                    this.price.SetText(string.Empty);
                    break;
                case ItemCategory.WAGONS:
                    if (Player.Singleton.selectedWagon == Player.StringToWagonType(prefabName)) {
                        this.buttonText.SetText(string.Empty);
                        this.button.gameObject.active = false;
                    } else {
                        this.buttonText.SetText("EQUIP");
                        this.button.gameObject.active = true;
                    }

                    this.nugget.gameObject.active = false;
                    this.price.gameObject.active = false;
                    this.price.SetText(string.Empty);
                    break;
                // The public overload passes UTILITY as not owned, so it reaches here only with a
                // price of "0".
                case ItemCategory.UTILITY:
                    this.nugget.gameObject.active = true;
                    this.buttonText.SetText("BUY");
                    this.button.gameObject.active = true;
                    this.price.gameObject.active = true;
                    this.price.SetText(priceStr);
                    if (GoldManager.Gold < Convert.ToInt32(priceStr)) {
                        this.price.SetColor(Color.red);
                        this.buttonText.SetText(string.Empty);
                        this.button.gameObject.active = false;
                        // The price's offset from the nugget is captured before the nugget moves
                        // and reapplied afterwards, so the price text follows it. The short-funds
                        // layout lowers the nugget by 0.2.
                        var priceOffset = this.price.transform.position - this.nugget.transform.position;
                        this.nugget.GetComponent<PositionRelative>().RecalculatePosition(0.0f, -0.2f);
                        this.price.transform.position = this.nugget.transform.position + priceOffset;
                        break;
                    } else {
                        var priceOffset = this.price.transform.position - this.nugget.transform.position;
                        this.nugget.GetComponent<PositionRelative>().RecalculatePosition();
                        this.price.transform.position = this.nugget.transform.position + priceOffset;
                        this.price.SetColor(Color.white);
                        break;
                    }
                case ItemCategory.GOLD:
                    // A "restore" entry shows only an OK button with no price; other GOLD entries
                    // show the tier's price text.
                    if (titleStr == "restore") {
                        this.nugget.GetComponent<PositionRelative>().RecalculatePosition();
                        this.nugget.GetComponent<PositionRelative>().RecalculatePosition(-0.035f, 0.0f);
                        this.price.SetColor(Color.white);
                        this.nugget.gameObject.active = false;
                        this.buttonText.SetText("OK");
                        this.button.gameObject.active = true;
                        this.price.gameObject.active = false;
                        this.price.SetText(string.Empty);
                        break;
                    } else {
                        this.nugget.GetComponent<PositionRelative>().RecalculatePosition();
                        this.nugget.GetComponent<PositionRelative>().RecalculatePosition(-0.035f, 0.0f);
                        this.price.SetColor(Color.white);
                        this.nugget.gameObject.active = false;
                        this.buttonText.SetText("BUY");
                        this.button.gameObject.active = true;
                        this.price.gameObject.active = true;
                        // priceStr holds the tier, so "3" shows "$2.99".
                        this.price.SetText(tierToPriceText[int.Parse(priceStr) - 1]);
                        break;
                    }
                case ItemCategory.UPGRADE:
                    var level = 0;
                    // UpgradeFromString fills in level, but level is not read here. An active
                    // upgrade shows ACTIVE with the button hidden.
                    if (Player.UpgradeActive(Inventory.UpgradeFromString(this.uniqueName, ref level), true)) {
                        this.buttonText.SetText("ACTIVE");
                        this.button.gameObject.active = false;
                        this.nugget.gameObject.active = false;
                        this.price.gameObject.active = false;
                        this.price.SetText(string.Empty);
                        break;
                    } else if (this.uniqueName.Substring(0, 7) == "upgrade") {
                        this.buttonText.SetText("EQUIP");
                        this.button.gameObject.active = true;
                        this.nugget.gameObject.active = false;
                        this.price.gameObject.active = false;
                        this.price.SetText(string.Empty);
                        break;
                    }
                    else {
                        buttonText.SetText(string.Empty);
                        button.gameObject.active = false;
                        nugget.gameObject.active = false;
                        price.gameObject.active = false;
                        price.SetText(string.Empty);
                        break;
                    }
                default:
                    this.buttonText.SetText(string.Empty);
                    this.button.gameObject.active = false;
                    this.nugget.gameObject.active = false;
                    this.price.gameObject.active = false;
                    this.price.SetText(string.Empty);
                    break;
            }
        } else {
            // Unowned, priced item. A missing requirement (gray) is checked before affordability
            // (red), so an unaffordable item with a missing requirement still shows gray. In both
            // cases the button is hidden and the nugget is lowered by 0.2.
            this.nugget.gameObject.active = true;
            this.buttonText.SetText("BUY");
            this.button.gameObject.active = true;
            this.price.gameObject.active = true;
            this.price.SetText(priceStr);
            if (this.currentData.requirement != string.Empty && Inventory.ItemCount(this.currentData.requirement) == 0) {
                this.price.SetColor(Color.gray);
                this.buttonText.SetText(string.Empty);
                this.button.gameObject.active = false;
                var priceOffset = this.price.transform.position - this.nugget.transform.position;
                this.nugget.GetComponent<PositionRelative>().RecalculatePosition(0.0f, -0.2f);
                this.price.transform.position = this.nugget.transform.position + priceOffset;
            } else if (GoldManager.Gold < Convert.ToInt32(priceStr)) {
                this.price.SetColor(Color.red);
                this.buttonText.SetText(string.Empty);
                this.button.gameObject.active = false;
                var priceOffset = this.price.transform.position - this.nugget.transform.position;
                this.nugget.GetComponent<PositionRelative>().RecalculatePosition(0.0f, -0.2f);
                this.price.transform.position = this.nugget.transform.position + priceOffset;
            } else {
                var priceOffset = this.price.transform.position - this.nugget.transform.position;
                // Affordable: the nugget returns to its default position and the price follows at
                // the saved offset.
                this.nugget.GetComponent<PositionRelative>().RecalculatePosition();
                this.price.transform.position = this.nugget.transform.position + priceOffset;
                this.price.SetColor(Color.white);
            }
        }

        this.title.SetText(titleStr);
        this.SetTextWordWrapped(this.description, ts, descriptionStr, this.maxDescriptionWidth);
        // Stored last so that Pressed and ActivateEquip see the ownership this layout was built
        // for.
        this.owned = owned;
    }

    /// <summary>
    /// Greedy wrap. Each word is measured as appended to the current line, and the line is flushed
    /// only when that exceeds maxWidth and the line is non-empty, so one over-wide word still gets
    /// a line of its own. Lines keep a trailing space. Example: if "big red" fits but "big red
    /// wagon" does not, "wagon" starts the second line.
    /// </summary>
    private void SetTextWordWrapped(TextMesh mesh, TextSize ts, string text, float maxWidth) {
        // Splitting on single spaces turns consecutive spaces into empty words, and each empty
        // word adds another space.
        var words = text.Split(new char[1] { ' ' });
        var width = 0.0f;
        var line = string.Empty;
        var wrapped = string.Empty;
        for (var index = 0; index < words.Length; ++index) {
            width = ts.GetTextWidth(line + words[index]);
            if (width > maxWidth && line.Length > 0) {
                wrapped = wrapped + line + "\n";
                line = words[index] + " ";
            } else {
                line = line + words[index] + " ";
            }
        }

        mesh.text = wrapped + line;
    }

    private void Pressed(object sender) {
        // After each press, further presses are ignored until ResetBuy runs 0.1 seconds later
        // through Invoke by name.
        if (!this.canBuy) {
            return;
        }

        // Owned items, or items with empty price text, fire onEquipped. The exceptions are GOLD
        // and UTILITY, which fire onBought like unowned items.
        if (this.owned || this.price.text == string.Empty) {
            if (this.currentData.itemCategory != ItemCategory.GOLD && this.currentData.itemCategory != ItemCategory.UTILITY) {
                if (this.onEquipped != null) {
                    this.onEquipped(this);
                }
            } else if (this.onBought != null) {
                this.onBought(this);
            }
        } else if (this.onBought != null) {
            this.onBought(this);
        }

        this.canBuy = false;
        this.Invoke("ResetBuy", 0.1f);
    }

    private void ResetBuy() {
        this.canBuy = true;
    }

    public void UpdateInformation() {
        this.SetInformation(this.currentData);
    }

    public void ClearInformation() {
        this.owned = false;
        this.title.text = string.Empty;
        this.description.text = string.Empty;
        // Sets the text fields directly rather than through SetText. The price shows "0", not
        // empty, and owned is false, so a press on a cleared row goes to onBought.
        this.price.text = string.Empty + 0;
        this.buttonText.text = string.Empty;
        this.icon.Hide();
    }

    public void DeactivateEquip() {
        this.button.gameObject.active = false;
        this.buttonText.SetText(string.Empty);
    }

    public void ActivateEquip() {
        // Only owned items or the two names listed may show EQUIP; anything else leaves the button
        // unchanged.
        if (!this.owned && !(this.uniqueName == "wagon_normal") && !(this.uniqueName == "drill_normal")) {
            return;
        }

        this.button.gameObject.active = true;
        this.buttonText.SetText("EQUIP");
    }
}
