/*
 * Runs the shop: a category grid and, for each category, a list drawn by a fixed pool of row
 * buttons that the player drags and flicks. Drag samples taken in UpdateFunction give a release
 * velocity that then decays. A row that passes the top or bottom border is moved to the other end
 * of the pool and itemList is asked to fill it, while scrollOffset counts the rows scrolled past.
 * CategoryButton and ListChanged put the rows back to basePositions, which SetBasePositions must
 * have captured first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopMenu : UIScreen
{
	private const float SCROLL_SWITCH_LIMIT = 0f;
	
	public HudElement exitButton, backButton, diggersButton, goldButton, upgradeButton, drillsButton, utilityButton, wagonsButton;
	public HudElement leftUpgrade, rightUpgrade;
	public HudElement leftUpgradeIcon, rightUpgradeIcon;
	/// <summary>
	/// Rows in on-screen order, top first; the array is rotated as rows recycle, so an index names
	/// a position rather than a particular row. The bottom-edge checks in UpdateFunction read
	/// element 4.
	/// </summary>
	public HudElement[] itemFieldButtons;
	public GameObject categoryView, categoryListView;
	public GameObject goldText;
	public ItemList itemList;
	public Object itemBGPrefab;
	public Object wagonPrefab;
	private Vector3[] basePositions;
	
	public PackedSprite Top, Bottom;
	
	/// <summary>
	/// Guards the one-time hookup of Top and Bottom to the UI camera in Activate.
	/// </summary>
	private bool reinitialized = false;
	private const float MAX_SCROLL_VELOCITY = 1f;
	private ItemCategory activeCategory;
	
	private bool dragging;
	private float scrollVelocity;
	private float previousScrollVelocity;
	/// <summary>
	/// Per-frame drag speeds with their times, kept for the last half second and averaged on
	/// release.
	/// </summary>
	private List<ScrollPoint> scrollVelocities = new List<ScrollPoint>();
	/// <summary>
	/// Coasting loses SCROLL_DRAG times its own size per second: at 1 unit per frame and a 0.02 s
	/// frame, it drops to 0.92.
	/// </summary>
	private const float SCROLL_DRAG = 4f;
	
	/// <summary>
	/// World y of the first row's top edge and of the last row's bottom edge.
	/// </summary>
	private float topYBorder, bottomYBorder;
	
	/// <summary>
	/// Net count of rows recycled from top to bottom; 0 means the list is unscrolled.
	/// </summary>
	private int scrollOffset;
	
	private Vector3 previousPos = Vector3.zero;

	protected override void StartFunction ()
	{
		base.StartFunction ();
		
		exitButton.mouseReleased += Exit;
		utilityButton.mouseReleased += CategoryButton;
		backButton.mouseReleased += Back;
		diggersButton.mouseReleased += CategoryButton;
		goldButton.mouseReleased += CategoryButton;
		upgradeButton.mouseReleased += CategoryButton;
		drillsButton.mouseReleased += CategoryButton;
		wagonsButton.mouseReleased += CategoryButton;
		
		leftUpgrade.mouseReleased += SwapUpgradeLeft;
		rightUpgrade.mouseReleased += SwapUpgradeRight;
		
		UpgradeSelect.upgradeChanged += UpgradeChanged;
		
		for(int i = 0; i < itemFieldButtons.Length; i++)
		{
			itemFieldButtons[i].mousePressed += FieldPressed;
			itemList.listChanged += ListChanged;
		}
		
		// Delayed so the field buttons have reached their laid-out positions; ListChanged reads
		// basePositions and needs this to have run first, and CategoryButton runs it if sooner.
		Invoke("SetBasePositions", 0.5f);
	}
	
	private void SetBasePositions()
	{
		// Each border is a row centre plus or minus half the row height.
		topYBorder = itemFieldButtons[0].transform.position.y + itemFieldButtons[0].height * 0.5f;
		bottomYBorder = itemFieldButtons[itemFieldButtons.Length-1].transform.position.y - itemFieldButtons[itemFieldButtons.Length-1].height * 0.5f;
		
		basePositions = new Vector3[itemFieldButtons.Length];
		for(int i = 0; i < basePositions.Length; i++)
		{
			basePositions[i] = itemFieldButtons[i].transform.position;
		} 
	}
	
	/// <summary>
	/// Shows each slot's equipped upgrade icon, or hides it when the slot is empty, then rebuilds
	/// the list if the upgrade category is open so the list reflects the change.
	/// </summary>
	private void UpgradeChanged()
	{
		if(Player.Upgrades[0] != Upgrade.NONE)
		{
			leftUpgradeIcon.PlayAnim(Inventory.AnimationFromUpgrade(Player.Upgrades[0]));
			leftUpgradeIcon.renderer.enabled = true;
			leftUpgradeIcon.GetComponent<PositionRelative>().RecalculatePosition();
		}
		else
		{
			leftUpgradeIcon.renderer.enabled = false;
		}
		
		if(Player.Upgrades[1] != Upgrade.NONE)
		{
			rightUpgradeIcon.PlayAnim(Inventory.AnimationFromUpgrade(Player.Upgrades[1]));
			rightUpgradeIcon.renderer.enabled = true;
			rightUpgradeIcon.GetComponent<PositionRelative>().RecalculatePosition();
		}
		else
		{
			rightUpgradeIcon.renderer.enabled = false;
		}
		
		if(itemList.gameObject.active && activeCategory == ItemCategory.UPGRADE)
			ListChanged();
	}
	
	private void SwapUpgradeLeft(object sender)
	{
		UpgradeSelect.SelectFor(0);
	}
	
	private void SwapUpgradeRight(object sender)
	{
		UpgradeSelect.SelectFor(1);
	}
	
	private void CategoryButton(object sender)
	{
		categoryView.SetActiveRecursively(false);
		categoryListView.SetActiveRecursively(true);
		
		backButton.gameObject.SetActiveRecursively(true);
		itemList.gameObject.SetActiveRecursively(true);
		
		// The category comes from the pressed button's object name; any other name keeps the
		// previous category.
		switch((sender as HudElement).name)
		{
		case "DiggersIcon":
			activeCategory = ItemCategory.DIGGERS;
			break;
		case "GoldIcon":
			activeCategory = ItemCategory.GOLD;
			break;
		case "UtilityIcon":
			activeCategory = ItemCategory.UTILITY;
			break;
		case "UpgradeIcon":
			activeCategory = ItemCategory.UPGRADE;
			break;
		case "DrillsIcon":
			activeCategory = ItemCategory.DRILLS;
			break;
		case "WagonsIcon":
			activeCategory = ItemCategory.WAGONS;
			break;
		}
		
		// A tap before the delayed SetBasePositions takes the rows where they stand, unscrolled.
		if(basePositions == null)
			SetBasePositions();
		
		for(int i = 0; i < itemFieldButtons.Length; i++)
		{
			itemFieldButtons[i].transform.position = basePositions[i];
		}
		
		// Zeroed once the rows are back in place, so the new category starts unscrolled.
		scrollOffset = 0;
		
		itemList.SetCategory(activeCategory);
	}
	
	private void ListChanged()
	{
		// Only these four categories are rebuilt on a list change; gold and utility lists stay as
		// they are.
		switch(activeCategory)
		{
		case ItemCategory.WAGONS:
		case ItemCategory.DRILLS:
		case ItemCategory.DIGGERS:
		case ItemCategory.UPGRADE:
			itemList.gameObject.SetActiveRecursively(true);
			for(int i = 0; i < itemFieldButtons.Length; i++)
			{
				itemFieldButtons[i].transform.position = basePositions[i];
			}
			
			scrollOffset = 0;
			itemList.SetCategory(activeCategory);
			break;
		}
	}
	
	private void Exit (object sender)
	{
		// Skipped while a fade runs, so repeated taps or Escape presses don't start a second fade.
		if(!BlackScreen.Fading)
			BlackScreen.Fade(ExitShop);
	}
	
	private void ExitShop()
	{
		// When the shop was reached from a screen other than StartUI, the minigame is hidden and
		// the start screen, player and startup graphics are brought back. In either case the shop
		// textures are swapped for the menu and game ones before resuming.
		if(!(HudManager.GetActiveUI() is StartUI))
		{
			Minigame.Hide();
			HudManager.ActivateUIScreen(typeof(StartUI));
			Player.Singleton.Show();
			StartupGraphics.Show();
		}
		
		TextureManager.Unload(MaterialIndex.SHOP_BG);
		TextureManager.Unload(MaterialIndex.SHOP_KADER);
		TextureManager.Unload(MaterialIndex.SHOP_UI);
		
		TextureManager.Load(MaterialIndex.UI_MAINPAGE);
		TextureManager.Load(MaterialIndex.UI_INGAME);
		TextureManager.Load(MaterialIndex.SIDE_MOUNTAINS);
		TextureManager.Load(MaterialIndex.DIRT);
		TextureManager.Load(MaterialIndex.DIRT_SCREENMAPPED);
		TextureManager.Load(MaterialIndex.BASEPROPS);
		TextureManager.Load(MaterialIndex.BASEPROPS_DOUBLE);
		TextureManager.Load(MaterialIndex.BASEPROPS_ADDITIVE);
		TextureManager.Load(MaterialIndex.CHARACTER_FACES);
		TextureManager.Load(MaterialIndex.CHARACTER_FACES_DOUBLE);
		TextureManager.Load(MaterialIndex.CAVE);
		TextureManager.Load(MaterialIndex.ENEMIES);
		TextureManager.Load(MaterialIndex.MOTHER_WORM);
		TextureManager.Load(MaterialIndex.SPECIAL_PICKUP);
		TextureManager.Load(MaterialIndex.DRILL_PARTICLES);
		TextureManager.Load(MaterialIndex.BLACKBARS);
		TextureManager.Load(MaterialIndex.VEHICLES_COLORIZED);
		TextureManager.Load(MaterialIndex.WORM_WARNING);
		TextureManager.Load(MaterialIndex.MINIGAME_TEXT);
		TextureManager.Load(MaterialIndex.MAGNET_ANIMATION);
		TextureManager.Load(MaterialIndex.MENU_BG);
		TextureManager.Load(MaterialIndex.MENU_ENVIRONMENT);
		TextureManager.Load(MaterialIndex.MENU_TREES1);
		TextureManager.Load(MaterialIndex.MENU_TREES2);
		TextureManager.Load(MaterialIndex.LOGO_SPRITE);
		
		PauseManager.Resume();
		MenuEnvironment.Show();
		
		BlackScreen.Continue();
	}
	
	private void Back (object sender)
	{
		categoryListView.SetActiveRecursively(false);
		categoryView.SetActiveRecursively(true);
		
		backButton.gameObject.SetActiveRecursively(false);
		itemList.gameObject.SetActiveRecursively(false);
		exitButton.gameObject.SetActiveRecursively(true);
	}

	public override void Activate ()
	{
		base.Activate ();
		
		PlayerPrefs.SetInt("blindFaithGold", 0);
		
		if(!reinitialized)
		{
			reinitialized = true;
			Top.renderCamera = Bottom.renderCamera = HudManager.UICamera;
			Top.GetComponent<PositionRelative>().RecalculatePosition();
			Bottom.GetComponent<PositionRelative>().RecalculatePosition();
		}
		categoryView.SetActiveRecursively(true);
		categoryListView.SetActiveRecursively(false);
		
		backButton.gameObject.SetActiveRecursively(false);
		itemList.gameObject.SetActiveRecursively(false);
		exitButton.gameObject.SetActiveRecursively(true);
		goldText.SetActiveRecursively(true);
		
		// Brings the slot icons in line with the player's current upgrades each time the shop
		// opens.
		UpgradeChanged();
		
		// Measured here only until SetBasePositions has taken them from the rows as laid out;
		// afterwards the rows may be scrolled and reordered.
		if(basePositions == null)
		{
			topYBorder = itemFieldButtons[0].transform.position.y + itemFieldButtons[0].height/2;
			bottomYBorder = itemFieldButtons[itemFieldButtons.Length-1].transform.position.y - itemFieldButtons[itemFieldButtons.Length-1].height/2;
		}
		
		CheckUpgradeSlots();
	}
	
	public void CheckUpgradeSlots(bool shouldOverride = false)
	{
		// With an equip-slot item, or with shouldOverride, the right slot is shown and the left
		// one sits at offset 0; otherwise the right slot is hidden and the left button is moved by
		// 0.25. An empty left slot hides its icon either way.
		if(Inventory.ItemCount("upgrade_equipslot") > 0 || shouldOverride)
		{
			leftUpgrade.GetComponent<PositionRelative>().RecalculatePosition(0f, 0f);
			leftUpgradeIcon.GetComponent<PositionRelative>().RecalculatePosition(0f, 0f);
			
			if(Player.Upgrades[0] == Upgrade.NONE)
			{
				leftUpgradeIcon.renderer.enabled = false;
			}
			
			rightUpgrade.gameObject.SetActiveRecursively(true);
			rightUpgradeIcon.gameObject.SetActiveRecursively(true);
		}
		else
		{
			leftUpgrade.GetComponent<PositionRelative>().RecalculatePosition(.25f, 0f);
			leftUpgradeIcon.GetComponent<PositionRelative>().RecalculatePosition(0f, 0f);
			
			if(Player.Upgrades[0] == Upgrade.NONE)
			{
				leftUpgradeIcon.renderer.enabled = false;
			}
			
			rightUpgrade.gameObject.SetActiveRecursively(false);
			rightUpgradeIcon.gameObject.SetActiveRecursively(false);
		}
	}
	
	public override void Deactivate ()
	{
		categoryView.SetActiveRecursively(false);
		categoryListView.SetActiveRecursively(false);
		backButton.gameObject.SetActiveRecursively(false);
		itemList.gameObject.SetActiveRecursively(false);
		exitButton.gameObject.SetActiveRecursively(false);
		goldText.SetActiveRecursively(false);
		
		base.Deactivate ();
	}
	
	public override void UpdateFunction ()
	{
		if(dragging)
		{
			// On release the recent samples are averaged and then pulled halfway toward the last
			// frame's speed: samples 0.2, 0.4 and 0.6 average 0.4, and a last speed of 0.6 gives
			// 0.5.
			if(MouseInputManager.MouseReleased())
			{
				dragging = false;
				
				scrollVelocity = 0f;
				for(int i = 0; i < scrollVelocities.Count; i++)
				{
					scrollVelocity += scrollVelocities[i].speed;
				}
				if(scrollVelocities.Count > 0)
				{
					scrollVelocity = scrollVelocity/scrollVelocities.Count;
					scrollVelocity += (previousScrollVelocity - scrollVelocity) * .5f;
				}
			}
			else
			{
				// Speed is the pointer's change in y since the last frame, so while dragging the
				// rows move by exactly what the pointer moved.
				float yOffset = (previousPos.y - HudManager.mousePosition.y);
				scrollVelocity = -yOffset;
				
				ScrollPoint point;
				point.time = Time.time;
				point.speed = -yOffset;
				scrollVelocities.Add(point);
				
				if(previousScrollVelocity != 0f)
				{
					// A change of direction drops the older samples, so the release velocity is
					// never an average of opposite motions.
					if( (previousScrollVelocity < 0f && scrollVelocity > 0f) || 
						(previousScrollVelocity > 0f && scrollVelocity < 0f))
					{
						scrollVelocities.Clear();
					}
				}
				
				previousScrollVelocity = scrollVelocity;
				
				while(scrollVelocities.Count > 0 && Time.time - scrollVelocities[0].time > 0.5f)
					scrollVelocities.RemoveAt(0);
			}
		}
		else if(scrollVelocity != 0f && !MouseInputManager.MouseDown())
		{
			if(scrollVelocity > 0f)
			{
				scrollVelocity -= Mathf.Abs(scrollVelocity) * SCROLL_DRAG * Time.deltaTime;
				// Clamped at zero so a long frame can't flip the direction.
				if(scrollVelocity < 0f)
					scrollVelocity = 0f;
			}
			else
			{
				scrollVelocity += Mathf.Abs(scrollVelocity) * SCROLL_DRAG * Time.deltaTime;
				if(scrollVelocity > 0f)
					scrollVelocity = 0f;
			}
		}
		
		for(int i = 0; i < itemFieldButtons.Length; i++)
		{
			itemFieldButtons[i].transform.Translate(0f, scrollVelocity, 0f);
		}
		
		if(scrollVelocity > 0f)
		{
			// Top row past the top border with items still below: it is placed one row spacing
			// under the last row, the pool is rotated up, and itemList fills it. With 10 items the
			// +3 test recycles at offsets up to 6 and stops at 7.
			if(itemFieldButtons[0].transform.position.y > topYBorder && scrollOffset + 3 < itemList.categoryData.itemData.Length)
			{
				//swap rows
				
				HudElement temp = itemFieldButtons[0];
				float diff = Mathf.Abs(itemFieldButtons[0].transform.position.y - itemFieldButtons[1].transform.position.y);
				temp.transform.position = itemFieldButtons[itemFieldButtons.Length-1].transform.position - 
					Vector3.up * diff;
				
				for(int i = 0; i < itemFieldButtons.Length-1; i++)
				{
					itemFieldButtons[i] = itemFieldButtons[i+1];
				}
				itemFieldButtons[itemFieldButtons.Length-1] = temp;
				
				itemList.ScrolledUp(temp.GetComponent<ItemField>());
				
				scrollOffset++;
			}
			else if(itemFieldButtons[0].transform.position.y > topYBorder - itemFieldButtons[0].height/2 && scrollOffset + 3 >= itemList.categoryData.itemData.Length)
			{
				float diff = (topYBorder - itemFieldButtons[0].height/2) - itemFieldButtons[0].transform.position.y;
				for(int i = 0; i < itemFieldButtons.Length; i++)
				{
					itemFieldButtons[i].transform.Translate(0f, diff, 0f);
				}
				scrollVelocities.Clear();
				scrollVelocity = 0f;
			}
		}
		else if(scrollVelocity < 0f)
		{
			// Mirrors the upward case: the bottom row goes one spacing above the top row while
			// rows remain scrolled past.
			if(itemFieldButtons[4].transform.position.y < bottomYBorder && scrollOffset > 0)
			{
				//swap rows
				
				HudElement temp = itemFieldButtons[itemFieldButtons.Length-1];
				float diff = Mathf.Abs(itemFieldButtons[0].transform.position.y - itemFieldButtons[1].transform.position.y);
				temp.transform.position = itemFieldButtons[0].transform.position + Vector3.up * diff;
				
				for(int i = itemFieldButtons.Length-1; i > 0; i--)
				{
					itemFieldButtons[i] = itemFieldButtons[i-1];
				}
				itemFieldButtons[0] = temp;
				
				itemList.ScrolledDown(temp.GetComponent<ItemField>());
				
				scrollOffset--;
			}
			else if(itemFieldButtons[4].transform.position.y < bottomYBorder + itemFieldButtons[4].height/2 && scrollOffset <= 0)
			{
				float diff = (bottomYBorder + itemFieldButtons[4].height/2) - itemFieldButtons[4].transform.position.y;
				for(int i = 0; i < itemFieldButtons.Length; i++)
				{
					itemFieldButtons[i].transform.Translate(0f, diff, 0f);
				}
				scrollVelocities.Clear();
				scrollVelocity = 0f;
			}
		}
		
		previousPos = HudManager.mousePosition;
		
		// Escape leaves an open category first and then the shop, but only while this screen is
		// active and not fading.
		if(HudManager.GetActiveUI() == this && !BlackScreen.Fading && Input.GetKeyUp(KeyCode.Escape))
		{
			if(backButton.gameObject.active)
				Back(null);
			else 
				Exit(null);
		}
		
		base.UpdateFunction ();
	}
	
	private void FieldPressed(object sender)
	{
		// Lists of three items or fewer don't scroll.
		if(itemList.categoryData.itemData.Length <= 3)
			return;
		
		// A press stops any coasting and starts a fresh sample set, measured from the press point.
		scrollVelocity = 0f;
		dragging = true;
		scrollVelocities.Clear();
		
		previousPos = HudManager.mousePosition;
	}
}
