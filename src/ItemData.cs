/// <summary>
/// Serializable record of one item's category, name, title, description, price and requirement.
/// </summary>
[System.Serializable]
public class ItemData {
  internal ItemCategory itemCategory;
  public string uniqueName;
  public string title;
  public string description;
  public int price;
  public string requirement = string.Empty;
}
